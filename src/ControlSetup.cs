using UnityEngine;
using UnityEngine.UI;

public class ControlSetup : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void setupControl()
	{
		// The toggle state maps directly to IsJoystick, and setControlActive runs after it is
		// stored.
		if (gameObject.GetComponent<Toggle>().isOn)
		{
			Settings.control.IsJoystick = true;
		}	
		else
		{
			Settings.control.IsJoystick = false;
		}
		LevelData.control.setControlActive();
	}
}
