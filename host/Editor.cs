// The track editor (TrackEditor) and the host's EditorNetwork, the same scene with
// TrackEditorNetwork2: the start on its home straight, the ground, the camera with its music and
// OrbitCam, the controls beside the piece being edited, the piece panel, the editor's panels, the
// list of saved tracks and the test drive (TestaTrack).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterEditor()
	{
		Add("Editor", () => Editor(false));
		Add("EditorNetwork", () => Editor(true));
	}

	// What the four piece buttons give on each page of TrackEditor's piece panel (its pictures).
	static readonly string[] paginasDePecas = { "RIGHT, LEFT, TIGHT RIGHT, HAIRPIN LEFT", "SHORT, LONG, TIGHT LEFT, HAIRPIN RIGHT", "STRAIGHT, UP RAMP, LEFT 45, RIGHT 45", "DOWN RAMP, JUMP, WIDE RIGHT, WIDE LEFT" };

	static void Editor(bool rede)
	{
		// `largada` is the home straight, from 80 units behind the start line to the start's end:
		// Close is offered while the last piece ends on it facing along it, where piece 10 (40
		// long) meets the start. The pieces begin at the start's end, where fakeChild puts the pivot.
		Transform reta = Build.Obj("home straight", null, new Vector3(0, 0, -80)).transform;
		Transform largada = Tracks.Largada(Vector3.zero).transform;
		largada.parent = reta;
		// TrackEditorNetwork2 ties piece 10's lanes to the start's waypoints in child order: W1u..W4u first.
		for (int l = 1; l <= 4; l++)
		{
			Transform p = largada.Find("W" + l + "p");
			p.parent = null;
			p.parent = largada;
		}
		GameObject pivo = Build.Obj("largadapivo");
		Build.Add<fakeChild>(pivo, f => { f.pai = largada.Find("locator1"); f.filho = pivo.transform; });
		// The ground, under the track: Avancar refuses a piece that ends below it.
		GameObject chao = Build.Art("chao", null, new Vector3(0, -1, 0));
		Build.Add<BoxCollider>(chao, c => { c.center = new Vector3(0, -0.5f, 0); c.size = new Vector3(5000, 1, 5000); });

		// Looking down, as the edit modes leave it (1 to the left of what it looks at): opened
		// straight into view mode, OrbitCam.Init starts from this rotation.
		Camera cam = Build.Cam("Main Camera", new Vector3(0, 210, 0));
		cam.transform.LookAt(Vector3.right);
		Build.Sound(cam.gameObject, "editor music", 120f, true);
		OrbitCam orbita = Build.Add<OrbitCam>(cam.gameObject, o => { o.minDistance = 210; o.maxDistance = 510; });

		// The controls: the arrows that walk the slots, made before the editor so that its mode
		// colours them from the first frame.
		GameObject controles = Build.Obj("controles");
		MudaCorSetasEditor[] setas = new MudaCorSetasEditor[2];
		for (int i = 0; i < 2; i++) setas[i] = Build.Art("seta", controles.transform, new Vector3(0, 0, i * 40 - 20)).AddComponent<MudaCorSetasEditor>();
		MonoBehaviour ed = rede ? (MonoBehaviour)Build.Obj("TrackEditorNetwork2").AddComponent<TrackEditorNetwork2>() : Build.Obj("TrackEditor").AddComponent<TrackEditor>();
		setas[0].botao = Build.Button(setas[0].transform, ed, "Voltar");
		setas[1].botao = Build.Button(setas[1].transform, ed, "Avancar");

		// The panels sit far from the track, before the GUI camera; the piece panel moved 500 back
		// (in view mode) is out of sight.
		Transform gui = Build.Obj("GUI", null, new Vector3(0, 0, -4600)).transform;
		UIPanelManager painel = Build.Panels("panels", gui, "EDITOR", "TIPS", "QUIT", "EDITOR SAVE", "SAVE", "SAVE OVERWRITE", "LOAD", "LOAD CONFIRM", "ERROR", "TEST");
		Transform editor = Build.Panel(painel, "EDITOR"), teste = Build.Panel(painel, "TEST");

		// The test drive: its camera following the car, the HUD with its pause, the lanes' waypoints.
		Camera testCam = Build.Cam("test camera", Vector3.zero, null, false);
		FolowCar folow = Build.Add<FolowCar>(testCam.gameObject, f =>
		{
			f.distancia = new[] { new Vector3(0, 8, -16), new Vector3(0, 6, -12), new Vector3(0, 90, -10), new Vector3(0, 12, -30) };
			f.delay = 2; f.delaylook = 4; f.ffactor = 10;
		});
		testCam.gameObject.SetActiveRecursively(false);
		UIPanelManager hudPaineis = Build.Panels("HUD panels", teste, "HUD", "TELA PAUSE");
		Transform hud = Build.Panel(hudPaineis, "HUD");
		HUDController h = Build.Add<HUDController>(Build.Obj("HUDController", teste), c => { c.cam = folow; c.manager = hudPaineis; });
		h.acelerador = Build.Slider(hud, "throttle");
		h.velocimeterdigi = Build.Slider(hud, "speed");
		h.Dpad = Build.Obj("Dpad", hud);
		h.menuTemp = Build.Button(hud, h, "Reslot", "RESLOT");
		Build.Button(Build.Panel(hudPaineis, "TELA PAUSE"), h, "UnPause");
		TestaTrack testa = Build.Add<TestaTrack>(Build.Obj("TestaTrack", null, new Vector3(0, 0, 16)), t =>
		{
			t.panelManager = painel; t.mainCam = cam; t.testTrackCam = testCam; t.camscript = folow;
			t.editorScript = ed; t.hudController = h; t.carrosList = Cars.Prefabs();
			t.Waypoints = new GameObject[4];
			for (int l = 0; l < 4; l++) t.Waypoints[l] = largada.Find("W" + (l + 1) + "u").gameObject;
		});
		Build.Button(teste, testa, "EndTest");

		// The editor's panel: mode, close, reopen, test, save and load, quit, and the piece panel.
		SpriteText modo = Build.Label(editor, "mode");
		UIButton[] botoes = { Build.Button(editor, ed, "closeTrack", "CLOSE"), Build.Button(editor, ed, "reopenTrack", "REOPEN"), Build.Button(editor, testa, "StartTest", "TEST"), Build.Button(editor, ed, "ProximoModo", "MODE") };
		Build.Buttons(editor, ed, "LoadSaveDialog", "QuitDialog");
		GameObject guiPecas = Build.Obj("GuiPecas", editor, new Vector3(0, -250, -12));
		string[] paginas = new string[rede ? Tracks.Pecas().Length : paginasDePecas.Length];
		for (int i = 0; i < paginas.Length; i++) paginas[i] = rede ? "PIECE " + i : "PIECES " + (i + 1);
		UIPanelManager pecas = Build.Panels("pecas", guiPecas.transform, paginas);
		Build.Buttons(guiPecas.transform, ed, "PecaAnterior", "ProximaPeca");
		GameObject seletor = Build.Art("seletor", guiPecas.transform);
		GameObject[] botaoPecas = new GameObject[4];
		if (!rede)
		{
			for (int i = 0; i < paginas.Length; i++) Build.Label(Build.Panel(pecas, paginas[i]), "pieces", paginasDePecas[i]);
			for (int i = 0; i < 4; i++) botaoPecas[i] = Build.Button(guiPecas.transform, ed, "SelecionaPeca_" + i).gameObject;
			for (int i = 0; i < 4; i++) botaoPecas[i].transform.localPosition = new Vector3(i * 60 - 90, 0, 0);
			Build.Add<PosicionaTampaEditor>(Build.Art("tampa", guiPecas.transform));
		}

		Transform quit = Build.Panel(painel, "QUIT"), salvar = Build.Panel(painel, "SAVE"), sobrescrever = Build.Panel(painel, "SAVE OVERWRITE");
		Transform carregar = Build.Panel(painel, "LOAD"), confirmar = Build.Panel(painel, "LOAD CONFIRM");
		Build.Buttons(quit, ed, "ConfirmQuit", "CancelQuit");
		Build.Buttons(Build.Panel(painel, "EDITOR SAVE"), ed, "SaveDialog", "LoadDialog", "LoadSaveCancel");
		Build.Button(salvar, ed, "SaveConfirm");
		Build.Buttons(sobrescrever, ed, "OverwriteConfirm", "OverwriteCancel");
		UIScrollList lista = Build.Add<UIScrollList>(Build.Obj("listaDePistas", carregar));
		Build.Button(carregar, ed, "LoadConfirmDialog");
		Build.Buttons(confirmar, ed, "LoadConfirm", "LoadCancel");
		Build.Label(Build.Panel(painel, "TIPS"), "tips", "BUILD A LOOP FROM THE START BACK TO IT AND CLOSE IT.\nTHE ARROWS ADD AND REMOVE PIECES; MODE SWITCHES BUILD, MODIFY AND VIEW.");
		Build.Label(Build.Panel(painel, "ERROR"), "error", "A PIECE CAN'T GO UNDER THE GROUND.");
		GameObject item = Prefabs.Keep(Build.Obj("track"));
		item.AddComponent<UIListItem>();

		int[] pistavec = new int[100];
		Campos(ed, "mainCam", cam.transform, "Paidetodos", Build.Obj("Paidetodos"), "pistavec", pistavec, "pecas", Tracks.Pecas(),
			"pecascolocadas", new GameObject[100], "largada", reta, "largadapivo", pivo.transform, "controles", controles,
			"modeText", modo, "quitDialog", Build.Label(quit, "quitDialog"), "overwriteConfirmDialog", Build.Label(sobrescrever, "overwriteConfirmDialog"),
			"loadConfirmDialog", Build.Label(confirmar, "loadConfirmDialog"), "pistalabel", Build.Field(salvar, "name"),
			"panelManager", painel, "pecasPanelManager", pecas, "botaoCloseTrack", botoes[0], "botaoReopenTrack", botoes[1],
			"botaoTestTrack", botoes[2], "botaoChangeMode", botoes[3], "listaDePistas", lista, "itemDaLista", item);
		for (int l = 0; l < 4; l++) Campos(ed, "wayprimeiro" + (l + 1), largada.Find("W" + (l + 1) + "u").gameObject);
		if (!rede) Campos(ed, "GuiPecas", guiPecas, "seletor", seletor, "BotaoPecas", botaoPecas, "orbitCamScript", orbita, "chao", chao.transform);

		FieldInfo indice = ed.GetType().GetField("index", BindingFlags.NonPublic | BindingFlags.Instance);
		Watch(() =>
		{
			List<string> s = new List<string>();
			for (int i = 0; i < pistavec.Length && pistavec[i] >= 0; i++) s.Add(pistavec[i].ToString());
			return "track " + string.Join("|", s) + ", editing slot " + indice.GetValue(ed);
		});
		Watch(() =>
		{
			for (int i = 0; i < 4; i++)
				if (botaoPecas[i] && Shell.Visible(seletor) && seletor.transform.localPosition == botaoPecas[i].transform.localPosition + new Vector3(0, 0, 90)) return "selector on SelecionaPeca_" + i;
			return null;
		});
		Watch(() =>
		{
			Color c = setas[0].GetComponent<Renderer>().material.color;
			return controles.active ? "arrows " + (c == Color.yellow ? "yellow" : c == Color.green ? "green" : c == Color.red ? "red" : "white") : null;
		});
		Watch(() => "camera at " + cam.transform.position + (testCam.gameObject.active ? ", test camera at " + testCam.transform.position : ""));
		WatchSounds();
	}
}
