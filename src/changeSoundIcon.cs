using UnityEngine;
using UnityEngine.UI;

public class changeSoundIcon : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame, so the icon follows IsSoundOn without any extra call.
		if (Settings.control.IsSoundOn)
		{
			gameObject.GetComponent<Image>().sprite 
				= (Sprite)Resources.Load("SoundOn", typeof(Sprite));
		}
		else
		{
			gameObject.GetComponent<Image>().sprite 
				= (Sprite)Resources.Load("SoundOff", typeof(Sprite));
		}
	}
}
