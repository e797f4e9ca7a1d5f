// The career: the track selections (and the records browsers, the same without medals) and the
// race scenes Pista00..Pista13, and PistaPlayer for the player's own tracks.
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] categorias = { "Novice", "Advanced", "Pro" };
	static readonly int[] primeiras = { 0, 6, 11 };

	static partial void RegisterRaces()
	{
		for (int c = 0; c < categorias.Length; c++)
		{
			int primeira = primeiras[c];
			Add("Trackselection" + categorias[c], () => Selecao(primeira, true));
			Add("TrackRecordsSelection" + categorias[c], () => Selecao(primeira, false));
		}
		for (int i = 0; i < Tracks.Layouts.Length; i++)
		{
			string layout = Tracks.Layouts[i];
			Add("Pista" + i.ToString("00"), () => Corrida(Tracks.Pecas(layout)));
		}
		Add("PistaPlayer", () => Corrida(null));
	}

	// A track selection: the preview of each layout of the category turning under its camera.
	static void Selecao(int primeira, bool medalhas)
	{
		Transform ui;
		TrackLoad t = Seletor<TrackLoad>(out ui, medalhas);
		t.Pistas = Tracks.Categoria(primeira);
		GameObject ver = Build.Button(ui, t, "ViewRecords").gameObject;
		// In a records browser the button the lock governs is ViewRecords; it shows no best time.
		if (!medalhas) { t.botaoRace = ver; return; }
		t.bestTime = Build.Label(ui, "best time");
		t.lockedText = Build.Label(ui, "locked", "LOCKED").gameObject;
		t.moedas = Medalhas(ui);
	}

	// What the career's and the player's track selections share: the camera over the turning
	// centro, the script (TrackLoad or PlayerTrackLoad, whose preview fields have the same names)
	// building its first preview at the first frame, the arrows, back and (unless not) Race; `show`
	// says how many pieces the preview has.
	static T Seletor<T>(out Transform ui, bool corrida = true) where T : MonoBehaviour
	{
		Transform centro = Build.Obj("centro").transform;
		Build.Cam("Main Camera", new Vector3(0, 250, -250), centro).transform.LookAt(centro);
		ui = Build.Obj("UI").transform;
		T t = Build.Obj(typeof(T).Name).AddComponent<T>();
		dynamic s = t;
		s.Paidetodos = Build.Obj("Paidetodos");
		s.pecas = Tracks.Pecas();
		s.pecascolocadas = new GameObject[100];
		s.largadapivo = Build.Obj("largadapivo").transform;
		s.centro = centro;
		s.GeraPista = true;
		GameObject setas = Build.Obj("setas", ui);
		Build.Buttons(setas.transform, t, "next", "prev");
		s.setas = setas;
		Build.Button(ui, t, "back");
		if (corrida) s.botaoRace = Build.Button(ui, t, "run", "RACE").gameObject;
		Watch(() => "preview of " + s.Paidetodos.transform.childCount + " pieces");
		return t;
	}

	static GameObject[] Medalhas(Transform ui)
	{
		Transform moedas = Build.Obj("medals", ui).transform;
		string[] nomes = { "gold", "silver", "bronze", "no medal" };
		GameObject[] m = new GameObject[4];
		for (int i = 0; i < 4; i++) m[i] = Build.Label(moedas, "medal", nomes[i]).gameObject;
		return m;
	}

	// A race on the layout given, or, with none, on the player's track (PistaPlayerEd).
	static void Corrida(int[] layout)
	{
		Cars.RegisterResources();
		GameObject largada = Tracks.Largada(Vector3.zero);
		TrackEd semente = Semente<TrackEd>(largada);
		if (layout != null) { semente.pistavec = layout; semente.GeraPista = true; }

		FolowCar folow = CameraEPodio();

		// The HUD: its three panels, the throttle, the camera buttons, the podium's payout.
		UIPanelManager manager = Build.Panels("HUD panels", null, "HUD", "TELA PAUSE", "TELA PODIUM");
		Transform hud = Build.Panel(manager, "HUD"), pausa = Build.Panel(manager, "TELA PAUSE"), fim = Build.Panel(manager, "TELA PODIUM");
		HUDController h = Painel(manager, folow);
		Build.Radios(pausa, "camera", h, "ChangeCam0", "ChangeCam1", "ChangeCam2");
		Build.Buttons(pausa, h, "UnPause", "Restart", "Quit");
		h.moedasGanhasPosicao = Build.Label(fim, "coins for the place");
		h.moedasGanhasRecord = Build.Label(fim, "coins for the record");
		h.moedasGanhasTotal = Build.Label(Build.Obj("coins", fim).transform, "coins earned");
		h.record = Build.Label(fim, "record", "NEW RECORD!").gameObject;
		h.next = Build.Button(fim, h, "Next").gameObject;
		Build.Buttons(fim, h, "Restart", "Quit");
		NetworkRecords rede = Build.Obj("NetworkRecords").AddComponent<NetworkRecords>();
		rede.sendRecordBtn = Build.Button(fim, rede, "SendRecord").gameObject;
		GameObject ver = Build.Button(fim, rede, "ViewRecord").gameObject;
		if (layout == null)
			Build.Add<PistaPlayerEd>(Build.Obj("PistaPlayerEd"), p => { p.semente = semente; p.botaoSendRecords = rede.sendRecordBtn; p.botaoViewRecords = ver; });

		// The grid, the lanes' first waypoints, the countdown.
		Grelha<Instanciador>(largada, Cars.Prefabs(), h, folow);

		// Dressing: screen placement of the HUD, and the start lights that go after the countdown.
		GameObject caixa = Build.Obj("position box", hud);
		Build.Add<EZScreenPlacement>(caixa, e => e.screenPos = new Vector3(60, 580, 10));
		Build.Add<ScreenPlacement>(caixa, p => p.screenPos = new Vector3(60, 580, 10));
		Build.Add<FixEZPlacement>(Build.Obj("throttle placement", hud), f => f.ex = caixa.GetComponent<EZScreenPlacement>());
		Build.Add<TimeDestroy>(Build.Art("start lights"), t => t.TimeToDestroy = 40);
		WatchSounds();
		Watch(() => "camera mode " + folow.cameran);
	}

	// The track builder `semente` (TrackEd, or the multiplayer's TrackEdNetwork, whose fields are named
	// alike): the pieces, room for a hundred of them under Paidetodos, the start largada.
	static T Semente<T>(GameObject largada) where T : MonoBehaviour
	{
		T s = Build.Obj("semente").AddComponent<T>();
		Campos(s, "Paidetodos", Build.Obj("Paidetodos"), "pecas", Tracks.Pecas(), "pecascolocadas", new GameObject[100], "largada", largada);
		return s;
	}

	// The object Instanciador (Instanciador, or the multiplayer's InstanciadorNetwork, whose fields
	// are named alike): the cars, the grid spots across the start, each lane's first waypoint, the
	// HUD, camera and countdown beep; and PositionControl.
	static T Grelha<T>(GameObject largada, GameObject[] carros, HUDController h, FolowCar folow) where T : MonoBehaviour
	{
		GameObject inst = Build.Obj("Instanciador");
		Build.Sound(inst, "beep", 0.3f, false, false);
		T s = inst.AddComponent<T>();
		GameObject[] posicoes = new GameObject[4], waypoints = new GameObject[4];
		for (int j = 0; j < 4; j++)
		{
			posicoes[j] = Build.Obj("grid" + j, null, new Vector3(Tracks.Faixas[j], 0, 16 + (j % 2) * 4));
			waypoints[j] = largada.transform.Find("W" + (j + 1) + "u").gameObject;
		}
		Campos(s, "carros", carros, "posicoes", posicoes, "Waypoints", waypoints, "ingamecars", new GameObject[4], "OficialT", new OficialTimer[4],
			"HUD", h, "Cam", folow, "Beep", inst.audio, "passby", 3);
		inst.AddComponent<PositionControl>();
		return s;
	}

	// Sets a script's public fields, given as name, value, name, value...
	static void Campos(object script, params object[] pares)
	{
		for (int i = 0; i < pares.Length; i += 2) script.GetType().GetField((string)pares[i]).SetValue(script, pares[i + 1]);
	}

	// The chase camera and the podium with its four places, shared with the multiplayer.
	static FolowCar CameraEPodio()
	{
		Camera cam = Build.Cam("Main Camera", new Vector3(0, 40, -40));
		FolowCar folow = Build.Add<FolowCar>(cam.gameObject, f =>
		{
			f.distancia = new[] { new Vector3(0, 8, -16), new Vector3(0, 6, -12), new Vector3(0, 90, -10), new Vector3(0, 12, -30) };
			f.delay = 2; f.delaylook = 4; f.ffactor = 10;
		});
		GameObject podium = Build.Art("Podium", null, new Vector3(-60, 0, 20));
		string[] lugares = { "First", "Second", "Tird", "Forth" };
		for (int i = 0; i < 4; i++) Build.Obj(lugares[i], podium.transform, new Vector3(i * 4 - 6, 3 - i, 0));
		return folow;
	}

	// The HUDController with its controls on the manager's panel HUD and the best lap on TELA PODIUM.
	static HUDController Painel(UIPanelManager manager, FolowCar folow)
	{
		HUDController h = Build.Add<HUDController>(Build.Obj("HUDController"), c => { c.cam = folow; c.manager = manager; });
		GameObject pai = Build.Obj("controls", Build.Panel(manager, "HUD"));
		h.pai = pai;
		h.acelerador = Build.Slider(pai.transform, "throttle");
		h.velocimeterdigi = Build.Slider(pai.transform, "speed");
		h.volante = Build.Slider(pai.transform, "wheel");
		h.volantinho = Build.Obj("volantinho", pai.transform).transform;
		h.Dpad = Build.Obj("Dpad", pai.transform);
		h.menuTemp = Build.Button(pai.transform, h, "Reslot", "RESLOT");
		h.Nitro = Build.Label(pai.transform, "Nitro");
		h.Lap = Build.Label(pai.transform, "Lap");
		h.Position = Build.Label(pai.transform, "Position");
		h.TotalTime = Build.Label(pai.transform, "TotalTime");
		h.BestLap = Build.Label(pai.transform, "BestLap");
		h.CurrLap = Build.Label(pai.transform, "CurrLap");
		h.BestLapFim = Build.Label(Build.Panel(manager, "TELA PODIUM"), "BestLapFim");
		return h;
	}
}
