// The scenes the host builds, in build order, and what `show` says of the current one beyond its
// labels and buttons.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static readonly List<Func<string>> watched = new List<Func<string>>();

	// A line `show` prints for this scene while the function gives one.
	public static void Watch(Func<string> line) { watched.Add(line); }

	public static IEnumerable<string> Describe()
	{
		foreach (Func<string> f in watched.ToArray())
		{
			string s = f();
			if (s != null) yield return s;
		}
	}

	static void Add(string name, Action build)
	{
		Engine.RegisterScene(name, () => { watched.Clear(); build(); });
	}

	public static void RegisterAll()
	{
		Add("Splash", Splash);
		Add("Loading", Loading);
		Add("Intro", Intro);
		RegisterMenu();
		RegisterGarage();
		RegisterRaces();
		RegisterEditor();
		RegisterPlayerTracks();
		RegisterRecords();
		RegisterMultiplayer();
		RegisterTapjoy();
		RegisterFreeDrive();
	}

	// Each part of the game registers its scenes in a file of its own.
	static partial void RegisterMenu();
	static partial void RegisterGarage();
	static partial void RegisterRaces();
	static partial void RegisterEditor();
	static partial void RegisterPlayerTracks();
	static partial void RegisterRecords();
	static partial void RegisterMultiplayer();
	static partial void RegisterTapjoy();
	static partial void RegisterFreeDrive();

	// A line for the sounds playing, in any scene.
	static void WatchSounds()
	{
		Watch(() =>
		{
			List<string> s = new List<string>();
			foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
				if (a.enabled && a.isPlaying) s.Add(a.clip.name);
			return s.Count > 0 ? "sound " + string.Join(", ", s) : null;
		});
	}
}
