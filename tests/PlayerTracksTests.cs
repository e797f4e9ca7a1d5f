using UnityEngine;
using Xunit;

public class PlayerTracksTests : GameTest
{
	// Saves tracks as the editor does: each NAME_track, and the names in the order saved.
	static void Salva(params string[] nomesEPecas)
	{
		string[] nomes = new string[nomesEPecas.Length / 2];
		for (int i = 0; i < nomes.Length; i++)
		{
			nomes[i] = nomesEPecas[2 * i];
			if (nomesEPecas[2 * i + 1] != null) PlayerPrefs.SetString(nomes[i] + "_track", nomesEPecas[2 * i + 1]);
		}
		PlayerPrefsX.SetStringArray("pistaNomes", nomes);
	}

	static void Abre(string botao)
	{
		Game.Do(botao);
		Assert.True(Game.RunUntil(() => Application.loadedLevelName.EndsWith("Player"), 1));
		Shell.Run(0.1f);
	}

	[Fact]
	public void PlayerShowsTheTracksNewestFirstEachPreviewWithItsBestTimeThenEmptyWithCreate()
	{
		Game.Start("Menu");
		Salva("A", Tracks.Layouts[0], "C", Tracks.Layouts[2]);
		PlayerPrefs.SetFloat("C_record", 75.456f);
		Game.Do("panel RACE");
		Abre("tap Player");
		Game.Shows("label title: C", "label best time: 1:15.45", "preview of 8 pieces", "button run", "button Edit", "!button prev", "!EMPTY", "!button Create");
		Game.Do("tap next");
		Game.Shows("label title: A", "label best time: 0:00.00", "preview of 7 pieces", "button prev");
		Game.Do("tap next");
		Game.Shows("label empty: EMPTY", "button Create", "preview of 0 pieces", "!title", "!button run", "!button Edit", "!button next");
		Game.Do("tap prev");
		Game.Shows("label title: A", "preview of 7 pieces", "button next");
	}

	[Fact]
	public void TheRecordsBrowserWithNoClosedTrackShowsNoArrows()
	{
		Game.Start("TrackRecordsSelectionPlayer");
		Salva("OPEN", "1|1|0");
		Game.Start("TrackRecordsSelectionPlayer", true);
		Game.Shows("!button next", "!button prev", "preview of 0 pieces");
	}

	[Fact]
	public void TheRaceBuildsALoadedLayoutLongerThanItsPieceSlots()
	{
		PistaPlayerEd.pistaPlayerVec = PlayerPrefsX.ConvertStringtoIntArray(Tracks.Layouts[0]);
		Game.Start("PistaPlayer");
		TrackEd t = (TrackEd)Object.FindObjectOfType(typeof(TrackEd));
		PlayerPrefs.SetString(t.Pistanome, string.Join("|", System.Linq.Enumerable.Repeat("0", 100)) + "|10");
		t.CarregaPista = true;
		Shell.Frame();
		Assert.Equal(101, t.Paidetodos.transform.childCount);
	}

	[Fact]
	public void ARaceOnAPlayerTrackSavesItsRecordPaysNoCoinsAndTheListShowsIt()
	{
		Game.Start("Menu");
		Salva("A", Tracks.Layouts[0]);
		Game.Do("panel RACE");
		Abre("tap Player");
		Game.Do("tap run");
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "PistaPlayer", 1));
		Shell.Run(0.1f);
		Assert.Equal(7, GameObject.Find("Paidetodos").transform.childCount);
		Instanciador inst = (Instanciador)Object.FindObjectOfType(typeof(Instanciador));
		Game.Do("hold 400 600");
		Assert.True(Game.RunUntil(() => inst.Finished, 60));
		Shell.Run(0.5f);
		float record = PlayerPrefs.GetFloat("A_record");
		Assert.True(record > 0);
		Assert.Equal(0, MainScript.grana);
		Game.Shows("label record: NEW RECORD!", "!coins earned", "!button Next", "!button SendRecord", "!button ViewRecord");
		Game.Do("tap Quit");
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Menu", 1));
		Game.Do("panel RACE");
		Abre("tap Player");
		Game.Shows("label best time: " + HTRUtils.FmtTime(record));
	}

	[Fact]
	public void EditOpensTheTrackShownInTheEditorFromAboveAndCreateAnEmptyOne()
	{
		Game.Start("TrackselectionPlayer");
		Salva("A", Tracks.Layouts[0]);
		Game.Start("TrackselectionPlayer", true);
		Game.Do("tap Edit");
		Assert.Equal("Editor", LoadingManager.nextLevel);
		Assert.Equal("A", TrackEditor.Pistanome);
		// The editor shows it in view mode from above, and a drag orbits above the ground.
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Editor", 1));
		Shell.Run(2);
		Assert.True(Camera.main.transform.position.y > 100);
		Game.Do("hold 400 300", "hold 500 300", "release");
		Shell.Run(1);
		Assert.True(Camera.main.transform.position.y > 100);
		Game.Start("TrackselectionPlayer", true);
		Game.Do("tap next", "tap Create");
		Assert.Equal("Editor", LoadingManager.nextLevel);
		Assert.Null(TrackEditor.Pistanome);
	}

	[Fact]
	public void BackGoesToRaceAndRecordsPlayerListsTheSameTracksWithoutMedalsBackToRecords()
	{
		Game.Start("Menu");
		Salva("A", Tracks.Layouts[0], "C", Tracks.Layouts[2]);
		Game.Do("panel RACE");
		Abre("tap Player");
		Game.Do("key Escape");
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Menu", 1));
		Shell.Run(0.1f);
		Assert.Equal("RACE", Game.Panel());
		Game.Do("panel RECORDS");
		Abre("tap RecordsPlayer");
		Game.Shows("label title: C", "preview of 8 pieces", "!medal", "!best time", "!EMPTY");
		Game.Do("tap next");
		Game.Shows("label title: A", "!button next");
		Game.Do("tap back");
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Menu", 1));
		Shell.Run(0.1f);
		Assert.Equal("RECORDS", Game.Panel());
	}

	[Fact]
	public void OnlyClosedTracksAreListedNewestFirstAndOnlyTheSelectionEndsInEmpty()
	{
		Game.Start("TrackselectionPlayer");
		Salva("A", Tracks.Layouts[0], "OPEN", "1|1|0", "C", Tracks.Layouts[2], "NONE", null);
		foreach (string cena in new[] { "TrackselectionPlayer", "TrackRecordsSelectionPlayer" })
		{
			Game.Start(cena, true);
			PlayerTrackLoad t = (PlayerTrackLoad)Object.FindObjectOfType(typeof(PlayerTrackLoad));
			bool selecao = cena == "TrackselectionPlayer";
			Assert.Equal(selecao ? new[] { "C", "A", "EMPTY" } : new[] { "C", "A" }, t.Pistanomes);
			Assert.Equal(selecao ? new[] { Tracks.Layouts[2], Tracks.Layouts[0], null } : new[] { Tracks.Layouts[2], Tracks.Layouts[0] }, t.Pistas);
		}
		// With no track saved, EMPTY alone, with no arrows.
		Game.Start("TrackselectionPlayer");
		Game.Shows("label empty: EMPTY", "button Create", "!button next", "!button prev");
	}
}
