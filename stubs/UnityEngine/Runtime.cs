// Stand-in for the Unity engine's runtime services: Time, Application, Input, Screen, Debug,
// PlayerPrefs (kept in a plain text file), Resources (what the host registers), GUI, Gizmos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		// 6 is the game's running speed: the scripts reset it to 6 and divide by 6 for real seconds.
		public static float timeScale = 6;
		static float frameDelta;
		public static float time;
		public static float realtimeSinceStartup;
		public static float fixedDeltaTime = 0.02f;
		internal static float levelLoadTime;
		public static float deltaTime
		{
			get { return Engine.inFixedUpdate ? fixedDeltaTime : frameDelta; }
			internal set { frameDelta = value; }
		}
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		internal static void Reset() { timeScale = 6; time = 0; frameDelta = 0; levelLoadTime = 0; realtimeSinceStartup = 0; }
	}

	public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName = "";
		public static int loadedLevel;
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneName(index)); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public enum KeyCode { None, Escape, R }

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		static bool mouseHeld, pressedThisFrame, releasedThisFrame;
		public static Vector3 mousePosition;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static bool nextPress, nextRelease;
		static Vector3 lastMouse;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		// Host side: what the player does, seen from the next frame on.
		public static void Hold(float x, float y)
		{
			mousePosition = new Vector3(x, y, 0);
			if (!mouseHeld) nextPress = true;
			mouseHeld = true;
		}
		public static void Release() { if (mouseHeld) nextRelease = true; mouseHeld = false; }
		public static void PressKey(KeyCode k) { nextKeys.Add(k); }
		public static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void BeginFrame()
		{
			pressedThisFrame = nextPress; releasedThisFrame = nextRelease;
			nextPress = nextRelease = false;
			keysDown.Clear();
			keysDown.UnionWith(nextKeys);
			keysHeld.Clear();
			// Held keys are filled from the same one-frame set as pressed keys, so GetKey is true
			// only on the frame a key is pressed, unlike Unity, where it stays true while the key
			// is down.
			keysHeld.UnionWith(nextKeys);
			nextKeys.Clear();
			float dx = mousePosition.x - lastMouse.x, dy = mousePosition.y - lastMouse.y;
			axes["Mouse X"] = mouseHeld && !pressedThisFrame ? dx / 20f : 0;
			axes["Mouse Y"] = mouseHeld && !pressedThisFrame ? dy / 20f : 0;
			lastMouse = mousePosition;
			axes["Mouse ScrollWheel"] = nextScroll;
			nextScroll = 0;
		}
		static float nextScroll;
		public static void Scroll(float d) { nextScroll = d; }
		internal static void Reset()
		{
			mouseHeld = nextPress = nextRelease = pressedThisFrame = releasedThisFrame = false;
			keysDown.Clear(); nextKeys.Clear(); keysHeld.Clear(); axes.Clear();
		}

		/// <summary>
		/// Only button 0 exists here: any other number gives false, where Unity reports the right
		/// and middle buttons too.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && (mouseHeld || pressedThisFrame); }
		public static bool GetMouseButtonDown(int b) { return b == 0 && pressedThisFrame; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && releasedThisFrame; }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		public static bool GetKey(KeyCode k) { return keysHeld.Contains(k); }
		public static bool GetKey(string name) { return GetKey(KeyFor(name)); }
		static KeyCode KeyFor(string name)
		{
			KeyCode k;
			// An unknown key name gives KeyCode.None and so false here; Unity throws an
			// ArgumentException for a name it does not know.
			return System.Enum.TryParse(name, true, out k) ? k : KeyCode.None;
		}
		/// <summary>
		/// An axis never set reads as 0 here; Unity throws an ArgumentException for an axis that is
		/// not set up.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 960 by 640 here, while Unity reports the real screen or window.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// Draws nothing here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
	}

	public static class Gizmos
	{
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 a, Vector3 b) { }
	}

	// Every change is written through to one plain text file, a "key<TAB>type<TAB>value" line each.
	// The file is the setting UNITY_PLAYERPREFS, by default ~/.slotcar/playerprefs.txt.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		public static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".slotcar", "playerprefs.txt");
				return p;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) Reload();
				return values;
			}
		}

		// Reads the file again (a new start of the game).
		public static void Reload()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split(new[] { '\t' }, 3);
				if (p.Length < 3) continue;
				string v = Unescape(p[2]);
				if (p[1] == "int") values[p[0]] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[1] == "float") values[p[0]] = float.Parse(v, CultureInfo.InvariantCulture);
				else values[p[0]] = v;
			}
		}

		static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kv.Key).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, sb.ToString());
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 'n' ? '\n' : s[i] == 't' ? '\t' : s[i]); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void SetInt(string key, int v) { Values[key] = v; Save(); }
		public static void SetFloat(string key, float v) { Values[key] = v; Save(); }
		public static void SetString(string key, string v) { Values[key] = v; Save(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int d) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : d; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float d) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : d; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string d) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : d; }
	}

	// What the host registered under a path; art is a blank placeholder.
	public static class Resources
	{
		static readonly Dictionary<string, Object> items = new Dictionary<string, Object>();
		public static void Register(string path, Object o)
		{
			GameObject g = o as GameObject;
			if (g != null) Prefabs.Keep(g);
			items[path] = o;
		}
		public static Object Load(string path)
		{
			Object o;
			return items.TryGetValue(path, out o) ? o : null;
		}
		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}
	}

	// Prefabs: objects kept out of the scene, copied by Instantiate.
	public static class Prefabs
	{
		// Every prefab kept, for the network stand-in to find one by name.
		internal static readonly List<GameObject> kept = new List<GameObject>();
		public static GameObject Keep(GameObject g)
		{
			kept.Add(g);
			foreach (Transform t in g.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.prefab = true;
				Engine.Objects.Remove(t.gameObject);
			}
			return g;
		}
	}

	public static class GUI
	{
		// The labels and buttons drawn by OnGUI in the last frame, for the host's `show`.
		public static readonly List<string> Drawn = new List<string>();
		static readonly List<string> drawing = new List<string>();
		static string pressed;
		// Host side: the OnGUI button with this text is pressed on the next OnGUI.
		public static void Press(string text) { pressed = text; }
		internal static void BeginFrame() { drawing.Clear(); }
		internal static void EndFrame()
		{
			Drawn.Clear();
			Drawn.AddRange(drawing);
			if (pressed != null && Drawn.Contains("[" + pressed + "]")) pressed = null;
		}
		public static void Label(Rect r, string text) { drawing.Add(text); }
		public static bool Button(Rect r, string text)
		{
			drawing.Add("[" + text + "]");
			if (pressed == null || pressed != text) return false;
			return true;
		}
	}
}
