/*
 * Holds the level being played. Awake builds the 28 by 16 Map grid from the row strings of the
 * current level, places brick, ladder, chest and guard copies, moves the runner, and counts gold
 * and guards. Other components reach the grid, flags, counters and button states through the
 * static control. Awake needs Settings.control and the prefab fields to be set before it runs.
 * NextLevel and reload load Game again, and that rebuilds all of it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelData : lodeRunner.baseLevel {

	public static LevelData control;
	/// <summary>
	/// The grid is indexed [x, y], with columns 0 to 27 and rows 0 to 15.
	/// </summary>
	public Map[,] map = new Map[28,16];
	public GameObject Runner;
	public GameObject Chest;
	public GameObject Brick;
	public GameObject Ladder;
	public GameObject Guard;
	public GameObject Pad;
	public GameObject Joystick;
	public List<GameObject> guardobjects = new List<GameObject>();
	public int guardCount;
	public int goldCount;
	public int gotGuardCount;
	public bool isDigging;
	public bool isStopControl;
	public bool goldComplete;
	public bool isUpButtonPress { get; set; }
	public bool isDownButtonPress { get; set; }
	public bool isLeftButtonPress { get; set; }
	public bool isRightButtonPress { get; set; }
	public bool isDigLeftButtonPress { get; set; }
	public bool isDigRightButtonPress { get; set; }
	public bool isPause { get; set; }

	void Awake () {
		control = this;
		// Row index is y and character index x; cells past the rows stay empty.
		string[] rows = (string[])GetType().GetField("levelData" + Settings.control.Level).GetValue(this);
		for (int y = 0; y < 16; y++)
		{
			for (int x = 0; x < 28; x++)
			{
				// Rows past 16 and characters past 28 are ignored.
				char tile = (y < rows.Length && x < rows[y].Length) ? rows[y][x] : ' ';
				map[x,y] = ScriptableObject.CreateInstance<Map>();
				map[x,y].Base = "EMPTY_T";
				// For example, x = 2 and y = 1 give (-4.8, 3.08, 0).
				Vector3 pos = new Vector3(-5.6f + 0.4f*x, 3.52f - 0.44f*y, 0);
				switch (tile)
				{
					case '#':
						map[x,y].Base = "BLOCK_T";
						// The "x_y" name lets a tile be found again by its cell, for example
						// "1_1".
						Instantiate(Brick, pos, Quaternion.identity).name = x + "_" + y;
						break;
					case 'H':
						map[x,y].Base = "LADDR_T";
						Instantiate(Ladder, pos, Quaternion.identity).name = x + "_" + y;
						break;
					case 'S':
						map[x,y].Base = "GOLD_T";
						Instantiate(Chest, pos, Quaternion.identity).name = x + "_" + y;
						goldCount++;
						break;
					case 'E':
						// Guard and runner cells keep Base EMPTY_T, and Act copies that below. Any
						// character not handled here leaves the cell empty, and with several '@'
						// the runner ends at the last one.
						guardobjects.Add(Instantiate(Guard, pos, Quaternion.identity));
						guardCount++;
						break;
					case '@':
						Runner.GetComponent<Transform>().position = pos;
						break;
				}
				map[x,y].Act = map[x,y].Base;
			}
		}
		setControlActive();
		setControlSize();
	}

	public void setControlActive()
	{
		Joystick.SetActive(Settings.control.IsJoystick);
		// The pad cannot show itself again once hidden, so it is shown here.
		if (!Settings.control.IsJoystick)
			Pad.SetActive(true);
	}

	public void setControlSize()
	{
		float size = Settings.control.JoystickSize;
		// The z scale stays 1, so only x and y follow the size.
		Joystick.GetComponent<Transform>().localScale = new Vector3(size, size, 1);
	}

	public void getJoystickInput()
	{
		// The larger deflection wins; none at all stops the runner.
		float h = Input.GetAxis("Horizontal");
		float v = Input.GetAxis("Vertical");
		string action = "ACT_STOP";
		// When the two deflections are equal, horizontal wins: h = 0.5 and v = -0.5 give
		// ACT_RIGHT. A joystick at rest gives ACT_STOP.
		if (System.Math.Abs(h) >= System.Math.Abs(v) && h != 0)
			action = h < 0 ? "ACT_LEFT" : "ACT_RIGHT";
		else if (v != 0)
			action = v > 0 ? "ACT_UP" : "ACT_DOWN";
		Runner.GetComponent<Runner>().keyAction = action;
	}

	public void NextLevel()
	{
		// The level wraps around. With three levels, 3 % 3 + 1 = 1, and 2 gives 3.
		Settings.control.Level = Settings.control.Level % Settings.control.levelGotGuard.Length + 1;
		// The load is only marked here and happens on the next frame.
		SceneManager.LoadScene("Game");
	}

	public void reload()
	{
		SceneManager.LoadScene("Game");
	}
}
