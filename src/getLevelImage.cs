/*
 * Sets up one level-select button from its own object name by loading that level's sprite and
 * showing the number as three digits, such as 7 as "007" and 42 as "042". A check mark and guard
 * count appear when the saved value for that level is non-negative. Clicking stores the level
 * number and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class getLevelImage : MonoBehaviour {
	
	public GameObject Check;
	public Text levelGuardCount;
	
	// Use this for initialization
	void Start () {
		// The name, minus its first seven characters and its last one, is parsed as the level
		// number.
		int _levelCode = int.Parse(gameObject.name.Substring(7,gameObject.name.Length-8));
        gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load(gameObject.name.Substring(7,gameObject.name.Length-8), typeof(Sprite));
		
		if(_levelCode<10)
			gameObject.GetComponentsInChildren<Text>()[0].text = "00"+_levelCode;
		else if(_levelCode<100)
			gameObject.GetComponentsInChildren<Text>()[0].text = "0"+_levelCode;
		else
			gameObject.GetComponentsInChildren<Text>()[0].text = _levelCode.ToString();
			
		// Levels are numbered from 1, so level N uses index N-1.
		if(Settings.control.levelGotGuard[_levelCode-1] > -1)
		{
			Check.SetActive(true);
			levelGuardCount.text = Settings.control.levelGotGuard[_levelCode-1].ToString();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void GoToLevel()
	{	
		Settings.control.Level = int.Parse(gameObject.name.Substring(7,gameObject.name.Length-8));		
		SceneManager.LoadScene("Game");
	}
}
