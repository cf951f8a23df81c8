/*
 * Destroys this gold object once the map cell under it holds EMPTY_T in both Base and Act.
 */
using UnityEngine;

public class destroyGold : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (LevelData.control.map[getPosX(),getPosY()].Base=="EMPTY_T"
			&& LevelData.control.map[getPosX(),getPosY()].Act=="EMPTY_T")
		{
			Destroy(gameObject);
		}	
	}
	
	public int getPosX()
	{
		// World x of -5.6 maps to column 0, and each 0.4 units adds one.
		return (int)System.Math.Round((gameObject.GetComponent<Transform>().position.x + (5.6f)) / 0.4f);
	}
	
	public int getPosY()
	{
		return (int)System.Math.Round(((3.52f- gameObject.GetComponent<Transform>().position.y) / 0.44f));
	}
}
