using UnityEngine;
using System;

public class showMapValue : MonoBehaviour
{
    // Start is called before the first frame update
    public string Base;
    public string Act;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Mirrors the map cell under this object every frame, using Runner's grid conversion.
        Base = LevelData.control.map[getPosX(), getPosY()].Base;
        Act = LevelData.control.map[getPosX(), getPosY()].Act;
    }

	public int getPosX()
	{
		return (int)Math.Round((gameObject.GetComponent<Transform>().position.x+5.6f)/0.4f);
	}

	public int getPosY()
	{
		return (int)Math.Round((3.52f-gameObject.GetComponent<Transform>().position.y)/0.44f);
	}
}

[Serializable]
class SaveData{
	/// <summary>
	/// Runner indexes this array by Level - 1.
	/// </summary>
	public int[] levelGotGuard;
}
