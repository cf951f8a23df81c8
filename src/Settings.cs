/*
 * Keeps the player's options and per-level records for the whole run. The first Settings to wake
 * becomes control and outlives scene loads, and later copies destroy themselves. Records come from
 * settings.json under persistentDataPath when control wakes, and Save writes them back.
 */
using System.IO;
using System.Linq;
using UnityEngine;

public class Settings : MonoBehaviour {

	public static Settings control;
	public bool IsJoystick = false;
	public float JoystickSize = 1;
	public bool IsSoundOn = true;
	public int Level = 1;
	/// <summary>
	/// Guards caught per level, indexed by Level - 1; -1 while a level is not cleared.
	/// </summary>
	public int[] levelGotGuard;

	void Awake () {
		if (control == null)
		{
			DontDestroyOnLoad(gameObject);
			control = this;
		}
		else if (control != this)
		{
			Destroy(gameObject);
			return;
		}
		// There is one entry per levelData field, each -1 until a save overwrites it.
		levelGotGuard = Enumerable.Repeat(-1, typeof(lodeRunner.baseLevel).GetFields().Count(f => f.Name.StartsWith("levelData"))).ToArray();
		if (File.Exists(SavePath()))
		{
			SaveData data = JsonUtility.FromJson<SaveData>(File.ReadAllText(SavePath()));
			// A shorter saved array leaves the remaining levels at -1, and a longer one makes
			// CopyTo throw.
			data.levelGotGuard.CopyTo(levelGotGuard, 0);
		}
	}

	public void Save()
	{
		SaveData data = new SaveData();
		data.levelGotGuard = levelGotGuard;
		// The folder is created first so that the very first save can write its file.
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SavePath(), JsonUtility.ToJson(data));
	}

	private string SavePath()
	{
		return Path.Combine(Application.persistentDataPath, "settings.json");
	}
}
