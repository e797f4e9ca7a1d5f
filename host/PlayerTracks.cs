// The player's own tracks: the selection TrackselectionPlayer (PlayerTrackLoad with medals, the
// EMPTY slot and Race, Edit and Create) and the records browser TrackRecordsSelectionPlayer, the
// same without medals. The race on a player track is PistaPlayer (host/Races.cs).
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterPlayerTracks()
	{
		Add("TrackselectionPlayer", () => SelecaoPlayer(true));
		Add("TrackRecordsSelectionPlayer", () => SelecaoPlayer(false));
	}

	// The saved tracks' previews, from largadapivo, with their names; PlayerTrackLoad shows the
	// best time, hides the medals and toggles EMPTY, Race, Edit and Create only when it has medals.
	static void SelecaoPlayer(bool medalhas)
	{
		Transform ui;
		PlayerTrackLoad t = Seletor<PlayerTrackLoad>(out ui);
		t.Titulo = Build.Label(ui, "title");
		if (!medalhas) return;
		t.bestTime = Build.Label(ui, "best time");
		t.botaoEdit = Build.Button(ui, t, "Edit", "EDIT").gameObject;
		t.botaoCreate = Build.Button(ui, t, "Create", "CREATE").gameObject;
		t.emptyText = Build.Label(ui, "empty", "EMPTY").gameObject;
		t.moedas = Medalhas(ui);
	}
}
