using UnityEngine;
using UnityEngine.UI;

public class changeSize : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Show the saved size so the slider starts at the stored value.
		gameObject.GetComponent<Slider>().value = Settings.control.JoystickSize;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void changeJoystickSize()
	{
		// Store first, since setControlSize runs after the new value is set.
		Settings.control.JoystickSize = gameObject.GetComponent<Slider>().value;
		LevelData.control.setControlSize();
	}
}
