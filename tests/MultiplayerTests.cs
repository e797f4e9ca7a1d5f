// The multiplayer. This test process is one peer, its game run at real time; each other peer is a
// host process on this machine driven through its standard input. Each test has a registry folder
// and a free port of its own. Then the rules the race rests on: CommonData.CompareTo, the grid slot
// draw and PositionControl's ranking over the network.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MultiplayerTests : GameTest, IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "slotcar-mp-" + Guid.NewGuid().ToString("N"));
	readonly int port;
	readonly List<Peer> peers = new List<Peer>();

	public MultiplayerTests()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("UNITY_MASTERSERVER", dir);
		Environment.SetEnvironmentVariable("UNITY_NETWORK_PORT", port.ToString());
	}

	public void Dispose()
	{
		Network.Disconnect();
		foreach (Peer p in peers) p.Dispose();
		Environment.SetEnvironmentVariable("UNITY_MASTERSERVER", null);
		Environment.SetEnvironmentVariable("UNITY_NETWORK_PORT", null);
		Directory.Delete(dir, true);
	}

	// Frames paced at real time, as the host runs them, until the condition holds.
	static bool Until(Func<bool> done, float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		for (double next = 0; !done(); next += Shell.FrameTime * 1000)
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Shell.Frame();
			int sleep = (int)(next - clock.Elapsed.TotalMilliseconds);
			if (sleep > 0) Thread.Sleep(sleep);
		}
		return true;
	}

	static void Do(params string[] commands)
	{
		foreach (string c in commands)
		{
			Assert.Equal("", Shell.Do(c));
			Until(() => false, 0.1f);
		}
	}

	static string Panel() { return GameObject.Find("Panels").GetComponent<UIPanelManager>().CurrentPanel.name; }
	static ServerControl Control() { return (ServerControl)Object.FindObjectOfType(typeof(ServerControl)); }
	static int Cars() { return GameObject.FindGameObjectsWithTag("Car").Length; }
	static int Players(ServerControl sc) { return Array.FindAll(sc.players, p => p != null).Length; }

	// This process hosts the first original track as ANA.
	static ServerControl Host()
	{
		Game.Start("Multiplayer");
		MainScript.PlayerName = "ANA";
		Do("select tracks 0", "tap LoadConfirm2", "tap CreateServer");
		Assert.True(Until(() => Panel() == "LOBBY" && Control().insta.mycar != null, 5));
		return Control();
	}

	Peer Start(string name)
	{
		Peer p = new Peer(dir, name);
		peers.Add(p);
		return p;
	}

	// Another peer that joins the first game listed.
	Peer Joiner(string name)
	{
		Peer p = Start(name);
		p.Do("tap Joine", "wait 0.5", "tap Quick");
		Assert.True(p.Shows(15, "panel Panels: LOBBY", "track " + Tracks.Layouts[0]), p.Last);
		return p;
	}

	sealed class Peer : IDisposable
	{
		readonly Process p;
		readonly StringBuilder output = new StringBuilder();
		public string Last = "";

		public Peer(string dir, string name)
		{
			string prefs = Path.Combine(dir, name + ".txt");
			File.WriteAllText(prefs, "playerName\tstring\t" + name + "\n");
			ProcessStartInfo si = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
			foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--scene", "Multiplayer" }) si.ArgumentList.Add(a);
			si.Environment["UNITY_PLAYERPREFS"] = prefs;
			p = Process.Start(si);
			p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			p.BeginOutputReadLine();
		}

		public void Do(params string[] commands)
		{
			foreach (string c in commands) p.StandardInput.WriteLine(c);
			p.StandardInput.Flush();
		}

		public bool Said(string text) { lock (output) return output.ToString().Contains(text); }

		// Whether its screen comes to show every text in time, this process's game running meanwhile.
		public bool Shows(float seconds, params string[] texts)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (clock.Elapsed.TotalSeconds < seconds)
			{
				int mark;
				lock (output) mark = output.Length;
				Do("show");
				Until(() => false, 0.3f);
				lock (output) Last = output.ToString(mark, output.Length - mark);
				if (Array.TrueForAll(texts, Last.Contains)) return true;
			}
			return false;
		}

		public void Dispose()
		{
			if (!p.HasExited) p.Kill(true);
			p.WaitForExit();
			p.Dispose();
		}
	}

	[Fact]
	public void HostingAnOriginalOrASavedTrackRegistersTheGameWithTheCarOnItsGridSpot()
	{
		Game.Start("Multiplayer");
		PlayerPrefsX.SetStringArray("pistaNomes", new[] { "MINHA" });
		PlayerPrefs.SetString("MINHA_track", "2|2|0|0|2|2|10");
		ServerControl sc = Control();
		Do("select tracks 0", "tap LoadConfirm2");
		Assert.Equal(Tracks.Layouts[0], sc.TrackSelected);
		Do("tap LoadDialog", "select saved 0", "tap LoadConfirm", "panel CREATE JOIN", "type serverName CORRIDA", "tap CreateServer");
		Assert.True(Until(() => Panel() == "LOBBY" && sc.insta.mycar != null, 5));
		Assert.Contains("track 2|2|0|0|2|2|10 (7 pieces)", Shell.Show());
		Assert.Equal("CORRIDA", File.ReadAllLines(Directory.GetFiles(dir, "HTR.*.host")[0])[0]);
		Assert.Equal(sc.insta.posicoes[sc.thisplayer.playern].transform.position, sc.insta.mycar.transform.position);
	}

	[Fact]
	public void AnOriginalTrackListedAfterALockedOneHostsThatTrack()
	{
		Game.Start("Multiplayer");
		int[] colocacoes = new int[30];
		colocacoes[0] = colocacoes[2] = 1;
		PlayerPrefsX.SetIntArray("Colocacoes", colocacoes);
		Game.Start("Multiplayer", true);
		Do("select tracks 2", "tap LoadConfirm2");
		Assert.Equal(Tracks.Layouts[3], Control().TrackSelected);
	}

	[Fact]
	public void JoiningFromTheListQuickOrByAddressGetsTheTrackAGridSpotAndTheLobby()
	{
		Peer host = Start("BETO");
		host.Do("select tracks 0", "tap LoadConfirm2", "tap CreateServer");
		Assert.True(host.Shows(15, "panel Panels: LOBBY"), host.Last);
		foreach (string way in new[] { "tap ConectTo", "tap Quick", "tap Conect" })
		{
			Game.Start("Multiplayer");
			Do("tap Joine");
			UIScrollList games = GameObject.Find("Panels/SELECT GAME/games").GetComponent<UIScrollList>();
			Assert.True(Until(() => games.Count == 1 && Regex.IsMatch(games.GetItem(0).Text, @"^: BETO-\d+$"), 5));
			Do("select games 0", "type ipentr 127.0.0.1", way);
			ServerControl sc = Control();
			Assert.True(Until(() => Panel() == "LOBBY" && sc.insta.mycar != null && Cars() == 2, 5), way);
			Assert.Equal(Tracks.Layouts[0], sc.TrackSelected);
			Assert.Equal(7, sc.semente.Paidetodos.transform.childCount);
			Assert.Equal(sc.insta.posicoes[sc.thisplayer.playern].transform.position, sc.insta.mycar.transform.position);
			Do("tap Back");
		}
	}

	[Fact]
	public void ConectWhereNothingListensShowsTheErrorPopupAndItsButtonClearsIt()
	{
		Game.Start("Multiplayer");
		Do("tap Joine", "type ipentr 127.0.0.1", "tap Conect");
		Assert.Equal("ERROR POPUP", Panel());
		Assert.Contains("label errorMsg: THE CONNECTION FAILED. / TRY AGAIN LATER.", Shell.Show());
		Do("tap ErrorPopupBtn");
		Assert.Equal("CREATE JOIN", Panel());
		Assert.DoesNotContain("errorMsg", Shell.Show());
	}

	[Fact]
	public void TheLobbyWaitsForAJoinerWhoMarksReadyThenTheHostStartsTheRaceOnBoth()
	{
		ServerControl sc = Host();
		Do("tap StartRacing");
		Assert.Equal("Wait for other players to connect\n", sc.Manager.Log.Text);
		Peer beto = Joiner("BETO");
		Assert.Contains("label ready: Ready", beto.Last);
		beto.Do("tap StartRacing");
		Assert.True(Until(() => sc.Manager.Log.Text.StartsWith("BETO: Is Ready\n"), 5));
		Assert.True(beto.Shows(5, "field Log: BETO: Is Ready"), beto.Last);
		Do("tap StartRacing");
		Assert.Equal("HUD", Panel());
		Assert.True(beto.Shows(5, "panel Panels: HUD", "no background, start lights on, countdown"), beto.Last);
		Assert.True(Until(() => sc.insta.script.active, 15));
		Assert.True(beto.Shows(5, "engine on"), beto.Last);
	}

	[Fact]
	public void AChatLineShowsOnBothWithTheSendersName()
	{
		Host();
		Peer beto = Joiner("BETO");
		Do("type chatInput boa sorte", "tap pressbutonsend");
		Assert.True(beto.Shows(5, "field chat: ANA: boa sorte"), beto.Last);
		beto.Do("type chatInput valeu", "tap pressbutonsend");
		UITextField chat = GameObject.Find("Panels/LOBBY/chat").GetComponent<UITextField>();
		Assert.True(Until(() => chat.Text == "BETO: valeu\nANA: boa sorte\n", 5), chat.Text);
		Assert.True(beto.Shows(5, "field chat: BETO: valeu / ANA: boa sorte"), beto.Last);
	}

	[Fact]
	public void EachDrivesItsCarSeesTheOtherRankedByTheHostAndBothEndOnThePodium()
	{
		ServerControl sc = Host();
		Peer beto = Joiner("BETO");
		beto.Do("tap StartRacing");
		CommonData eu = sc.thisplayer, outro = null;
		Assert.True(Until(() => (outro = Array.Find(sc.players, p => p != null && p != eu)) != null && outro.clientready, 5));
		Do("tap StartRacing");
		beto.Do("hold 400 600");
		GameObject dele = Array.Find(GameObject.FindGameObjectsWithTag("Car"), c => c != sc.insta.mycar);
		Vector3 largou = dele.transform.position;
		Assert.True(Until(() => Vector3.Distance(dele.transform.position, largou) > 100 && outro.position == 1 && eu.position == 2, 20));
		Assert.True(Until(() => sc.insta.HUD.Position.Text == "2", 1));
		Assert.True(beto.Shows(5, "label Position: 1"), beto.Last);
		Do("hold 400 600");
		Assert.True(Until(() => sc.insta.Finished, 90));
		Assert.Equal("TELA PODIUM", Panel());
		Assert.Equal(new[] { 1, 2 }, new[] { Math.Min(eu.position, outro.position), Math.Max(eu.position, outro.position) });
		Assert.True(Until(() => dele.transform.position == sc.insta.SpotPosition[outro.position - 1].position, 2));
		Assert.Equal(sc.insta.SpotPosition[eu.position - 1].position, sc.insta.mycar.transform.position);
		Assert.True(beto.Shows(5, "panel Panels: TELA PODIUM", "car orient(Clone) at " + sc.insta.SpotPosition[0].position, "car orient(Clone) at " + sc.insta.SpotPosition[1].position), beto.Last);
	}

	[Fact]
	public void BackLeavesForTheMenuAJoinerWhoLeftIsRemovedAndALateJoinerIsSentAway()
	{
		ServerControl sc = Host();
		Peer beto = Joiner("BETO");
		Assert.True(Until(() => Cars() == 2 && Players(sc) == 2, 5));
		beto.Do("tap Back");
		Assert.True(beto.Shows(10, "scene Menu"), beto.Last);
		Assert.True(Until(() => Cars() == 1 && Players(sc) == 1, 5));
		Peer cid = Joiner("CID");
		cid.Do("tap StartRacing");
		Assert.True(Until(() => Players(sc) == 2 && Array.TrueForAll(sc.players, p => p == null || p == sc.thisplayer || p.clientready), 5));
		Do("tap StartRacing");
		Peer davi = Start("DAVI");
		davi.Do("tap Joine", "type ipentr 127.0.0.1", "tap Conect");
		Assert.True(Until(() => davi.Said("Successfully diconnected from the server"), 15));
		Assert.True(davi.Shows(5, "panel Panels: CREATE JOIN"), davi.Last);
		Assert.True(Until(() => Cars() == 2 && Players(sc) == 2, 5));
	}

	static CommonData Dado(bool finish, float total, int lap, int ways, float distancia, float lapTime = 1)
	{
		CommonData d = new GameObject("player").AddComponent<CommonData>();
		d.finish = finish;
		d.TotalTime = total;
		d.Lap = lap;
		d.WaysPassed = ways;
		d.distancia = distancia;
		d.LapTime = lapTime;
		return d;
	}

	[Fact]
	public void PlayersRankFinishedByTotalTimeThenByLapsWaypointsAndDistanceWithEmptySlotsLast()
	{
		CommonData vazio = Dado(true, Mathf.Infinity, -1, 0, 0, Mathf.Infinity);
		CommonData a = Dado(true, 50, 5, 0, 0), b = Dado(true, 40, 5, 0, 0), c = Dado(false, 0, 4, 3, 2), d = Dado(false, 0, 4, 3, 5);
		CommonData e = Dado(false, 0, 4, 5, 9), f = Dado(false, 0, 3, 9, 0);
		CommonData[] todos = { vazio, a, c, f, d, b, e };
		Array.Sort(todos);
		Assert.Equal(new[] { b, a, e, c, d, f, vazio }, todos);
		Assert.Equal(0, c.CompareTo(Dado(false, 0, 4, 3, 2)));
		Assert.Equal(0, vazio.CompareTo(Dado(true, Mathf.Infinity, -1, 0, 0, Mathf.Infinity)));
	}

	[Fact]
	public void HostsCompareByFinishedPingWithUnfinishedOnesLastAndEqualToThemselves()
	{
		Host a = new Host(new HostData(), new Ping("127.0.0.1")), b = new Host(new HostData(), new Ping("127.0.0.1"));
		Host longe = new Host(new HostData(), new Ping("remote")), longe2 = new Host(new HostData(), new Ping("remote"));
		Assert.True(Until(() => a.ping.isDone && b.ping.isDone, 5));
		Assert.Equal(0, a.CompareTo(a));
		Assert.Equal(-Math.Sign(a.CompareTo(b)), Math.Sign(b.CompareTo(a)));
		Assert.Equal(0, longe.CompareTo(longe2));
		Assert.True(a.CompareTo(longe) < 0 && longe.CompareTo(a) > 0);
	}

	[Fact]
	public void EachNewPlayerDrawsAGridSlotNoOtherHolds()
	{
		UnityEngine.Random.generator = new System.Random(3);
		Game.Start("Multiplayer");
		ServerControl sc = Control();
		Assert.Equal(NetworkConnectionError.NoError, Network.InitializeServer(3, port, false));
		sc.TrackLoad = true;
		for (int i = 0; i < 4; i++)
		{
			GameObject g = new GameObject("CommonData(Clone)");
			g.AddComponent<NetworkView>();
			CommonData d = g.AddComponent<CommonData>();
			d.enabled = false;
			d.playern = -1;
		}
		Shell.Run(0.2f);
		int[] slots = Array.ConvertAll(sc.players, p => p.playern);
		Array.Sort(slots);
		Assert.Equal(new[] { 0, 1, 2, 3 }, slots);
	}

	[Fact]
	public void TheServerRanksThePlayersAndEndsTheRaceWhenEveryOneHasDoneTheLaps()
	{
		Game.Start("Multiplayer");
		ServerControl sc = Control();
		Assert.Equal(NetworkConnectionError.NoError, Network.InitializeServer(3, port, false));
		CommonData[] d = { Dado(false, 0, 2, 5, 3), Dado(false, 0, 3, 1, 9), Dado(false, 0, 2, 5, 1) };
		foreach (CommonData c in d)
		{
			c.enabled = false;
			c.gameObject.AddComponent<NetworkView>();
			GameObject carro = new GameObject("carro");
			carro.AddComponent<Rigidbody>();
			carro.AddComponent<acelera>();
			c.off = carro.AddComponent<OficialTimer>();
		}
		Array.Copy(d, sc.players, 3);
		sc.insta.countdown = 0;
		Shell.Frame();
		Assert.Equal(new[] { 3, 1, 2 }, Array.ConvertAll(d, c => c.position));
		d[0].Lap = d[1].Lap = 5;
		d[0].TotalTime = 60;
		d[1].TotalTime = 50;
		Shell.Frame();
		Assert.Equal(new[] { 2, 1, 3 }, Array.ConvertAll(d, c => c.position));
		Assert.True(d[0].off.finish && d[1].off.finish && !d[2].finish);
		Assert.False(sc.insta.Finished);
		d[2].Lap = 5;
		d[2].TotalTime = 55;
		Shell.Frame();
		Assert.Equal(new[] { 3, 1, 2 }, Array.ConvertAll(d, c => c.position));
		Assert.True(sc.insta.Finished);
	}
}
