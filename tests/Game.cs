// Starts the game in a scene for a test, with PlayerPrefs in a file of the test's own, and runs it.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	// A new start at the scene; fresh saved data unless keepPrefs.
	public static void Start(string scene, bool keepPrefs = false)
	{
		string file = Path.Combine(Path.GetTempPath(), "slotcar-tests-" + Environment.ProcessId, "playerprefs.txt");
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", file);
		if (!keepPrefs && File.Exists(file)) File.Delete(file);
		Shell.Start(scene);
		Shell.Frame();
	}

	// Runs frames until the condition holds, for at most this many seconds of game-clock time.
	public static bool RunUntil(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += Shell.FrameTime)
		{
			if (condition()) return true;
			Shell.Frame();
		}
		return condition();
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands)
		{
			Shell.Do(c);
			Shell.Frame();
		}
	}
}
