/*
 * These tests play real levels through the Play helpers: each builds a map from text rows, drives
 * it with host commands or single frames, then checks the runner, guards, map cells and recorded
 * sounds. They share static controllers, which is why the assembly runs them one at a time.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The rules play rests on: digging, falling, the guards' moves and gold, holes and records.
public class RuleTests
{
	/// <summary>
	/// The runner stands at column 1 over a brick row and digs left at cell (0,1). Only the
	/// blank-beside case digs; a solid brick, any filled neighbour cell or no left column stops it.
	/// </summary>
	[Theory]
	[InlineData(" @ ", false, true)]
	[InlineData(" @ ", true, false)]
	[InlineData("S@ ", false, false)]
	[InlineData("H@ ", false, false)]
	[InlineData("#@ ", false, false)]
	[InlineData("@  ", false, false)]
	public void DigNeedsABrickBelowAndAnEmptyCellBeside(string row, bool solid, bool digs)
	{
		LevelData level = Play.Game(row, "###");
		// The brick below-left gets an act value of SOLID_T, so the dig must fail.
		if (solid) level.map[0, 1].Act = "SOLID_T";
		Host.Execute("digleft 1");
		Assert.Equal(digs, level.isDigging);
		Assert.Equal(digs, AudioSource.played.Contains("dig"));
	}

	[Fact]
	public void FallingRunnerLandsOnAGuard()
	{
		Play.Game("#@#", "# #", "#E#", "###");
		Host.Execute("wait 40");
		// The tuple is (row, column, y offset); row 1 with zero offset means the runner rests on
		// the guard at row 2.
		Assert.Equal((1, 1, 0), (Play.Runner.getPosY(), Play.Runner.getPosX(), Play.Runner.getYOffset()));
		Assert.Equal(2, Play.Guard(0).posY);
		Assert.DoesNotContain("dead", AudioSource.played);
	}

	[Fact]
	public void GuardTakesTheLadderThatReachesTheRunnersRow()
	{
		// A drop on the right lands far below the runner; the ladder on the left reaches its row.
		Play.Game("H  E ", "H####", "H   @", "#####");
		Host.Execute("wait 10");
		Assert.Equal("ACT_LEFT", Play.Guard(0).action);
		// The result is checked after the loop, so a timeout fails on the position, not silently.
		Play.Until(() => Play.Guard(0).posY == 2, 400);
		Assert.Equal((0, 2), (Play.Guard(0).posX, Play.Guard(0).posY));
	}

	[Fact]
	public void GuardDoesNotRunStraightAtARunnerFallingPastItsRow()
	{
		// The ladder up on the left rates better than the shaft on the right while the runner falls.
		Play.Game("H     @ ", "H#####  ", "H  E    ", "######  ", "        ", "########");
		Play.Until(() => Play.Runner.getPosY() == 2, 100);
		// The guard's x is taken as the runner passes row 2, then compared once it reaches row 3.
		float x = Play.Guard(0).transform.position.x;
		Play.Until(() => Play.Runner.getPosY() == 3, 100);
		Assert.True(Play.Guard(0).transform.position.x < x);
	}

	[Fact]
	public void GuardDropsGoldOnlyOnAnEmptyCellWithFloorBelow()
	{
		Play.Game(" EH    @", "########");
		Play.Guard(0).hasGold = 1;
		Play.Until(() => Play.Guard(0).hasGold != 1, 100);
		// The ladder at column 2 stays, so the gold must go to column 3.
		Assert.Equal("LADDR_T", Play.Base(2, 0));
		Assert.Equal("GOLD_T", Play.Base(3, 0));
		Assert.NotNull(GameObject.Find("3_0"));
		Assert.Equal(-1, Play.Guard(0).hasGold);
	}

	[Fact]
	public void GuardLeftInItsHoleClimbsOut()
	{
		Play.Game("E  @", "####", "####");
		Host.Execute("digleft 1");
		Play.Until(() => Play.Guard(0).action == "ACT_IN_HOLE", 200);
		Assert.Equal((2, 1), (Play.Guard(0).posX, Play.Guard(0).posY));
		// After 200 more frames the guard is still in the hole row.
		Host.Execute("wait 200");
		Assert.Equal(1, Play.Guard(0).posY);
		Play.Until(() => Play.Guard(0).posY == 0, 100);
		Assert.Equal(0, Play.Guard(0).posY);
		Assert.True(Play.Guard(0).anim.GetBool("climb"));
	}

	[Fact]
	public void GuardWithGoldTrappedUnderGoldTakesItFromTheCount()
	{
		LevelData level = Play.Game("E S   @", "#######", "#######");
		// Emptying (2,1) opens a pit under the cell at (2,0) for the guard walking right.
		level.map[2, 1].Act = "EMPTY_T";
		Play.Guard(0).hasGold = 20;
		Play.Until(() => Play.Guard(0).action == "ACT_IN_HOLE", 200);
		Assert.Equal(0, level.goldCount);
		Assert.Equal(0, Play.Guard(0).hasGold);
	}

	[Fact]
	public void RunnerInARefilledHoleDies()
	{
		LevelData level = Play.Game("  @", "###", "###");
		Host.Execute("digleft 1");
		Host.Execute("wait 25");
		// Digging starts at step 1 and the wait lets the hole open, so the left move drops the
		// runner into (1,1).
		Host.Execute("left 40");
		Assert.Equal((1, 1), (Play.Runner.getPosX(), Play.Runner.getPosY()));
		Play.Until(() => level.isStopControl, 600);
		Assert.Contains("dead", AudioSource.played);
		Assert.Equal("BLOCK_T", Play.Act(1, 1));
	}

	[Fact]
	public void RecordIsSavedOnlyWhenBeaten()
	{
		Play.Start("S@ ", "###");
		Settings.control.levelGotGuard[0] = 5;
		Host.Execute("level 1");
		Host.Execute("left 10");
		Assert.True(LevelData.control.isStopControl);
		Assert.Equal(5, Settings.control.levelGotGuard[0]);
		// Play.Start gives each test a fresh temporary folder, so no folder means nothing was
		// saved.
		Assert.False(Directory.Exists(Application.persistentDataPath));
	}
}
