// Starts the game in a scene for a test, with PlayerPrefs in a file of the test's own, and runs it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	protected GameTest() { Game.Fresh(); }
}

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

	// As a new process would have them: the game's and the plug-ins' static fields back to their
	// first values. Each test starts so (GameTest).
	public static void Fresh()
	{
		if (firstValues == null)
		{
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(MainScript).Assembly.GetTypes())
				if (t.Namespace == null && !t.IsGenericTypeDefinition)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						if (!f.IsLiteral && !f.IsInitOnly) firstValues[f] = Copy(f.GetValue(null));
		}
		foreach (KeyValuePair<FieldInfo, object> f in firstValues) f.Key.SetValue(null, Copy(f.Value));
	}

	static Dictionary<FieldInfo, object> firstValues;
	static object Copy(object v) { return v is Array ? ((Array)v).Clone() : v; }

	// Runs frames until the condition holds, for at most this many seconds of real (unscaled) time.
	public static bool RunUntil(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += Shell.FrameTime)
		{
			if (condition()) return true;
			Shell.Frame();
		}
		return condition();
	}

	// The current panel of the scene's (first) panel manager.
	public static string Panel() { return ((UIPanelManager)UnityEngine.Object.FindObjectOfType(typeof(UIPanelManager))).CurrentPanel.name; }

	// What the screen shows: every text given, none of those after a "!".
	public static void Shows(params string[] texts)
	{
		string screen = Shell.Show();
		foreach (string t in texts)
			if (t.StartsWith("!")) Assert.DoesNotContain(t.Substring(1), screen);
			else Assert.Contains(t, screen);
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
