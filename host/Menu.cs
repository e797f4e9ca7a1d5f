// The main menu (MenuInicial with its panels, the offer-wall coins and the Facebook gift) and the
// game's end scene FinalDeJogo.
using System.Globalization;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Registers the main menu builder and the end scene builder under their scene names.
	/// </summary>
	static partial void RegisterMenu()
	{
		Add("Menu", Menu);
		Add("FinalDeJogo", FinalDeJogo);
	}

	/// <summary>
	/// Panels numbers the eight panels from 1 in the order listed: MENU is 1, OPTIONS 2, and so on
	/// up to EARNED COINS 8.
	/// </summary>
	static void Menu()
	{
		Build.Cam("Main Camera", new Vector3(0, 3, -8));
		GameObject control = Build.Obj("MenuInicial");
		MenuInicial m = control.AddComponent<MenuInicial>();
		UIPanelManager pm = Build.Panels("Panels", null, "MENU", "OPTIONS", "CREDITOS", "RESETGAME", "PROFILE", "RACE", "RECORDS", "EARNED COINS");
		Transform menu = Build.Panel(pm, "MENU"), options = Build.Panel(pm, "OPTIONS"), race = Build.Panel(pm, "RACE"), records = Build.Panel(pm, "RECORDS");
		m.panelManager = pm;
		// Build.Panels adds a UIPanel to each panel object, so GetComponent finds one here.
		m.menuPane = menu.GetComponent<UIPanel>();
		m.racePane = race.GetComponent<UIPanel>();
		m.recordsPane = records.GetComponent<UIPanel>();

		// Each button is named after the MenuInicial method it calls, so "Garage" calls m.Garage.
		Build.Buttons(menu, m, "QuickRace", "Garage", "Editore", "Multiplayer", "Quit");
		m.playerName = Build.Label(menu, "playerName");
		Build.Buttons(race, m, "Novice", "Advanced", "Pro", "Player");
		m.playerName_Race = Build.Label(race, "playerName_Race");
		m.lockAdvanced = Build.Art("lockAdvanced", race);
		m.lockPro = Build.Art("lockPro", race);
		Build.Buttons(records, m, "RecordsNovice", "RecordsAdvanced", "RecordsPro", "RecordsPlayer");
		m.playerName_Records = Build.Label(records, "playerName_Records");

		m.Musica = Build.Slider(options, "Musica");
		m.FX = Build.Slider(options, "FX");
		// With a null target, these radios call no method; the group only holds the selection.
		m.oponentesSelec = Build.Radios(options, "oponentes", null, "oponentes1", "oponentes2", "oponentes3");
		m.dificuldadeSelec = Build.Radios(options, "dificuldade", null, "dificuldade0", "dificuldade1", "dificuldade2");
		// With m as the target, each camera radio calls the method that shares its name, from
		// ChangeCam0 to ChangeCam2.
		m.cameraSelec = Build.Radios(options, "camera", m, "ChangeCam0", "ChangeCam1", "ChangeCam2");
		Build.Buttons(options, m, "SavePrefs", "DiscardPrefsChange", "Control", "Credits", "FxPlay");
		m.botao = Build.Label(options, "botao", "Touch");
		m.playerNameInput = Build.Field(Build.Panel(pm, "PROFILE"), "playerNameInput");
		Build.Button(Build.Panel(pm, "RESETGAME"), m, "Reset");

		m.credits = Build.Art("credits", Build.Panel(pm, "CREDITOS")).transform;
		// The credits start 2000 units below the world origin, in world space.
		Build.Add<SetStartPos>(m.credits.gameObject, s => { s.startPos = new Vector3(0, -2000, 0); s.isGlobal = true; });
		// The menu music loops and starts on awake, while the effect sound waits to be played.
		m.MusicaMenu = Build.Sound(Build.Obj("MusicaMenu"), "menu music", 120f, true);
		m.Fxefect = Build.Sound(Build.Obj("Fxefect"), "effect", 1f, false, false);
		m.CarroPlayer = Build.Obj("CarroPlayer", null, new Vector3(0, 0, 2));
		m.carrosplayers = Cars.Prefabs();

		Build.Add<Spin>(Build.Art("trophy", null, new Vector3(4, 0, 4)), s => { s.vel = 0.1f; s.temp = 1; });
		GameObject fundo = Build.Art("background");
		fundo.AddComponent<Animation>();
		Build.Add<AnimationTime>(fundo, a => a.name = "background");
		Build.Add<Comentario>(control, c => c.Coments = new[] { "Main menu: MENU, OPTIONS, PROFILE, RACE, RECORDS" });

		Build.Add<CheckEarnedCoins>(Build.Obj("Tapjoy"), c => { c.panelManager = pm; c.earnedMsg = Build.Label(Build.Panel(pm, "EARNED COINS"), "earnedMsg"); });
		Build.Obj("Facebook").AddComponent<FacebookVerifier>();

		// InvariantCulture keeps the decimal point the same whatever the machine's locale.
		Watch(() => string.Format(CultureInfo.InvariantCulture, "music volume {0:0.00}, effects volume {1:0.00}", m.MusicaMenu.volume, m.Fxefect.volume));
		Watch(() => "coins " + MainScript.grana);
		// The credits count as on screen only at exactly the origin and while visible.
		Watch(() => "credits " + (m.credits.position == Vector3.zero && Shell.Visible(m.credits.gameObject) ? "on screen" : "off screen"));
		// The int cast truncates, so 359.7 degrees reads as 359.
		Watch(() => "preview turned to " + (int)m.CarroPlayer.transform.rotation.eulerAngles.y + " degrees");
		foreach (GameObject cadeado in new[] { m.lockAdvanced, m.lockPro })
		{
			// Each lambda keeps its own lock; it gives null once the lock is destroyed or hidden.
			Watch(() => cadeado && Shell.Visible(cadeado) ? "image " + cadeado.name : null);
		}
		WatchSounds();
	}

	static void FinalDeJogo()
	{
		Build.Cam("Main Camera", new Vector3(0, 0, -10));
		WatchImages(Build.Art("the end"));
		GameObject fim = Build.Obj("FimDeJogo");
		// With a null parent, the Sair button sits at the scene root.
		Build.Button(null, fim.AddComponent<FimDeJogo>(), "Sair");
	}
}
