/*
 * Drives the two track editor scenes end to end through the host's scripted commands (taps on
 * named buttons, holds, scrolls, keys, typed text and phone touches), then checks the track
 * string, the mode label and the current panel. The helpers find whichever editor object is
 * loaded, TrackEditor or TrackEditorNetwork2, and reach its slot array and private index by
 * reflection, so the last test can call the editor's methods directly. Dispose puts the platform
 * back to Linux and empties the touches, because Toque switches to Android and leaves its touch
 * array in place after the frame it sends.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest, System.IDisposable
{
	public void Dispose() { Application.platform = RuntimePlatform.LinuxPlayer; Input.touches = new Touch[0]; }
	/// <summary>
	/// TrackEditor is tried first and TrackEditorNetwork2 second, so every helper below serves both
	/// the Editor and EditorNetwork scenes.
	/// </summary>
	static MonoBehaviour Ed() { return (MonoBehaviour)Object.FindObjectOfType(typeof(TrackEditor)) ?? (MonoBehaviour)Object.FindObjectOfType(typeof(TrackEditorNetwork2)); }
	static string Panel() { return GameObject.Find("panels").GetComponent<UIPanelManager>().CurrentPanel.name; }
	static Vector3 Cam() { return GameObject.Find("Main Camera").transform.position; }
	/// <summary>
	/// The array comes back by reference, so writes into the result change the editor's own slots,
	/// as the last test relies on.
	/// </summary>
	static int[] Vec() { return (int[])Ed().GetType().GetField("pistavec").GetValue(Ed()); }
	/// <summary>
	/// index is private, so the NonPublic and Instance flags are needed for GetField to find it.
	/// </summary>
	static void Index(int i) { Ed().GetType().GetField("index", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Ed(), i); }

	// Builds 1|1|0|0|1|1 and one slot more, where the loop can close: right bends and straights.
	static void Laco(bool rede = false)
	{
		// The network editor is driven only by ProximaPeca and PecaAnterior, with no SelecionaPeca
		// taps, to reach the same pieces.
		if (rede) Game.Do("tap ProximaPeca", "tap Avancar", "tap Avancar", "tap PecaAnterior", "tap Avancar", "tap Avancar", "tap ProximaPeca");
		else Game.Do("tap SelecionaPeca_0", "tap Avancar", "tap Avancar", "tap ProximaPeca", "tap ProximaPeca", "tap SelecionaPeca_0", "tap Avancar", "tap Avancar", "tap PecaAnterior", "tap PecaAnterior", "tap SelecionaPeca_0");
		Game.Do("tap Avancar", "tap Avancar");
		// Runs the editor for a tenth of a second before callers look for the closeTrack button.
		Shell.Run(0.1f);
	}

	// One frame with these touches on a phone: finger id, phase, x (y 320), taps.
	static void Toque(int dedo, TouchPhase fase, float x, int toques = 1)
	{
		// Android makes the frame a phone frame; the touch array set next stays in Input until
		// replaced or reset by Dispose.
		Application.platform = RuntimePlatform.Android;
		Input.touches = new[] { new Touch { fingerId = dedo, phase = fase, position = new Vector2(x, 320), deltaPosition = new Vector2(5, 0), tapCount = toques } };
		Shell.Frame();
	}

	static void Salva(string nome)
	{
		// Only the plain path is followed: when the name already exists, the overwrite panel is
		// left open, as the network test checks.
		Game.Do("tap LoadSaveDialog", "tap SaveDialog", "type name " + nome, "tap SaveConfirm");
	}

	[Fact]
	public void BuildStartsWithOnePieceAndThePanelChoosesTheCurrentSlotsPiece()
	{
		Game.Start("Menu");
		Game.Do("tap Editore");
		// The editor scene must load within the limit given to RunUntil, or the test fails here.
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Editor", 1));
		Shell.Run(0.2f);
		Game.Shows("track 0, editing slot 0", "label mode: BUILD MODE", "arrows yellow");
		Game.Do("tap SelecionaPeca_2");
		Game.Shows("selector on SelecionaPeca_2");
		Game.Do("tap PecaAnterior", "tap SelecionaPeca_3");
		Game.Shows("panel pecas: PIECES 4", "track 17, editing slot 0");
	}

	[Fact]
	public void AvancarAddsASlotUnlessTheEndIsUnderTheGroundAndVoltarRemovesOne()
	{
		Game.Start("Editor");
		Game.Do("tap Avancar", "tap Avancar");
		Game.Shows("track 0|0|0, editing slot 2");
		Game.Do("tap Voltar");
		Game.Shows("track 0|0, editing slot 1");
		// After stepping back a page, the first selector puts piece 9 in slot 1, and Avancar then
		// refuses: the ERROR panel comes up and the track stays at two slots.
		Game.Do("tap PecaAnterior", "tap SelecionaPeca_0", "tap Avancar");
		Assert.Equal("ERROR", Panel());
		Game.Shows("track 0|9, editing slot 1");
	}

	[Fact]
	public void VoltarInBuildModeKeepsThePieceBeforeInBothEditors()
	{
		Game.Start("Editor");
		// Voltar takes off the second slot and leaves slot 0 holding piece 1.
		Game.Do("tap SelecionaPeca_0", "tap Avancar", "tap ProximaPeca", "tap SelecionaPeca_0", "tap Voltar");
		Game.Shows("track 1, editing slot 0");
		Game.Start("EditorNetwork");
		Game.Do("tap ProximaPeca", "tap Avancar", "tap ProximaPeca", "tap Voltar");
		Game.Shows("track 1, editing slot 0", "panel pecas: PIECE 1");
	}

	[Fact]
	public void AFullTrackLoadedReopensInBuildModeOnItsLastSlotInBothEditors()
	{
		// Ninety-nine straights and a closing 10 fill all 100 slots, so the last slot is index 99.
		string pista = string.Join("|", System.Linq.Enumerable.Repeat("0", 99)) + "|10";
		foreach (bool rede in new[] { false, true })
		{
			Game.Start(rede ? "EditorNetwork" : "Editor");
			// The network editor stores a track under its bare name and the other editor under
			// name plus _track, which is why the key differs per loop.
			PlayerPrefs.SetString(rede ? "F" : "F_track", pista);
			PlayerPrefs.SetString("pistaNomes", "F");
			Game.Do("tap LoadSaveDialog", "tap LoadDialog", "select listaDePistas 0", "tap LoadConfirmDialog", "tap LoadConfirm", "tap reopenTrack");
			Game.Shows("label mode: BUILD MODE", "editing slot 99");
		}
	}

	[Fact]
	public void CloseShowsWhenTheLoopMeetsTheStartClosesWithPieceTenAndReopens()
	{
		Game.Start("Editor");
		// Four straights in a row never meet the start, so no close button may appear; the four
		// Voltar taps then take them off again.
		Game.Do("tap SelecionaPeca_0", "tap Avancar", "tap Avancar", "tap Avancar", "tap Avancar");
		Shell.Run(0.1f);
		Game.Shows("!closeTrack");
		Game.Do("tap Voltar", "tap Voltar", "tap Voltar", "tap Voltar");
		Laco();
		Game.Shows("button closeTrack");
		Game.Do("tap closeTrack");
		Game.Shows("track 1|1|0|0|1|1|10, editing slot 6", "label mode: VIEW MODE", "button StartTest", "!ProximoModo");
		// Calling ProximoModo directly on a closed track leaves it in view mode.
		Engine.Call(Ed(), "ProximoModo");
		Game.Shows("label mode: VIEW MODE");
		Game.Do("tap reopenTrack");
		// Reopening copies piece 1 from slot 5 over the 10 in slot 6 and goes back to build mode.
		Game.Shows("track 1|1|0|0|1|1|1, editing slot 6", "label mode: BUILD MODE", "!StartTest");
	}

	[Fact]
	public void ModesCycleAndModifyWalksThePiecesWithThePage()
	{
		Game.Start("Editor");
		Game.Do("tap SelecionaPeca_0", "tap Avancar", "tap ProximaPeca", "tap ProximaPeca", "tap SelecionaPeca_0", "tap ProximoModo");
		Game.Shows("label mode: MODIFY MODE");
		// In modify mode Voltar only moves the editing slot back; the track keeps both pieces.
		Game.Do("tap Voltar");
		Game.Shows("track 1|0, editing slot 0", "panel pecas: PIECES 1", "arrows green");
		Game.Do("tap Avancar", "tap Avancar");
		Game.Shows("track 1|0, editing slot 1", "panel pecas: PIECES 3");
		Game.Do("tap ProximoModo");
		Game.Shows("label mode: VIEW MODE", "!Avancar", "!SelecionaPeca");
		Game.Do("tap ProximoModo");
		Game.Shows("label mode: BUILD MODE");
	}

	[Fact]
	public void DragPansAndTheWheelZoomsWhileEditingAndDragOrbitsInView()
	{
		Game.Start("Editor");
		Shell.Run(1.5f);
		Game.Do("scroll -1");
		Shell.Run(2);
		// A precision of 1 rounds both values to one decimal place, so the camera must settle at
		// 510 after zooming out.
		Assert.Equal(510, Cam().y, 1);
		Vector3 antes = Cam();
		// A 100 pixel drag in build mode must pan the camera more than 50 units while leaving its
		// height alone.
		Game.Do("hold 480 320", "hold 580 320", "release");
		Assert.True(Vector3.Distance(antes, Cam()) > 50);
		Assert.Equal(510, Cam().y, 1);
		// Two mode steps reach view mode, where the same kind of drag turns the camera by more
		// than a degree.
		Game.Do("tap ProximoModo", "tap ProximoModo");
		Shell.Run(0.5f);
		Quaternion vista = GameObject.Find("Main Camera").transform.rotation;
		Game.Do("hold 480 320", "hold 580 320", "hold 680 320", "release");
		Assert.True(Quaternion.Angle(vista, GameObject.Find("Main Camera").transform.rotation) > 1);
	}

	[Fact]
	public void OnAPhoneADragPansByTheFingerThatBeganInBothEditors()
	{
		foreach (string cena in new[] { "Editor", "EditorNetwork" })
		{
			Game.Start(cena);
			Shell.Run(1.5f);
			Vector3 antes = Cam();
			// The first finger lifted: the one left has id 1, at index 0.
			Toque(1, TouchPhase.Began, 480);
			Toque(1, TouchPhase.Moved, 580);
			// One Moved frame of the finger that began must pan the camera more than 20 units.
			Assert.True(Vector3.Distance(antes, Cam()) > 20);
		}
	}

	[Fact]
	public void OnAPhoneADragOrbitsByTheFingerThatBeganAndACancelledTouchEnds()
	{
		Game.Start("Editor");
		Game.Do("tap ProximoModo", "tap ProximoModo");
		Shell.Run(0.5f);
		Quaternion vista = GameObject.Find("Main Camera").transform.rotation;
		Toque(1, TouchPhase.Began, 480);
		Toque(1, TouchPhase.Moved, 485);
		Assert.True(Quaternion.Angle(vista, GameObject.Find("Main Camera").transform.rotation) > 1);
		// Cancelled, then a double tap with the same id zooms out.
		Toque(1, TouchPhase.Canceled, 485);
		Toque(1, TouchPhase.Began, 485, 2);
		Shell.Run(1);
		// One second after the double tap, the camera must be over 400 units from the orbit
		// target.
		Assert.True(Vector3.Distance(Cam(), ((OrbitCam)Object.FindObjectOfType(typeof(OrbitCam))).target) > 400);
	}

	[Fact]
	public void SaveWritesTheTrackItsNameAndAFreshRecordAndAnExistingNameAsksFirst()
	{
		Game.Start("Editor");
		Laco();
		Game.Do("tap closeTrack", "tap LoadSaveDialog", "tap SaveDialog");
		Game.Shows("field name: NewTrack1");
		Game.Do("type name MINE", "tap SaveConfirm");
		Assert.Equal("1|1|0|0|1|1|10", PlayerPrefs.GetString("MINE_track"));
		Assert.Equal("MINE", PlayerPrefs.GetString("pistaNomes"));
		// A best time is planted so that the overwrite can be seen to clear it.
		PlayerPrefs.SetFloat("MINE_record", 50);
		Game.Do("tap LoadSaveDialog", "tap SaveDialog", "tap SaveConfirm");
		Assert.Equal("SAVE OVERWRITE", Panel());
		Game.Do("tap OverwriteCancel");
		Assert.Equal("SAVE", Panel());
		Game.Do("tap SaveConfirm", "tap OverwriteConfirm");
		Assert.Equal("EDITOR", Panel());
		// The default of -1 tells a missing key from a stored 0, so this shows the record was
		// written again as 0.
		Assert.Equal(0, PlayerPrefs.GetFloat("MINE_record", -1));
		// The name is listed once, not added again by the second save.
		Assert.Equal("MINE", PlayerPrefs.GetString("pistaNomes"));
	}

	[Fact]
	public void LoadListsNewestFirstAndShowsTheChosenTrackInViewModeAsEditDoes()
	{
		Game.Start("Editor");
		PlayerPrefs.SetString("A_track", "1|1|0|0|1|1|10");
		PlayerPrefs.SetString("B_track", "2|2");
		PlayerPrefs.SetString("pistaNomes", "A|B");
		Game.Do("tap Avancar", "tap Avancar", "tap Avancar", "tap LoadSaveDialog", "tap LoadDialog");
		UIScrollList lista = GameObject.Find("listaDePistas").GetComponent<UIScrollList>();
		// The names are stored as A|B but listed newest first, so B is item 0 and A is item 1.
		Assert.Equal("B", lista.GetItem(0).Text);
		Game.Do("select listaDePistas 1", "tap LoadConfirmDialog");
		Game.Shows("LOAD TRACK A?");
		Game.Do("tap LoadConfirm");
		Game.Shows("track 1|1|0|0|1|1|10", "label mode: VIEW MODE", "button reopenTrack");
		// A shorter track, then building on: its last slot is the one checked against the ground.
		Game.Do("tap LoadSaveDialog", "tap LoadDialog", "select listaDePistas 0", "tap LoadConfirmDialog", "tap LoadConfirm", "tap ProximoModo", "tap Avancar");
		Game.Shows("track 2|2|2, editing slot 2");
		TrackEditor.Pistanome = "A";
		// With Pistanome set to A before the scene starts again, the editor must open track A in
		// view mode.
		Game.Start("Editor", true);
		Shell.Run(0.1f);
		Game.Shows("label mode: VIEW MODE", "track 1|1|0|0|1|1|10");
	}

	[Fact]
	public void TestDrivesTheEquippedCarAndEndTestRemovesItAndItsShadow()
	{
		Game.Start("Editor");
		// Equipment slot 0 set to 3 is expected to bring the snake car checked by name below.
		MainScript.Equipamentos[0] = 3;
		Laco();
		Game.Do("tap closeTrack", "tap StartTest", "hold 400 600");
		Assert.Equal("TEST", Panel());
		GameObject carro = GameObject.FindWithTag("Car");
		Assert.Equal("snake(Clone)player", carro.name);
		Vector3 inicio = carro.transform.position;
		float longe = 0;
		// Shell.Frame runs in the loop's step, so the first distance is taken before any frame;
		// over 60 frames the farthest point must pass 90 units.
		for (int i = 0; i < 60; i++, Shell.Frame()) longe = Mathf.Max(longe, Vector3.Distance(inicio, carro.transform.position));
		Assert.True(longe > 90);
		Assert.NotNull(GameObject.Find("Sombra(Clone)"));
		Game.Do("release", "tap EndTest");
		Assert.Equal("EDITOR", Panel());
		Assert.Null(GameObject.FindWithTag("Car"));
		Assert.Null(GameObject.Find("Sombra(Clone)"));
		Assert.True(Ed().enabled);
	}

	[Fact]
	public void QuitAsksAndEscapeGoesBackPanelByPanel()
	{
		Game.Start("Editor");
		// Pairs of a command and the panel expected after it, walked two at a time below.
		string[] passos = { "key Escape", "QUIT", "key Escape", "EDITOR", "tap LoadSaveDialog", "EDITOR SAVE", "key Escape", "EDITOR",
			"tap LoadSaveDialog", "EDITOR SAVE", "tap SaveDialog", "SAVE", "key Escape", "EDITOR SAVE", "tap LoadDialog", "LOAD",
			"key Escape", "EDITOR SAVE", "tap LoadSaveCancel", "EDITOR", "panel TIPS", "TIPS", "key Escape", "EDITOR", "tap QuitDialog", "QUIT", "tap CancelQuit", "EDITOR" };
		for (int i = 0; i < passos.Length; i += 2)
		{
			Game.Do(passos[i]);
			Assert.Equal(passos[i + 1], Panel());
		}
		Game.Shows("button Avancar");
		Game.Do("tap QuitDialog", "tap ConfirmQuit");
		Assert.Equal("Loading", Application.loadedLevelName);
		// Quitting goes through the Loading scene, with the menu queued as the next level.
		Assert.Equal("Menu", LoadingManager.nextLevel);
	}

	[Fact]
	public void EditorNetworkEditsAndKeepsATrackUnderItsBareName()
	{
		Game.Start("EditorNetwork");
		Laco(true);
		Game.Do("tap closeTrack");
		Game.Shows("track 1|1|0|0|1|1|10");
		Salva("NET");
		Assert.Equal("1|1|0|0|1|1|10", PlayerPrefs.GetString("NET"));
		// The network editor writes no _track key at all.
		Assert.False(PlayerPrefs.HasKey("NET_track"));
		Assert.Equal("NET", PlayerPrefs.GetString("pistaNomes"));
		Game.Do("tap reopenTrack", "tap Voltar", "tap LoadSaveDialog", "tap LoadDialog", "select listaDePistas 0", "tap LoadConfirmDialog", "tap LoadConfirm");
		Game.Shows("track 1|1|0|0|1|1|10", "button reopenTrack");
		Salva("NET");
		// Saving again under a name already listed asks before overwriting, in this editor too.
		Assert.Equal("SAVE OVERWRITE", Panel());
	}

	[Fact]
	public void SlotRulesShiftCloseReopenAndTheSavedNames()
	{
		Game.Start("Editor");
		int[] v = Vec();
		// matapeca takes the slot out and shifts the rest down.
		System.Array.Copy(new[] { 3, 5, 7, 4, -1 }, v, 5);
		Index(1);
		// With index 1 on 3,5,7,4, the 5 goes and 7 and 4 move down, leaving 3,7,4.
		Engine.Call(Ed(), "matapeca");
		Assert.Equal(new[] { 3, 7, 4, -1, -1 }, v[0..5]);
		// closeTrack puts 10 in the slot and clears the slots after it.
		Engine.Call(Ed(), "closeTrack");
		// Closing at index 1 writes 10 over the 7 and clears the 4 after it.
		Assert.Equal(new[] { 3, 10, -1, -1 }, v[0..4]);
		// reopenTrack copies the piece before, or puts 0 at the first slot.
		Engine.Call(Ed(), "reopenTrack");
		// Reopening at index 1 copies 3 from slot 0 over the 10.
		Assert.Equal(3, v[1]);
		v[1] = -1;
		Index(0);
		Engine.Call(Ed(), "reopenTrack");
		Assert.Equal(0, v[0]);
		// GravaPistaF: the slots before the first -1, the whole array when full; each name once, in the order first saved.
		TrackEditor.Pistanome = "X";
		Engine.Call(Ed(), "GravaPistaF");
		// Only slot 0 is set after the reopening at index 0, so X is saved as the single slot 0.
		Assert.Equal("0", PlayerPrefs.GetString("X_track"));
		TrackEditor.Pistanome = "Y";
		// All 100 slots are filled, with no -1 left to end the track.
		for (int i = 0; i < v.Length; i++) v[i] = 4;
		Engine.Call(Ed(), "GravaPistaF");
		Assert.Equal(100, PlayerPrefsX.GetIntArray("Y_track").Length);
		TrackEditor.Pistanome = "X";
		Engine.Call(Ed(), "GravaPistaF");
		// X was first saved before Y, and saving X again keeps that order without repeating it.
		Assert.Equal("X|Y", PlayerPrefs.GetString("pistaNomes"));
	}
}
