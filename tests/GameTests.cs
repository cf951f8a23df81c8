/*
 * Plays the game through Host commands and checks the map, objects, sounds, settings and records
 * that the shown code exposes. Frames last 1/60 s each, so for example 36 frames cover the 0.6 s
 * dig clip. The objects, Settings.control, LevelData.control, the clock and AudioSource.played are
 * all static and shared by the tests. The timings assume the 0.3 by 0.4 boxes and the clip lengths
 * that Scenes gives the prefabs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// What a player does, through the scenes the host example builds.
public class GameTests
{
	[Fact]
	public void LevelSelectShowsEachLevelAndOpensTheChosenOne()
	{
		Play.Start();
		GameObject button = GameObject.Find("Level (1)");
		Assert.Equal("001", button.GetComponentsInChildren<Text>()[0].text);
		Assert.Equal("1", button.GetComponent<Image>().sprite.name);
		Assert.False(button.GetComponent<getLevelImage>().Check.activeSelf);

		// The two frames rebuild Select. The kept Settings keeps the record, and the Settings made
		// by BuildSelect destroys itself.
		Settings.control.levelGotGuard[0] = 2;
		UnityEngine.SceneManagement.SceneManager.LoadScene("Select");
		Host.Frames(2);
		getLevelImage cleared = GameObject.Find("Level (1)").GetComponent<getLevelImage>();
		Assert.True(cleared.Check.activeSelf);
		Assert.Equal("2", cleared.levelGuardCount.text);

		// Execute runs two frames, enough for Game to be built and LevelData to wake.
		Host.Execute("level 1");
		Assert.Equal("Game", PlayerLoop.activeScene);
		Assert.Equal(1, Settings.control.Level);
		Assert.NotNull(LevelData.control);
	}

	[Fact]
	public void LevelRowsBuildTheMap()
	{
		// Row strings are indexed by y and their characters by x. "H @  " puts the ladder at (0,1)
		// and the runner at (2,1). (27,15) lies past every row, so it stays empty.
		LevelData level = Play.Game("H S E", "H @  ", "#####");
		Assert.Equal("LADDR_T", Play.Base(0, 1));
		Assert.Equal("GOLD_T", Play.Base(2, 0));
		Assert.Equal("BLOCK_T", Play.Act(4, 2));
		Assert.Equal("EMPTY_T", Play.Base(27, 15));
		Assert.NotNull(GameObject.Find("0_2").GetComponent<SpriteRenderer>());
		Assert.NotNull(GameObject.Find("2_0").GetComponent<destroyGold>());
		Assert.Equal(1, level.goldCount);
		Assert.Equal(1, level.guardCount);
		// The guard at character 4 is placed at x = -5.6 + 1.6 = -4.0, and (−4.0 + 5.6) / 0.4
		// gives column 4.
		Assert.Equal(4, Play.Guard(0).posX);
		Assert.Equal((2, 1), (Play.Runner.getPosX(), Play.Runner.getPosY()));
	}

	[Fact]
	public void PadRunsClimbsFallsAndStopsAtWalls()
	{
		Play.Game("    H  ", "@   H  ", "    H #", "#######");
		Host.Execute("wait 40");
		// Row 2 is open at column 0, so the runner ends on the floor of row 3, at row 2 with no
		// offset.
		Assert.Equal((0, 2, 0), (Play.Runner.getPosX(), Play.Runner.getPosY(), Play.Runner.getYOffset()));
		Assert.Contains("down", AudioSource.played);

		Host.Execute("right 10");
		Host.Execute("wait 100");
		// The '#' at column 6 of row 2 stops the runner at column 5, centred.
		Assert.Equal((5, 0), (Play.Runner.getPosX(), Play.Runner.getXOffset()));

		Host.Execute("left 14");
		Host.Execute("up 60");
		Assert.Equal((4, 0, 0, 0), (Play.Runner.getPosX(), Play.Runner.getPosY(), Play.Runner.getXOffset(), Play.Runner.getYOffset()));
	}

	[Fact]
	public void JoystickMovesTheRunnerWhileDeflected()
	{
		Play.Game("@     ", "######");
		Host.Execute("joystick on");
		// |1| >= |0.5| picks ACT_RIGHT. After the 14 frames both axes are 0, which gives ACT_STOP,
		// so the 20 frames that follow leave x where it was.
		Host.Execute("stick 1 0.5 14");
		Assert.Equal(1, Play.Runner.getPosX());
		float x = Play.Runner.transform.position.x;
		Host.Execute("wait 20");
		Assert.Equal(x, Play.Runner.transform.position.x);
	}

	[Fact]
	public void DigOpensTheBrickAndTheHoleRefills()
	{
		LevelData level = Play.Game("  @  ", "#####", "#####");
		// The runner at (2,0) digs left, so the brick below to the left at (1,1) becomes the hole.
		Host.Execute("digleft 1");
		Assert.True(level.isDigging);
		Assert.Equal(0f, GameObject.Find("1_1").GetComponent<SpriteRenderer>().color.a);
		Host.Execute("right 5");
		Assert.Equal(0, Play.Runner.getXOffset());

		// 1 + 5 + 40 frames is more than the 36 that the 0.6 s dig clip needs, so the hole is open
		// by now.
		Host.Execute("wait 40");
		Assert.False(level.isDigging);
		Assert.Equal("EMPTY_T", Play.Act(1, 1));

		Host.Execute("wait 420");
		Assert.Equal("EMPTY_T", Play.Act(1, 1));
		Host.Execute("wait 70");
		Assert.Equal("BLOCK_T", Play.Act(1, 1));
		Assert.Equal(1f, GameObject.Find("1_1").GetComponent<SpriteRenderer>().color.a);

		// A fill clip of two seconds refills the hole two seconds after the fill starts.
		Play.Game("  @  ", "#####", "#####");
		// Instantiate copies the prefab's length, so every fill hole placed after this line runs a
		// two-second clip.
		Play.Runner.FillHole.GetComponent<Animator>().length = 2f;
		Host.Execute("digleft 1");
		Host.Execute("wait 540");
		Assert.Equal("EMPTY_T", Play.Act(1, 1));
		Host.Execute("wait 60");
		Assert.Equal("BLOCK_T", Play.Act(1, 1));
	}

	[Fact]
	public void TakingTheLastGoldOpensTheExitAndHiddenLadders()
	{
		LevelData level = Play.Game("    H  ", "@ S H  ", "#######");
		// The hidden ladder is set by hand, with its ladder on Base only. Taking the last gold
		// shows it on Act.
		level.map[4, 0].Base = "HLADR_T";
		level.map[4, 0].Act = "EMPTY_T";
		Host.Execute("right 30");
		Assert.Equal(0, level.goldCount);
		Assert.True(level.goldComplete);
		Assert.Equal("EMPTY_T", Play.Base(2, 1));
		Assert.Equal("LADDR_T", Play.Act(4, 0));
		Assert.Equal(new[] { "getGold", "goldFinish" }, AudioSource.played);
		Host.Execute("wait 20");
		// Destroyed objects leave the scene at the end of a frame, after which Find no longer sees
		// the chest.
		Assert.Null(GameObject.Find("2_1"));
	}

	[Fact]
	public void ReachingTheTopWithAllGoldPassesTheLevel()
	{
		LevelData level = Play.Game("S@ ", "###");
		Host.Execute("left 10");
		Assert.Contains("pass", AudioSource.played);
		Assert.True(level.isStopControl);
		Assert.Equal(0, Settings.control.levelGotGuard[0]);
		// The scene load happens on the frame after LoadScene, so a new LevelData is in control by
		// now.
		Host.Execute("wait 62");
		Assert.NotSame(level, LevelData.control);
		Assert.Equal(1, Settings.control.Level);
		Assert.Equal(1, LevelData.control.goldCount);
	}

	[Fact]
	public void GuardChasesTheRunnerAndPicksUpGold()
	{
		Play.Game("E S      @", "##########");
		Host.Execute("wait 60");
		GuardValues guard = Play.Guard(0);
		Assert.True(guard.posX > 2);
		Assert.Equal("ACT_RIGHT", guard.action);
		Assert.True(guard.hasGold > 0);
		Assert.Equal("EMPTY_T", Play.Base(2, 0));
	}

	[Fact]
	public void GuardCaughtInARefilledHoleIsRebornAndCounted()
	{
		LevelData level = Play.Game("E                   @", "#####################", "#####################");
		Host.Execute("digleft 1");
		// The guard carries gold when it reaches the hole at (19,1), and the asserts below expect
		// that gold to be left on the cell above, at (19,0).
		Play.Guard(0).hasGold = 30;
		Play.Until(() => Play.Guard(0).action == "ACT_IN_HOLE", 600);
		Assert.Equal((19, 1), (Play.Guard(0).posX, Play.Guard(0).posY));
		Assert.Contains("trap", AudioSource.played);
		Assert.Equal("GOLD_T", Play.Base(19, 0));
		Assert.Equal(0, Play.Guard(0).hasGold);

		Play.Until(() => level.gotGuardCount > 0, 300);
		Assert.Equal(1, level.gotGuardCount);
		Assert.Equal(1, Play.Guard(0).posY);
		Assert.Equal("BLOCK_T", Play.Act(19, 1));
		Host.Execute("wait 10");
		Assert.Equal("ACT_FALL", Play.Guard(0).action);
	}

	[Fact]
	public void GuardTouchingTheRunnerKillsItAndTheLevelReloads()
	{
		LevelData level = Play.Game("E   @", "#####");
		// The guard touches the runner once their centres are less than 0.3 apart across, which is
		// closer than one column of 0.4.
		Play.Until(() => level.isStopControl, 200);
		Assert.Contains("dead", AudioSource.played);
		Host.Execute("wait 33");
		Assert.NotSame(level, LevelData.control);
		// The reload builds the same rows again, so the runner is back at (4,0).
		Assert.Equal((4, 0), (Play.Runner.getPosX(), Play.Runner.getPosY()));
	}

	[Fact]
	public void SettingsSwitchControlsSizeAndSound()
	{
		LevelData level = Play.Game(" @  ", "####");
		Host.Execute("joystick on");
		Assert.False(level.Pad.activeSelf);
		Assert.True(level.Joystick.activeSelf);
		Host.Execute("joystick off");
		// With the joystick off, the pad is shown again, which setControlActive does for the
		// non-joystick case.
		Assert.True(level.Pad.activeSelf);
		Assert.False(level.Joystick.activeSelf);

		Host.Execute("size 2");
		// This is the (2, 2, 1) scale that setControlSize derives from JoystickSize 2.
		Assert.Equal(2f, level.Joystick.transform.localScale.x);

		Host.Execute("sound off");
		Assert.Equal("SoundOff", GameObject.Find("SoundButton").GetComponent<Image>().sprite.name);
		Host.Execute("digleft 1");
		Assert.True(level.isDigging);
		// With sound off, playSound skips Play, so the dig runs but records no sound.
		Assert.Empty(AudioSource.played);
		Host.Execute("sound on");
		Assert.Equal("SoundOn", GameObject.Find("SoundButton").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void PauseHoldsRunnerAndGuards()
	{
		Play.Game("E     ", "      ", "  @   ", "######");
		Host.Execute("pause on");
		Vector3 guard = Play.Guard(0).transform.position;
		Vector3 runner = Play.Runner.transform.position;
		// The pause command sets isPause and runs one frame. Thirty frames of pressing right then
		// move neither the runner nor the guard.
		Host.Execute("right 30");
		Assert.Equal(guard, Play.Guard(0).transform.position);
		Assert.Equal(runner, Play.Runner.transform.position);
		Host.Execute("pause off");
		Host.Execute("wait 5");
		Assert.NotEqual(guard, Play.Guard(0).transform.position);
		Assert.NotEqual(runner, Play.Runner.transform.position);
	}

	[Fact]
	public void RecordsAreReadBackAfterARestart()
	{
		Play.Start();
		Settings.control.levelGotGuard[0] = 3;
		// Save writes settings.json under persistentDataPath, and Settings.Awake reads it back
		// into levelGotGuard.
		Settings.control.Save();
		Play.Restart();
		Assert.Equal(3, Settings.control.levelGotGuard[0]);
		Assert.True(GameObject.Find("Level (1)").GetComponent<getLevelImage>().Check.activeSelf);
	}

	[Fact]
	public void MapInspectorMirrorsTheCellUnderIt()
	{
		Play.Game(" H@", "###");
		// The runner moves from (2,0) onto the ladder at (1,0), so the inspector shows the ladder
		// below the runner.
		Host.Execute("left 14");
		showMapValue inspector = Play.Runner.GetComponent<showMapValue>();
		Assert.Equal(("LADDR_T", "RUNNER_T"), (inspector.Base, inspector.Act));
	}
}
