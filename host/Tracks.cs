// The track pieces (prefabs 0 to 21), the start `largada`, and the one table of fourteen closed
// layouts that the career selection, the races, the quick race and the multiplayer share.
using System.Collections.Generic;
using UnityEngine;

public static class Tracks
{
	// Piece strings of Pista00..Pista13: Novice 0-5, Advanced 6-10, Pro 11-13. Each ends in piece 10.
	public static readonly string[] Layouts =
	{
		"1|1|0|0|1|1|10", "2|2|0|0|2|2|10", "0|1|1|0|0|1|1|10", "1|1|0|0|0|0|1|1|0|10",
		"1|0|1|4|1|0|1|10", "17|17|0|17|17|10",
		"16|16|0|0|0|16|16|10", "7|1|1|0|9|1|1|10", "1|5|5|0|0|0|0|1|1|10", "12|1|0|0|1|12|10",
		"1|1|7|0|9|1|1|10",
		"12|12|4|4|12|12|0|10", "11|1|1|4|1|1|10", "20|4|4|20|0|10"
	};
	public static readonly string[] Nomes = { "OVAL", "LEFT OVAL", "LONG OVAL", "STADIUM", "DOGLEG", "WIDE LEFT", "SPEEDWAY", "HILL", "CORNERS", "KINK", "BRIDGE", "TIGHT", "JUMP", "HAIRPINS" };
	// The four lanes, across the track.
	public static readonly float[] Faixas = { -6, -2, 2, 6 };

	// A piece: 'S' straight of length a, 'U' ramp of length a rising b, 'J' jump of length a,
	// 'B' bend of a degrees (right when positive) at radius b.
	struct Forma { public char tipo; public float a, b; public Forma(char t, float a, float b) { tipo = t; this.a = a; this.b = b; } }
	static readonly Forma[] Formas =
	{
		new Forma('S', 40, 0), new Forma('B', 90, 40), new Forma('B', -90, 40), new Forma('S', 20, 0),
		new Forma('S', 80, 0), new Forma('B', 45, 40), new Forma('B', -45, 40), new Forma('U', 40, 8),
		new Forma('S', 40, 0), new Forma('U', 40, -8), new Forma('S', 40, 0), new Forma('J', 40, 0),
		new Forma('B', 90, 20), new Forma('B', -90, 20), new Forma('S', 40, 0), new Forma('S', 40, 0),
		new Forma('B', 90, 60), new Forma('B', -90, 60), new Forma('S', 40, 0), new Forma('S', 40, 0),
		new Forma('B', 180, 20), new Forma('B', -180, 20)
	};

	// Where lane o is at fraction t of the piece, and its heading in degrees.
	static Vector3 Pose(Forma f, float t, float o, out float yaw)
	{
		yaw = 0;
		if (f.tipo != 'B') return new Vector3(o, f.tipo == 'U' ? f.b * t : 0, f.a * t);
		float s = Mathf.Sign(f.a), fi = Mathf.Abs(f.a) * t * Mathf.Deg2Rad;
		yaw = f.a * t;
		return new Vector3(s * (f.b - f.b * Mathf.Cos(fi)) + o * Mathf.Cos(fi), 0, f.b * Mathf.Sin(fi) - s * o * Mathf.Sin(fi));
	}

	static float[] Pontos(Forma f)
	{
		if (f.tipo == 'B') return Mathf.Abs(f.a) > 90 ? new[] { 1 / 12f, 3 / 12f, 5 / 12f, 7 / 12f, 9 / 12f, 11 / 12f } : Mathf.Abs(f.a) > 45 ? new[] { 1 / 6f, 0.5f, 5 / 6f } : new[] { 0.25f, 0.75f };
		if (f.tipo == 'J' || f.a > 40) return new[] { 0.125f, 0.5f, 0.875f };
		return new[] { 0.25f, 0.75f };
	}

	static GameObject[] pecas;
	public static GameObject[] Pecas()
	{
		if (pecas == null)
		{
			pecas = new GameObject[Formas.Length];
			for (int i = 0; i < Formas.Length; i++) pecas[i] = Prefabs.Keep(Peca(i));
		}
		return pecas;
	}

	static GameObject Peca(int id)
	{
		Forma f = Formas[id];
		GameObject peca = Build.Art("peca" + id);
		float yaw;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		for (float t = 0; t <= 1.001f; t += 0.05f)
			foreach (float o in new[] { -8f, 8f })
			{
				Vector3 p = Pose(f, t, o, out yaw);
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
		Build.Add<BoxCollider>(peca, c => { c.center = new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2 - 0.1f, (min.z + max.z) / 2); c.size = new Vector3(max.x - min.x, max.y - min.y + 0.2f, max.z - min.z); });
		Vector3 fim = Pose(f, 1, 0, out yaw);
		Build.Obj("locator1", peca.transform, fim).transform.localRotation = Quaternion.Euler(0, yaw, 0);
		if (id == 10) Build.Obj("joint2", peca.transform);
		float[] pontos = Pontos(f);
		for (int l = 0; l < Faixas.Length; l++)
		{
			nextWay anterior = null;
			for (int k = 0; k < pontos.Length; k++)
			{
				bool primeiro = k == 0, ultimo = k == pontos.Length - 1;
				if (primeiro && id == 10 && !ultimo) continue;
				string nome = "W" + (l + 1) + (ultimo ? "u" : primeiro ? "p" : "_" + k);
				Vector3 p = Pose(f, pontos[k], Faixas[l], out yaw);
				if (f.tipo == 'J' && k == 1) p.y = 3;
				GameObject w = Build.Obj(nome, peca.transform, p);
				w.transform.localRotation = Quaternion.Euler(0, yaw, 0);
				nextWay way = w.AddComponent<nextWay>();
				if (f.tipo == 'J' && primeiro) way.reduce = -2;
				if (anterior != null) anterior.Proximo = w;
				anterior = way;
			}
		}
		return peca;
	}

	// The start: the finish waypoints W1p..W4p, the lanes' last waypoints W1u..W4u, and locator1
	// where the first piece goes.
	public static GameObject Largada(Vector3 pos)
	{
		GameObject largada = Build.Art("largada", null, pos);
		Build.Add<BoxCollider>(largada, c => { c.center = new Vector3(0, -0.1f, 20); c.size = new Vector3(16, 0.2f, 40); });
		Build.Obj("locator1", largada.transform, new Vector3(0, 0, 40));
		for (int l = 0; l < Faixas.Length; l++)
		{
			GameObject u = Build.Obj("W" + (l + 1) + "u", largada.transform, new Vector3(Faixas[l], 0, 30));
			u.AddComponent<nextWay>();
			Build.Add<nextWay>(Build.Obj("W" + (l + 1) + "p", largada.transform, new Vector3(Faixas[l], 0, 10)), w => { w.finish = true; w.Proximo = u; });
		}
		return largada;
	}

	public static int[] Pecas(string layout) { return PlayerPrefsX.ConvertStringtoIntArray(layout); }

	// The layouts of one career category, from its first track.
	public static string[] Categoria(int primeira)
	{
		int n = primeira == 0 ? 6 : primeira == 6 ? 5 : 3;
		List<string> l = new List<string>();
		for (int i = 0; i < n; i++) l.Add(Layouts[primeira + i]);
		return l.ToArray();
	}
}
