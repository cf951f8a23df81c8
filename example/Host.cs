// Plays the game's scenes as the engine's player does: runs the frames, passes on the
// player's input from standard input and shows the screen as text.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Main registers the scenes and starts the Select scene. It then runs each non-blank line of
	/// standard input as a command and prints the screen after it, until input ends. A bad command
	/// does not end the loop. A missing word gives IndexOutOfRangeException and a bad number gives
	/// FormatException; both are reported and the next line is read.
	/// </summary>
	public static void Main(string[] args)
	{
		// With no argument, null reaches BuildGame, which then leaves the level rows that
		// LevelData already has.
		Scenes.Register(args.Length > 0 ? File.ReadAllLines(args[0]) : null);
		Start();
		Console.WriteLine(Screen());
		for (string line; (line = Console.ReadLine()) != null;)
		{
			// Blank lines are skipped without printing another screen.
			if (line.Trim() == "") continue;
			try
			{
				Execute(line);
			}
			catch (Exception e)
			{
				// Awake, Update and trigger methods are run through MethodInfo.Invoke, which wraps
				// their exceptions in TargetInvocationException, so the inner message is the one
				// that names the real error.
				Console.WriteLine("cannot do '" + line + "': " + (e.InnerException ?? e).Message);
			}
			Console.WriteLine(Screen());
		}
	}

	// Loads the first scene and wakes it.
	public static void Start()
	{
		// LoadScene only marks the scene as pending. The first frame builds it and wakes, starts
		// and updates its components; the second frame runs one more update.
		UnityEngine.SceneManagement.SceneManager.LoadScene("Select");
		Frames(2);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) PlayerLoop.Frame();
	}

	public static void Execute(string line)
	{
		// Empty entries are dropped, so "left   10" still reads as left and 10. The first word is
		// the command and the rest are its arguments.
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		LevelData level = LevelData.control;
		switch (w[0])
		{
			// Each button command holds the button for the given number of frames and then
			// releases it, so "left 10" presses left for ten frames.
			case "left": Hold(v => level.isLeftButtonPress = v, w[1]); break;
			case "right": Hold(v => level.isRightButtonPress = v, w[1]); break;
			case "up": Hold(v => level.isUpButtonPress = v, w[1]); break;
			case "down": Hold(v => level.isDownButtonPress = v, w[1]); break;
			case "digleft": Hold(v => level.isDigLeftButtonPress = v, w[1]); break;
			case "digright": Hold(v => level.isDigRightButtonPress = v, w[1]); break;
			// "stick 1 0.5 14" sets both axes for 14 frames. getJoystickInput picks ACT_RIGHT
			// because |1| >= |0.5|. Both axes then return to 0, which gives ACT_STOP.
			case "stick":
				Input.SetAxis("Horizontal", float.Parse(w[1]));
				Input.SetAxis("Vertical", float.Parse(w[2]));
				Frames(int.Parse(w[3]));
				Input.SetAxis("Horizontal", 0);
				Input.SetAxis("Vertical", 0);
				break;
			case "wait": Frames(int.Parse(w[1])); break;
			case "joystick":
				// GameObject.Find sees only active objects of the current scene, so in Select this
				// line throws NullReferenceException and Main reports it. The toggle value is set
				// before setupControl runs, and one frame follows.
				GameObject.Find("ControlToggle").GetComponent<Toggle>().isOn = w[1] == "on";
				GameObject.Find("ControlToggle").GetComponent<ControlSetup>().setupControl();
				Frames(1);
				break;
			case "size":
				GameObject.Find("SizeSlider").GetComponent<Slider>().value = float.Parse(w[1]);
				GameObject.Find("SizeSlider").GetComponent<changeSize>().changeJoystickSize();
				Frames(1);
				break;
			// Settings.control outlives scene loads, so this option also holds in later scenes.
			case "sound": Settings.control.IsSoundOn = w[1] == "on"; Frames(1); break;
			case "pause": level.isPause = w[1] == "on"; Frames(1); break;
			case "level":
				// The level buttons exist only in the Select scene. The two frames are the same as
				// in Start, so a scene loaded from here is built and updated before the screen is
				// printed.
				GameObject.Find("Level (" + w[1] + ")").GetComponent<getLevelImage>().GoToLevel();
				Frames(2);
				break;
			default: throw new ArgumentException("unknown command");
		}
	}

	/// <summary>
	/// The lambda writes one LevelData button property. The release happens after the last frame,
	/// so the next command's first frame is the first one to see the button up.
	/// </summary>
	static void Hold(Action<bool> button, string frames)
	{
		button(true);
		Frames(int.Parse(frames));
		button(false);
	}

	public static string Screen()
	{
		StringBuilder s = new StringBuilder();
		// activeScene changes only when Frame carries out a pending load, so straight after
		// LoadScene it still names the old scene.
		if (PlayerLoop.activeScene != "Game")
		{
			// Buttons are counted from 1 until Find returns null, so the list stops at the first
			// missing or inactive button.
			for (int n = 1; GameObject.Find("Level (" + n + ")") != null; n++)
			{
				getLevelImage button = GameObject.Find("Level (" + n + ")").GetComponent<getLevelImage>();
				// The button holds no Text itself. Its "Text" child was added before Check, and
				// the Text on an inactive Check is skipped, so [0] is always the label.
				s.AppendLine("[" + button.gameObject.GetComponentsInChildren<Text>()[0].text + "] check " + (button.Check.activeSelf ? "on" : "off") + " caught " + button.levelGuardCount.text);
			}
			return s.ToString();
		}
		LevelData level = LevelData.control;
		for (int y = 0; y < 16; y++)
		{
			for (int x = 0; x < 28; x++)
			{
				// Gold under an empty action layer is shown as gold: Act EMPTY_T with Base GOLD_T
				// prints S. Any Act value not in this list prints '?'.
				string act = level.map[x, y].Act == "EMPTY_T" && level.map[x, y].Base == "GOLD_T" ? "GOLD_T" : level.map[x, y].Act;
				s.Append(act == "RUNNER_T" ? '@' : act == "GUARD_T" ? 'E' : act == "GOLD_T" ? 'S' : act == "BLOCK_T" ? '#' : act == "LADDR_T" ? 'H' : act == "EMPTY_T" ? ' ' : '?');
			}
			s.AppendLine("|");
		}
		showMapValue under = level.Runner.GetComponent<showMapValue>();
		Sprite icon = GameObject.Find("SoundButton").GetComponent<Image>().sprite;
		s.Append("level " + Settings.control.Level + " gold " + level.goldCount + " caught " + level.gotGuardCount);
		s.Append(" pad " + (level.Pad.activeSelf ? "on" : "off") + " joystick " + (level.Joystick.activeSelf ? "on" : "off") + " size " + level.Joystick.transform.localScale.x);
		s.Append(" icon " + (icon == null ? "none" : icon.name) + " sounds [" + string.Join(",", AudioSource.played) + "]");
		s.Append(" under " + under.Base + "/" + under.Act);
		// Sounds are cleared after each screen, so the next screen lists only the sounds played
		// since this one.
		AudioSource.played.Clear();
		return s.ToString();
	}
}
