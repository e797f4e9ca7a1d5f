// The scene Multiplayer: the object Network (NetworkMananger, the list of games and its item, the
// CommonData prefab), ServerControl with its panels CREATE JOIN, SELECT GAME, LOBBY, LOAD, HUD,
// TELA PODIUM and ERROR POPUP, the track `semente` on its largada, Instanciador (InstanciadorNetwork,
// PositionControl) with the grid, the race's HUD, camera and podium, Chat, and the start lights. The
// setting UNITY_NETWORK_PORT is the port games are hosted on and joined at (the scripts' 25002 unset).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterMultiplayer() { Add("Multiplayer", Multiplayer); }

	/// <summary>
	/// A static field, so the CommonData object outlives each build of this scene; the check below
	/// builds it only while the field is null, and later builds reuse the same object.
	/// </summary>
	static GameObject commonData;

	static void Multiplayer()
	{
		Cars.RegisterResources();
		GameObject largada = Tracks.Largada(Vector3.zero);
		TrackEdNetwork semente = Semente<TrackEdNetwork>(largada);
		// An array of a hundred zeros, the same room as the hundred pecascolocadas that Semente
		// gives. Unlike a career race with a layout, GeraPista is not set here, so nothing is laid
		// out from this array at the start.
		semente.pistavec = new int[100];
		FolowCar folow = CameraEPodio();
		UIPanelManager pm = Build.Panels("Panels", null, "CREATE JOIN", "SELECT GAME", "LOBBY", "LOAD", "HUD", "TELA PODIUM", "ERROR POPUP");
		Transform criar = Build.Panel(pm, "CREATE JOIN"), jogos = Build.Panel(pm, "SELECT GAME"), lobby = Build.Panel(pm, "LOBBY");
		Transform carregar = Build.Panel(pm, "LOAD"), erro = Build.Panel(pm, "ERROR POPUP");
		HUDController h = Painel(pm, folow);

		if (commonData == null)
		{
			commonData = Build.Obj("CommonData");
			// Starts at -1, which is outside the indexes 0 to 3 of the four sc.players slots and
			// of the four grid spots.
			CommonData d = Build.Add<CommonData>(commonData, c => c.playern = -1);
			// The view observes the CommonData component, so under Unity's networking that
			// component's state is what this view synchronizes between peers.
			Build.Add<NetworkView>(commonData, v => v.observed = d);
			Prefabs.Keep(commonData);
		}
		NetworkMananger m = Build.Obj("Network").AddComponent<NetworkMananger>();
		string porta = Environment.GetEnvironmentVariable("UNITY_NETWORK_PORT");
		// One value sets both the hosting port and the joining port; for example, "7777" makes
		// both 7777. When it is unset or empty, both keep the component's own value, and a value
		// that isn't an integer makes int.Parse throw.
		if (!string.IsNullOrEmpty(porta)) m.serverPort = m.porttoconect = int.Parse(porta, CultureInfo.InvariantCulture);
		m.Cdata = commonData;
		m.panelManager = pm;
		m.serverName = Build.Field(criar, "serverName");
		m.Listserver = Build.Obj("games", jogos).AddComponent<UIScrollList>();
		m.itemDaLista = Item("game");
		m.ipentr = Build.Field(jogos, "ipentr");
		m.Log = Build.Field(lobby, "Log");
		m.nomeDoServerLabel = Build.Label(lobby, "serverLabel");

		GameObject controle = Build.Obj("ServerControl");
		controle.AddComponent<NetworkView>();
		ServerControl sc = controle.AddComponent<ServerControl>();
		sc.paineis = sc.panelManager = pm;
		// Four slots, one for each of the four grid spots that Grelha builds below.
		sc.players = new CommonData[4];
		sc.listaDePistasOri = Build.Obj("tracks", criar).AddComponent<UIScrollList>();
		sc.itemDaListaori = Item("row");
		sc.pistasoriginais = Tracks.Layouts;
		sc.nomedaspistasoriginais = Tracks.Nomes;
		sc.listaDePistas = Build.Obj("saved", carregar).AddComponent<UIScrollList>();
		sc.itemDaLista = Item("row");
		sc.semente = semente;
		sc.Manager = m;
		sc.paineldefundo = Build.Art("background");
		sc.errorPopupMsg = Build.Label(erro, "errorMsg");
		GameObject luzes = Build.Art("semaforo");
		sc.semaforo = luzes.AddComponent<Animation>();
		// The timer of 40 is set, but the component starts disabled and the lights start inactive,
		// so neither one runs until something turns them on.
		Build.Add<DieAfter>(luzes, d => { d.temp = 40; d.enabled = false; });
		luzes.active = false;

		Build.Buttons(criar, sc, "LoadConfirm2", "LoadDialog", "CreateServer");
		Build.Buttons(criar, m, "Joine", "Back");
		Build.Buttons(jogos, m, "ConectTo", "Quick", "Conect", "Back");
		// The "ready" label is a child of the StartRacing button, and its text starts as "Start".
		sc.botaodoready = Build.Label(Build.Button(lobby, sc, "StartRacing").transform, "ready", "Start");
		Build.Button(lobby, m, "Back");
		Build.Button(carregar, sc, "LoadConfirm");
		Build.Button(Build.Panel(pm, "TELA PODIUM"), m, "Back");
		Build.Button(erro, m, "ErrorPopupBtn", "OK");

		GameObject chat = Build.Obj("Chat");
		chat.AddComponent<NetworkView>();
		Chat c = chat.AddComponent<Chat>();
		c.Janeladochat = Build.Field(lobby, "chat");
		c.inputdochat = Build.Field(lobby, "chatInput");
		Build.Button(lobby, c, "pressbutonsend", "SEND");

		// The manager and ServerControl get the same InstanciadorNetwork, and the next line links
		// it back to ServerControl.
		m.netintantiador = sc.insta = Grelha<InstanciadorNetwork>(largada, Cars.NetworkPrefabs(), h, folow);
		sc.insta.Servercontroler = sc;

		WatchSounds();
		Watch(() => sc.TrackLoad ? "track " + sc.TrackSelected + " (" + semente.Paidetodos.transform.childCount + " pieces)" : null);
		// A falsy luzes means the lights object is gone, for example after DieAfter runs. The
		// countdown shows only while StartRace is set and it is above zero, with one decimal, so
		// 2.46 prints as "2.5".
		Watch(() => (sc.paineldefundo.active ? "background" : "no background") + (luzes ? luzes.active ? ", start lights on" : "" : ", start lights gone")
			+ (sc.StartRace && sc.insta.countdown > 0 ? ", countdown " + sc.insta.countdown.ToString("0.0", CultureInfo.InvariantCulture) : "")
			+ (sc.insta.script && sc.insta.script.active ? ", engine on" : ""));
		Watch(() =>
		{
			List<string> l = new List<string>();
			// Only the CommonData objects that have a NetworkView are listed, one line each. For
			// example, a ready peer on grid spot 1 in its second lap shows ", ready" and "lap 2".
			foreach (CommonData d in UnityEngine.Object.FindObjectsOfType(typeof(CommonData)))
				if (d.networkView != null)
					l.Add("player " + d.networkView.owner + (d.ThisisMine() ? " (this peer)" : "") + ": grid " + d.playern + (d.clientready ? ", ready" : "")
						+ ", lap " + d.Lap + (d.position > 0 ? ", place " + d.position : "") + (d.finish ? ", finished" : ""));
			// With no players the function returns null, so `show` prints no player line at all.
			return l.Count > 0 ? string.Join("\n", l) : null;
		});
	}

	// A row of a scroll list, kept out of the scene.
	static GameObject Item(string name) { return Prefabs.Keep(Build.Add<UIListItem>(Build.Obj(name)).gameObject); }
}
