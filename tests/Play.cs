using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the host example's scenes afresh, with a save folder of the test's own.
static class Play
{
	public static void Start(params string[] rows)
	{
		Console.SetError(TextWriter.Null);
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
		UnityEngine.Random.InitState(1);
		Scenes.Register(rows.Length > 0 ? rows : null);
		Restart();
	}

	public static LevelData Game(params string[] rows)
	{
		Start(rows);
		Host.Execute("level 1");
		AudioSource.played.Clear();
		return LevelData.control;
	}

	// The game starts again from its first scene, as a new run does; the save folder stays.
	public static void Restart()
	{
		if (Settings.control != null) UnityEngine.Object.Destroy(Settings.control.gameObject);
		Host.Frames(1);
		Host.Start();
	}

	// Runs frames until the condition holds, at most the given number.
	public static void Until(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++) Host.Frames(1);
	}

	public static Runner Runner { get { return LevelData.control.Runner.GetComponent<Runner>(); } }

	public static GuardValues Guard(int id) { return LevelData.control.guardobjects[id].GetComponent<GuardValues>(); }

	public static string Act(int x, int y) { return LevelData.control.map[x, y].Act; }

	public static string Base(int x, int y) { return LevelData.control.map[x, y].Base; }
}
