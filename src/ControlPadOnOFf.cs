using UnityEngine;

public class ControlPadOnOFf : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The pad is shown only while the joystick mode is off.
		if (!Settings.control.IsJoystick)
		{
			gameObject.SetActive(true);
		}
		else{
			gameObject.SetActive(false);
		}
	}
}
