// The two scenes as the scene files hold them: their objects, prefabs and links.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// The Game builder captures levelRows, so every load of Game, including a reload, uses the
	/// same rows.
	/// </summary>
	public static void Register(string[] levelRows)
	{
		PlayerLoop.AddScene("Select", BuildSelect);
		PlayerLoop.AddScene("Game", () => BuildGame(levelRows));
	}

	static void BuildSelect()
	{
		// A Settings object is made each time Select is built. Settings.Awake keeps the first one
		// and destroys the later ones, so records survive a return to Select.
		new GameObject("Settings").AddComponent<Settings>();
		// This counts the baseLevel fields named levelData* in the same way as Settings.Awake, so
		// button n matches levelGotGuard[n - 1].
		int levels = typeof(lodeRunner.baseLevel).GetFields().Count(f => f.Name.StartsWith("levelData"));
		for (int n = 1; n <= levels; n++)
		{
			GameObject button = new GameObject("Level (" + n + ")");
			button.AddComponent<Image>();
			getLevelImage level = button.AddComponent<getLevelImage>();
			// The label child comes before Check, which keeps it first in Host.Screen's
			// GetComponentsInChildren.
			Child(button, "Text").AddComponent<Text>();
			level.Check = Child(button, "Check");
			// The guard-count Text sits on Check, so it is hidden whenever Check is inactive, and
			// Check starts inactive.
			level.levelGuardCount = level.Check.AddComponent<Text>();
			level.Check.SetActive(false);
		}
	}

	static void BuildGame(string[] levelRows)
	{
		GameObject levelObject = new GameObject("LevelData");
		LevelData level = levelObject.AddComponent<LevelData>();
		levelObject.AddComponent<Sound>();
		// The loop wakes components only after this builder returns, so levelData1, Runner, Pad
		// and the tile prefabs are all set before LevelData.Awake reads them. The rows show only
		// while Settings.control.Level is 1, because Awake reads the field "levelData" plus Level.
		if (levelRows != null) level.levelData1 = levelRows;

		GameObject runner = new GameObject("Runner");
		Runner run = runner.AddComponent<Runner>();
		runner.AddComponent<Guard>();
		runner.AddComponent<Animator>();
		// Two 0.3 by 0.4 boxes trigger when their centres are less than 0.3 apart across and 0.4
		// apart up and down, which is closer than one tile width of 0.4.
		runner.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.4f);
		runner.AddComponent<showMapValue>();
		// At 1/60 s a frame, the 0.6 s dig clip passes normalizedTime 1 after 36 frames, and the 1
		// s fill clip after 60 frames.
		run.DigHoleLeft = Prefab("DigHoleLeft", 0.6f).AddComponent<digHoleObject>().gameObject;
		run.DigHoleRight = Prefab("DigHoleRight", 0.6f).AddComponent<digHoleObject>().gameObject;
		run.FillHole = Prefab("FillHole", 1f).AddComponent<fillHoleObject>().gameObject;

		level.Runner = runner;
		level.Pad = new GameObject("Pad");
		level.Pad.AddComponent<ControlPadOnOFf>();
		level.Joystick = new GameObject("Joystick");
		GameObject toggle = new GameObject("ControlToggle");
		toggle.AddComponent<Toggle>();
		toggle.AddComponent<ControlSetup>();
		GameObject slider = new GameObject("SizeSlider");
		slider.AddComponent<Slider>();
		slider.AddComponent<changeSize>();
		GameObject soundButton = new GameObject("SoundButton");
		soundButton.AddComponent<Image>();
		soundButton.AddComponent<changeSoundIcon>();

		// Tiles are prefabs, kept out of the scene. LevelData.Awake places copies of them named
		// "x_y".
		level.Brick = Tile("Brick");
		level.Ladder = Tile("Ladder");
		level.Chest = Tile("Chest");
		level.Chest.AddComponent<destroyGold>();
		level.Guard = Tile("Guard");
		// Instantiate copies the tag, so every placed guard is tagged "guard".
		level.Guard.tag = "guard";
		level.Guard.AddComponent<GuardValues>();
		level.Guard.AddComponent<Animator>();
		level.Guard.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.4f);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Tile(string name)
	{
		GameObject tile = GameObject.Prefab(name);
		tile.AddComponent<SpriteRenderer>();
		return tile;
	}

	static GameObject Prefab(string name, float clipLength)
	{
		GameObject prefab = GameObject.Prefab(name);
		prefab.AddComponent<Animator>().length = clipLength;
		return prefab;
	}
}
