// The scene Records: a track's online leaderboard (NetworkRecordsView) and one record's detail with
// its car turning on a stand (RecordViewer), on one object; and the car icons the rows load.
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterRecords() { Add("Records", Records); }

	// The icons in the order of the ids Record.GetCarIconeGameObject loads them by.
	static readonly string[] icones = { "orient", "trotter", "luxe", "snake", "speedX", "stealth", "daytona", "champion", "formula", "rita", "fort", "lee", "maranello" };

	static void Records()
	{
		// The thirteen icons are registered only when the first one can't yet be loaded, so a
		// second build of the scene does not register them again.
		if (Resources.Load("icones carros/icone orient") == null)
			foreach (string i in icones) Resources.Register("icones carros/icone " + i, Build.Art("icone " + i));
		Build.Cam("Main Camera", new Vector3(0, 2, -10));
		Transform obj = Build.Obj("Records").transform;
		GameObject tabela = Build.Obj("tabela", obj);
		GameObject aviso = Build.Art("AvisoPane", obj);
		NetworkRecordsView view = Build.Add<NetworkRecordsView>(obj.gameObject, v => { v.tabela = tabela; v.AvisoPane = aviso; v.AvisoMsg = Build.Label(aviso.transform, "AvisoMsg"); });
		// Eight rows are built, stepping down one unit each: row 1 sits at y 3 and row 8 at y -4.
		// Their buttons are ViewPlace01 through ViewPlace08.
		for (int i = 1; i <= 8; i++)
		{
			Transform row = Build.Obj(i.ToString(), tabela.transform, new Vector3(-4, 4 - i, 0)).transform;
			Build.Label(row, "pos.");
			SpriteText nome = Build.Label(row, "name");
			Build.Label(row, "best lap");
			Transform icone = Build.Obj("icone", row, new Vector3(3, 0, 0)).transform;
			Build.Button(row, view, "ViewPlace0" + i);
			// A per-iteration copy of i. The lambda below would otherwise see the loop's one
			// shared variable, which is 9 after the loop ends.
			int n = i;
			// No line appears until an icon has been put under the row. A yellow name is reported
			// as well.
			Watch(() => icone.childCount == 0 ? null : "row " + n + (nome.color == Color.yellow ? " in yellow" : "") + ", icon " + icone.GetChild(0).name);
		}
		Transform detalhe = Build.Obj("detail", obj).transform;
		GameObject ponto = Build.Obj("car spot", detalhe, new Vector3(4, 0, 0));
		// RecordViewer sits on the same object as NetworkRecordsView, and its labels and sliders
		// live under the detail object.
		RecordViewer viewer = Build.Add<RecordViewer>(obj.gameObject, r =>
		{
			r.name = Build.Label(detalhe, "record name");
			r.bestLap = Build.Label(detalhe, "record lap");
			r.date = Build.Label(detalhe, "date");
			r.time = Build.Label(detalhe, "time");
			r.pos = Build.Label(detalhe, "place");
			r.speed = Build.Slider(detalhe, "speed");
			r.handling = Build.Slider(detalhe, "handling");
			r.grip = Build.Slider(detalhe, "grip");
			r.listaDeCarros = Cars.Prefabs();
			r.pontoDoCarro = ponto;
		});
		Build.Buttons(detalhe, view, "BackToBoard");
		Build.Buttons(obj, view, "Back");
		Watch(() =>
		{
			GameObject c = viewer.carroMontado;
			if (!c) return null;
			RodaChoose monte = c.GetComponentInChildren<RodaChoose>();
			// The wheel name is taken from the first child of the RodaChoose object, or "no
			// wheels" when it has no child.
			return "car spot: " + c.name + " on " + (monte.transform.childCount > 0 ? monte.transform.GetChild(0).name : "no wheels") + ", facing " + c.transform.forward;
		});
	}
}
