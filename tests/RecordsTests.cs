/*
 * Tests the online records flow: posting a lap from a race's podium, fetching and parsing a
 * track's leaderboard, showing it in the Records scene with a detail view per record, leaving that
 * scene, and the HTRUtils helpers. xUnit builds a new instance for each test, so each test gets
 * its own records server and temp file, and Dispose undoes the statics the helpers change. The
 * helpers build on each other: Podium readies the send button, Send taps it and waits, Rival posts
 * a lap directly, and Ask polls LeaderboardManager the way the view does. Some tests replace the
 * records server with a one-shot HttpListener from Answering by pointing UNITY_WEB_BASE at it.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using S = LeaderboardManager.SMStates;

// Each test has its own records server on a free port of this machine, and the game's WWW sent there.
public class RecordsTests : GameTest, IDisposable
{
	/// <summary>
	/// Temp file handed to the records server and deleted in Dispose.
	/// </summary>
	readonly string file = Path.GetTempFileName();
	readonly RecordsServer server;

	public RecordsTests()
	{
		int port = FreePort();
		server = new RecordsServer(port, file).Start();
		// Fresh saved data, which each race reads at its start.
		Game.Start("FinalDeJogo");
		Environment.SetEnvironmentVariable("UNITY_WEB_BASE", "http://127.0.0.1:" + port);
	}

	public void Dispose()
	{
		// Statics outlive a test, so the car slot Podium sets and the category the Back test sets
		// go back to 0 here.
		server.Stop();
		File.Delete(file);
		MainScript.Equipamentos[0] = 0;
		MainScript.categoriaAjuste = 0;
	}

	static int FreePort()
	{
		// Port 0 lets the OS pick a free port; the listener is stopped right after so the caller
		// can bind that port.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// Frames at real time, as the host runs them, until the condition holds (web replies come on their own threads).
	static bool Until(Func<bool> c)
	{
		// At most 300 frames with a 33 ms sleep each, about ten seconds; the final check is
		// returned so callers can assert on it.
		for (int i = 0; i < 300 && !c(); i++) { Shell.Frame(); Thread.Sleep(33); }
		return c();
	}

	// The podium of a race on Pista07 with this car saved (the race cut short), its best lap set to this one.
	static NetworkRecords Podium(int car, string lap)
	{
		// Slot 0 holds the car; saving the array makes the race pick this car up when it starts.
		MainScript.Equipamentos[0] = car;
		PlayerPrefsX.SetIntArray("Equipamentos", MainScript.Equipamentos);
		Game.Start("Pista07", true);
		((Instanciador)UnityEngine.Object.FindObjectOfType(typeof(Instanciador))).player.Lap = 5;
		// Waits up to 2 for the podium's SendRecord button to exist.
		Assert.True(Game.RunUntil(() => Shell.Find<UIButton>("SendRecord") != null, 2));
		// Set after the podium appears, so the sent lap is this string rather than the race's own
		// time.
		NetworkRecords.bestLap = lap;
		return (NetworkRecords)UnityEngine.Object.FindObjectOfType(typeof(NetworkRecords));
	}

	static void Send(int car, string lap)
	{
		NetworkRecords n = Podium(car, lap);
		Game.Do("tap SendRecord");
		// The send button goes inactive once the post is done, which is what Send waits for.
		Assert.True(Until(() => !n.sendRecordBtn.active));
	}

	// Another player's lap on Pista07, posted as the game posts one.
	static void Rival(string name, string lap, string car, int tire)
	{
		WWWForm f = new WWWForm();
		// Name/value pairs; the loop adds each even index as a field name and the next entry as
		// its value. The ip differs from the player's device, and the board shows this lap as a
		// rival's row.
		string[] v = { "name", name, "score", lap, "ip", "another-device", "track", "HT2Pista07", "NomeDaBolha", car, "chassi", "0", "motor", "0", "pneu", tire.ToString(), "country", "PT" };
		for (int i = 0; i < v.Length; i += 2) f.AddField(v[i], v[i + 1]);
		WWW w = new WWW("http://scores.example/games/htr/addscore_htr_android2.php", f);
		// Spins without running frames, for at most 5 s; a null error then means the post went
		// through.
		Assert.True(SpinWait.SpinUntil(() => w.isDone, 5000));
		Assert.Null(w.error);
	}

	// LeaderboardManager's request for a track, polled as NetworkRecordsView polls it.
	static S Ask(string track, out ArrayList rows)
	{
		LeaderboardManager l = LeaderboardManager.GetInstance();
		l.Leaderboard(track, "0");
		// The lambda stores every polled state, so if nothing changes within 5 s the method
		// returns LEADERBOARD itself.
		S s = S.LEADERBOARD;
		SpinWait.SpinUntil(() => (s = l.GetTransactionState()) != S.LEADERBOARD, 5000);
		// Rows are read whatever the final state, so failure cases can inspect them too.
		rows = l.GetLeaderboard();
		return s;
	}

	static string Text(string path) { return GameObject.Find("Records/" + path).GetComponent<SpriteText>().Text; }

	static void ViewRecordsAfterSending()
	{
		// The rival's 1:01.50 falls between the player's 0:58.10 and 1:03.20, so a board sorted
		// fastest first alternates player, rival, player.
		Rival("RIVAL", "1:01.50", "SNAKEMODEL", 4);
		Send(1, "1:03.20");
		Send(7, "0:58.10");
		Game.Do("tap ViewRecord");
		// The table fills only after the reply, so the wait is for row 1 to get a name.
		Assert.True(Until(() => Application.loadedLevelName == "Records" && Text("tabela/1/name") != ""));
	}

	[Fact]
	public void SendRecordPostsTheLapTrackCarAndPartsAndItsButtonGoes()
	{
		PlayerPrefs.SetString("playerName", "ANA B");
		// Slots 1, 4 and 8 come back as chassi 2, tire 3 and engine 1 in the asserted record.
		MainScript.Equipamentos[1] = 2;
		MainScript.Equipamentos[4] = 3;
		MainScript.Equipamentos[8] = 1;
		Send(7, "1:03.20");
		Assert.Null(Shell.Find<UIButton>("SendRecord"));

		ArrayList rows;
		Assert.Equal(S.TRANSACTION_FINISHED_OK, Ask("HT2Pista07", out rows));
		Record r = (Record)Assert.Single(rows);
		Assert.Equal(new object[] { "ANA B", "1:03.20", 7, 2, 3, 1, true },
			new object[] { r.GetName(), r.GetScore(), r.GetCarId(), r.GetChassiId(), r.GetTireId(), r.GetEngineId(), r.IsPlayer() });
	}

	[Fact]
	public void ViewRecordShowsTheBestLapsFastestFirstOwnRowsYellowWithCarIcons()
	{
		ViewRecordsAfterSending();
		// Row 4 is blank: empty position, name and lap joined by two spaces.
		string[] rows = { "1 PLAYER 0:58.10", "2 RIVAL 1:01.50", "3 PLAYER 1:03.20", "  " };
		for (int i = 0; i < rows.Length; i++)
			Assert.Equal(rows[i], Text("tabela/" + (i + 1) + "/pos.") + " " + Text("tabela/" + (i + 1) + "/name") + " " + Text("tabela/" + (i + 1) + "/best lap"));
		string screen = Shell.Show();
		// Car 7 shows the champion icon, car 1 the trotter, the rival's SNAKEMODEL the snake; only
		// the player's rows are yellow.
		Assert.Contains("row 1 in yellow, icon icone champion(Clone)\nrow 2, icon icone snake(Clone)\nrow 3 in yellow, icon icone trotter(Clone)\n", screen);
		Assert.DoesNotContain("row 4", screen);
		Assert.DoesNotContain("AvisoMsg", screen);
	}

	[Fact]
	public void ViewPlaceShowsThatRecordAndItsTurningCarUntilBackToBoard()
	{
		ViewRecordsAfterSending();
		Game.Do("tap ViewPlace02");
		// The date is today's because the rival's lap was posted during this test.
		Assert.Equal("RIVAL 1:01.50 2nd PLACE " + DateTime.Now.ToString("yyyy-MM-dd"), Text("detail/record name") + " " + Text("detail/record lap") + " " + Text("detail/place") + " " + Text("detail/date"));
		Assert.NotEqual("", Text("detail/time"));
		GameObject car = ((RecordViewer)UnityEngine.Object.FindObjectOfType(typeof(RecordViewer))).carroMontado;
		Vector3 facing = car.transform.forward;
		// After one second the mounted car faces another way, which shows it is turning.
		Shell.Run(1);
		Assert.NotEqual(facing, car.transform.forward);
		// The rival's tire 4 shows up on the spot as roda5.
		Assert.Contains("car spot: snake(Clone) on roda5(Clone)", Shell.Show());

		Game.Do("tap BackToBoard");
		// A destroyed Unity object compares false, so the detail's car is gone after BackToBoard.
		Assert.False(car);
		Assert.DoesNotContain("car spot", Shell.Show());
	}

	[Fact]
	public void ARowsRecordStillGivesItsCarModelAfterItsIconWasShown()
	{
		// The resource name's case differs from the posted SNAKEMODEL, and the returned object is
		// the registered one.
		Resources.Register("cars/Model/snakeMODEL", new GameObject("snakeMODEL"));
		ViewRecordsAfterSending();
		// Index 1 of the sorted board is the rival's row.
		Record r = (Record)LeaderboardManager.GetInstance().GetLeaderboard()[1];
		Assert.Equal("RIVAL", r.GetName());
		Assert.Equal("snakeMODEL", r.GetCarGameObject().name);
	}

	[Fact]
	public void BackGoesToTheCategorysSelectionAfterARaceElseToItsRecordsBrowser()
	{
		// Each case gives track, best lap, category, expected next level and expected track index.
		// A non-null lap means a race just ended, so Pista07 with category 6 leads to
		// TrackselectionAdvanced; a null lap leads to the records browser, as Pista02 leads to
		// TrackRecordsSelectionNovice with index 2; PistaPlayer leads to Menu with -1.
		object[][] cases = {
			new object[] { "Pista07", "0:58.10", 6, "TrackselectionAdvanced", 1 },
			new object[] { "Pista02", null, 0, "TrackRecordsSelectionNovice", 2 },
			new object[] { "Pista12", "1:00.00", 11, "TrackselectionPro", 1 },
			new object[] { "PistaPlayer", null, 0, "Menu", -1 } };
		foreach (object[] c in cases)
		{
			NetworkRecordsView.trackName = (string)c[0];
			NetworkRecordsView.bestLap = (string)c[1];
			MainScript.categoriaAjuste = (int)c[2];
			Game.Start("Records");
			Game.Do("tap Back");
			Assert.Equal("Loading", Application.loadedLevelName);
			Assert.Equal(c[3], LoadingManager.nextLevel);
			Assert.Equal(c[4], TrackLoad.numerodapista);
		}
		// The track index is static, so it is reset for later tests.
		TrackLoad.numerodapista = 0;
	}

	[Fact]
	public void ARecordsBrowserOpensATracksLeaderboardAndBackReturnsToIt()
	{
		Game.Start("Menu");
		Game.Do("panel RECORDS", "tap RecordsAdvanced");
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "TrackRecordsSelectionAdvanced", 1));
		Shell.Run(0.1f);
		Game.Shows("!button run", "!best time", "preview of 8 pieces");
		// next moves the browser from the first track to Pista07, which is index 1 as asserted
		// after Back.
		Game.Do("tap next", "tap ViewRecords");
		Assert.True(Until(() => Application.loadedLevelName == "Records"));
		Assert.Equal("Pista07", NetworkRecordsView.trackName);
		Shell.Run(0.1f);
		Game.Do("tap Back");
		Assert.True(Until(() => Application.loadedLevelName == "TrackRecordsSelectionAdvanced"));
		Assert.Equal(1, TrackLoad.numerodapista);
	}

	[Fact]
	public void WithTheServerStoppedTheWaitingMessageTurnsIntoTheError()
	{
		server.Stop();
		NetworkRecordsView.trackName = "Pista07";
		NetworkRecordsView.bestLap = null;
		Game.Start("Records");
		// The waiting text shows first, before any reply could have come.
		Assert.Equal("CONNECTING TO THE\nLEADERBOARD\nPLEASE WAIT...", Text("AvisoPane/AvisoMsg"));
		Assert.True(Until(() => Text("AvisoPane/AvisoMsg").StartsWith("THERE WAS AN ERROR")));
		Assert.Contains("label AvisoMsg: THERE WAS AN ERROR", Shell.Show());
	}

	// A web server that answers one request with this body, or none at all when body is null.
	static HttpListener Answering(string body)
	{
		int port = FreePort();
		HttpListener l = new HttpListener();
		l.Prefixes.Add("http://127.0.0.1:" + port + "/");
		l.Start();
		Environment.SetEnvironmentVariable("UNITY_WEB_BASE", "http://127.0.0.1:" + port);
		// Only one BeginGetContext is made, so the listener answers a single request; with a null
		// body requests hang, which the timeout case needs.
		if (body != null)
			l.BeginGetContext(a =>
			{
				try
				{
					// EndGetContext throws once the listener is disposed at the end of its using
					// block, which the empty catch absorbs.
					HttpListenerContext c = l.EndGetContext(a);
					byte[] b = Encoding.UTF8.GetBytes(body);
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
				}
				catch (Exception) { }	// stopped before any request came
			}, null);
		return l;
	}

	[Fact]
	public void LeaderboardParsesRecordsEndedByEndAndFinishesOkFailedNokOrTimeout()
	{
		ArrayList rows;
		// Fields split on ';' and records end at '#end#': the name is trimmed and keeps everything
		// after its first '=', giving "A=B"; "junk" has no '=' and is skipped; the first record
		// has no position, so it is null; the trailing "tail" lacks '#end#' and makes no record.
		using (Answering(" name = A=B ;junk;best_lap=1:00.00#end#position=2#end#tail"))
			Assert.Equal(S.TRANSACTION_FINISHED_OK, Ask("HT1Pista00", out rows));
		Assert.Equal(2, rows.Count);
		Assert.Equal(new[] { "A=B", "1:00.00", null, "2" },
			new[] { ((Record)rows[0]).GetName(), ((Record)rows[0]).GetScore(), ((Record)rows[0]).GetPosition(), ((Record)rows[1]).GetPosition() });
		using (Answering(""))
			Assert.Equal(S.TRANSACTION_FINISHED_OK, Ask("HT1Pista00", out rows));
		Assert.Empty(rows);
		using (Answering("no records here"))
			Assert.Equal(S.TRANSACTION_FINISHED_FAILED, Ask("HT1Pista00", out rows));
		server.Stop();
		Environment.SetEnvironmentVariable("UNITY_WEB_BASE", "http://127.0.0.1:" + FreePort());
		// Nothing listens on a new free port, so the request itself fails and ends NOK.
		Assert.Equal(S.TRANSACTION_FINISHED_NOK, Ask("HT1Pista00", out rows));

		using (Answering(null))
		{
			LeaderboardManager l = LeaderboardManager.GetInstance();
			l.Leaderboard("HT1Pista00", "0");
			Assert.Equal(S.LEADERBOARD, l.GetTransactionState());
			// Moving the clock 31 s past the request turns the unanswered request into TIMEOUT,
			// and a second poll keeps it there.
			Time.time += 31;
			Assert.Equal(S.TRANSACTION_FINISHED_TIMEOUT, l.GetTransactionState());
			Assert.Equal(S.TRANSACTION_FINISHED_TIMEOUT, l.GetTransactionState());
		}
	}

	[Fact]
	public void PopulateObjectSetsKnownFieldsTheCarByNameOrIdAndPlayerOnlyForOne()
	{
		Record r = new Record();
		// LUXEMODEL resolves to car id 2; colour is set but never read back.
		foreach (string f in "position=3;name=ANA;best_lap=0:58.10;date_insert=2024-05-01;hour_insert=10:00:00;engine_id=1;chassi_id=2;tire_id=4;country=BR;colour=red;car_name=LUXEMODEL;player=1".Split(';'))
			r.PopulateObject(f.Split('=')[0], f.Split('=')[1]);
		Assert.Equal(new object[] { "3", "ANA", "0:58.10", "2024-05-01", "10:00:00", 1, 2, 4, "BR", 2, true },
			new object[] { r.GetPosition(), r.GetName(), r.GetScore(), r.GetDateInsert(), r.GetHourInsert(), r.GetEngineId(), r.GetChassiId(), r.GetTireId(), r.GetCountry(), r.GetCarId(), r.IsPlayer() });
		r.PopulateObject("car_id", "9");
		Assert.Equal(9, r.GetCarId());
		r.PopulateObject("car_name", "NO SUCH CAR");
		// A car name not found falls back to id 13, while car_id sets the id directly.
		Assert.Equal(13, r.GetCarId());
		r.PopulateObject("player", "2");
		// Only "1" marks the player; "2" clears it.
		Assert.False(r.IsPlayer());
		// An empty engine_id is parsed as a number and throws.
		Assert.Throws<FormatException>(() => r.PopulateObject("engine_id", ""));
	}

	[Fact]
	public void PlaceTakesTheLastDigitsSuffixButElevenToThirteenAndStatsMixParts()
	{
		// Slots 5 and 6 are zeroed so the expected bar values below hold.
		MainScript.Equipamentos[5] = MainScript.Equipamentos[6] = 0;
		Game.Start("Records");
		RecordViewer v = (RecordViewer)UnityEngine.Object.FindObjectOfType(typeof(RecordViewer));
		// The suffix follows the last digit except for 11 to 13, which take "th"; 111 ends in 11
		// and also takes "th".
		string[] places = { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "22nd", "111th" };
		foreach (string p in places)
		{
			Record r = new Record();
			r.SetPosition(p.Substring(0, p.Length - 2));
			r.SetCarId(7);
			r.SetChassiId(2);
			r.SetEngineId(3);
			v.UpdateRecordInfo(r);
			Assert.Equal(p + " PLACE", v.pos.Text);
		}
		Assert.Equal(0.646f, v.speed.Value, 3);
		Assert.Equal(0.602f, v.handling.Value, 3);
		Assert.Equal(0.2f, v.grip.Value, 3);
	}

	[Fact]
	public void HTRUtilsFormatsLapsHashesNamesTracksByCategoryAndEncodesReversibly()
	{
		// Seconds become m:ss.hh with hundredths cut rather than rounded: 75.456 gives 1:15.45.
		Assert.Equal(new[] { "1:15.45", "0:05.50", "2:05.25" }, Array.ConvertAll(new[] { 75.456f, 5.5f, 125.25f }, HTRUtils.FmtTime));
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HTRUtils.Md5Sum("abc"));
		string[] tracks = { "Pista00", "Pista05", "Pista06", "Pista10", "Pista11", "Pista13", "PistaPlayer", "Menu" };
		// Pista00 to 05 get HT1, 06 to 10 HT2, 11 to 13 HT3, and any other name HT0.
		Assert.Equal(new[] { "HT1Pista00", "HT1Pista05", "HT2Pista06", "HT2Pista10", "HT3Pista11", "HT3Pista13", "HT0PistaPlayer", "HT0Menu" }, Array.ConvertAll(tracks, HTRUtils.GetTrackName));
		Assert.Equal("a b", Encoding.UTF8.GetString(Convert.FromBase64String(HTRUtils.Encrypt("a b"))));
	}
}
