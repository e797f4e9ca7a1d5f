// The host's typed commands and its `show`, the stand-in for the screen. The tests drive the game
// through the same calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Shell
{
	/// <summary>
	/// Thirty frames a second. A command such as `wait 2` asks for 2 / FrameTime, about 60 frames,
	/// rounded up.
	/// </summary>
	public const float FrameTime = 1f / 30f;
	/// <summary>
	/// The frames still to wait, counted down in Frame. While this is above zero, Waiting holds
	/// Program's loop back from taking the next typed line.
	/// </summary>
	static int waitFrames;
	public static bool Waiting { get { return waitFrames > 0; } }

	// A new start of the game at a scene: a fresh engine, the saved PlayerPrefs read again, and
	// past the menu the progress and settings it would have read.
	public static void Start(string scene)
	{
		Engine.Reset();
		PlayerPrefs.Reload();
		// Splash and Menu skip ReadProgress. The other scenes get MainScript filled here before
		// any scene builds.
		if (scene != "Splash" && scene != "Menu") ReadProgress();
		// Registration comes after Engine.Reset, so the fresh engine knows every scene before
		// LoadScene looks one up.
		Scenes.RegisterAll();
		Engine.LoadScene(scene);
	}

	// What MenuInicial.Start reads into MainScript, with its defaults where nothing is saved.
	static void ReadProgress()
	{
		MainScript.grana = PlayerPrefs.GetInt("grana", 0);
		MainScript.volumefx = PlayerPrefs.GetFloat("volumefx", 1);
		MainScript.volumemusic = PlayerPrefs.GetFloat("volumemusic", 1);
		MainScript.oponentes = PlayerPrefs.GetInt("oponentes", 3);
		MainScript.dificuldade = PlayerPrefs.GetInt("dificuldade", 1);
		MainScript.cameraSec = PlayerPrefs.GetInt("camera", 0);
		// Without a saved key, each of these arrays is thirty zeros.
		MainScript.Colocacoes = PlayerPrefs.HasKey("Colocacoes") ? PlayerPrefsX.GetIntArray("Colocacoes") : new int[30];
		MainScript.MelhoresTempos = PlayerPrefs.HasKey("MelhoresTempos") ? PlayerPrefsX.GetFloatArray("MelhoresTempos") : new float[30];
		MainScript.Carenagem = Saved("Carenagem", 15);
		MainScript.Chassi = Saved("Chassi", 10);
		MainScript.Motor = Saved("Motor", 10);
		MainScript.Roda = Saved("Roda", 10);
		MainScript.Equipamentos = PlayerPrefs.HasKey("Equipamentos") ? PlayerPrefsX.GetIntArray("Equipamentos") : new int[30];
		MainScript.PlayerName = PlayerPrefs.GetString("playerName", "PLAYER");
	}
	/// <summary>
	/// Each bool array gets its own size when unsaved; for example, Carenagem becomes fifteen false
	/// values.
	/// </summary>
	static bool[] Saved(string key, int size) { return PlayerPrefs.HasKey(key) ? PlayerPrefsX.GetBoolArray(key) : new bool[size]; }

	public static void Frame()
	{
		Engine.Frame(FrameTime);
		// The countdown drops only after a frame has run, so `wait` always lets its full count of
		// frames pass.
		if (waitFrames > 0) waitFrames--;
	}

	// Runs frames for this many seconds of real (unscaled) time, without pacing.
	public static void Run(float seconds)
	{
		// Frames run back to back with no sleeping, and the loop stops early once the game asks to
		// quit.
		for (int i = Mathf.CeilToInt(seconds / FrameTime); i > 0 && !Engine.QuitRequested; i--) Frame();
	}

	// One typed command; what it prints.
	public static string Do(string line)
	{
		// The line splits into at most two parts, the command and the rest. For example, "type
		// serverName My Game" gives "type" and "serverName My Game", and the type case then splits
		// that into the field and "My Game".
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		string arg = w.Length > 1 ? w[1] : "";
		switch (w[0])
		{
			case "tap": return Tap(arg);
			case "panel": return Panel(arg);
			case "type":
				{
					string[] p = arg.Split(new[] { ' ' }, 2);
					UITextField f = Find<UITextField>(p[0]);
					if (f == null) return "no field " + p[0] + "\n";
					f.Text = p.Length > 1 ? p[1] : "";
					return "";
				}
			case "slide":
				{
					string[] p = arg.Split(' ');
					UISlider s = Find<UISlider>(p[0]);
					if (s == null) return "no slider " + p[0] + "\n";
					s.Value = Number(p[1]);
					return "";
				}
			case "select":
				{
					string[] p = arg.Split(' ');
					UIScrollList l = Find<UIScrollList>(p[0]);
					if (l == null) return "no list " + p[0] + "\n";
					l.Select(int.Parse(p[1]));
					return "";
				}
			case "key":
				{
					KeyCode k;
					if (!Enum.TryParse(arg, true, out k)) return "no key " + arg + "\n";
					Input.PressKey(k);
					return "";
				}
			case "axis":
				{
					// The value is taken after the last space, so an axis name may hold spaces:
					// "Mouse X 0.5" sets the axis "Mouse X" to 0.5.
					int cut = arg.LastIndexOf(' ');
					Input.SetAxis(arg.Substring(0, cut), Number(arg.Substring(cut + 1)));
					return "";
				}
			case "hold":
				{
					string[] p = arg.Split(' ');
					Input.Hold(Number(p[0]), Number(p[1]));
					return "";
				}
			case "release": Input.Release(); return "";
			case "scroll": Input.Scroll(Number(arg)); return "";
			case "wait": waitFrames = Mathf.CeilToInt(Number(arg) / FrameTime); return "";
			case "show": return Show();
			case "load":
				// Only registered scenes are loaded; any other name just prints a message.
				if (!Engine.HasScene(arg)) return "no scene " + arg + "\n";
				Application.LoadLevel(arg);
				return "";
			case "quit": Application.Quit(); return "";
			default: return "unknown command " + w[0] + "\n";
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Whether an object can be seen: active, not moved far off (as scripts hide things), and every
	// panel above it is its manager's current one.
	public static bool Visible(GameObject g)
	{
		// A position of 5000 or more from the origin counts as hidden. The walk then goes up the
		// parents, and any UIPanel whose parent carries a UIPanelManager must be that manager's
		// current panel.
		if (!g.active || g.transform.position.magnitude >= 5000) return false;
		for (Transform t = g.transform; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p == null || t.parent == null) continue;
			UIPanelManager m = t.parent.GetComponent<UIPanelManager>();
			if (m != null && m.CurrentPanel != p) return false;
		}
		return true;
	}

	public static T Find<T>(string name) where T : Component
	{
		// The first visible component with the name is returned, so a hidden namesake never
		// matches.
		foreach (T c in Object.FindObjectsOfType(typeof(T)))
			if (c.name == name && Visible(c.gameObject)) return c;
		return null;
	}

	static string Tap(string name)
	{
		// Radio buttons are tried first, then buttons, then a GUI button drawn as "[name]".
		UIRadioBtn r = Find<UIRadioBtn>(name);
		if (r != null) { r.Tap(); return ""; }
		UIButton b = Find<UIButton>(name);
		if (b != null) { b.Tap(); return ""; }
		if (GUI.Drawn.Contains("[" + name + "]")) { GUI.Press(name); return ""; }
		return "no button " + name + "\n";
	}

	static string Panel(string name)
	{
		foreach (UIPanelManager m in Object.FindObjectsOfType(typeof(UIPanelManager)))
			foreach (UIPanel p in m.Panels)
				if (p.name == name && Visible(m.gameObject)) { m.BringIn(name); return ""; }
		return "no panel " + name + "\n";
	}

	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("scene ").Append(Application.loadedLevelName).Append('\n');
		foreach (UIPanelManager m in Object.FindObjectsOfType(typeof(UIPanelManager)))
			if (Visible(m.gameObject) && m.CurrentPanel != null)
				sb.Append("panel ").Append(m.name).Append(": ").Append(m.CurrentPanel.name).Append('\n');
		foreach (Component c in Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			if (!Visible(c.gameObject)) continue;
			string text = null;
			if (c is SpriteText) text = "label " + c.name + ": " + ((SpriteText)c).Text;
			else if (c is UITextField) text = "field " + c.name + ": " + ((UITextField)c).Text;
			else if (c is UIRadioBtn) text = "radio " + c.name + (((UIRadioBtn)c).Value ? " (on)" : "");
			else if (c is UISlider) text = "slider " + c.name + ": " + ((UISlider)c).Value.ToString("0.00", CultureInfo.InvariantCulture);
			else if (c is UIButton && c.gameObject.GetComponent<UISlider>() == null)
			{
				UIButton b = (UIButton)c;
				// The button's text is added only when it is non-empty and different from the
				// object's name.
				text = "button " + c.name + (b.Text != "" && b.Text != c.name ? ": " + b.Text : "")
					+ (b.controlState == UIButton.CONTROL_STATE.DISABLED ? " (disabled)" : "");
			}
			// Newlines become " / ", so each item stays on one line of the output.
			if (text != null) sb.Append(text.Replace("\n", " / ")).Append('\n');
		}
		foreach (string s in GUI.Drawn) sb.Append("gui ").Append(s.Replace("\n", " / ")).Append('\n');
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("Car"))
			sb.Append("car ").Append(g.name).Append(" at ").Append(g.transform.position).Append('\n');
		// The scene's watched lines come last, after the panels, controls, GUI items and cars.
		foreach (string s in Scenes.Describe()) sb.Append(s).Append('\n');
		return sb.ToString();
	}
}
