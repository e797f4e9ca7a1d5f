// The scene FreeDrive, which only the host starts (`--scene FreeDrive`): the wheel-physics cars on a
// circuit of four waypoint lanes. The player's car drives to where the mouse is held on the ground,
// the AI car laps by itself and learns its line, the arrow keys push the arcade body, and the camera
// looks straight down from the fixed spot nearest the player's car.
using System.Globalization;
using UnityEngine;

public static partial class Scenes
{
	// The circuit: two straights and two half-circle bends round the centre; lane 1 is the outer one.
	public const float CurveRadius = 200, Ground = 7, RideHeight = 10;
	public static readonly float[] Lanes = { 22.5f, 7.5f, -7.5f, -22.5f };
	// The pieces after largada, each with its waypoints per lane; reta2's waypoints have Waynext.
	static readonly string[] pieces = { "reta1", "curva1", "reta2", "curva2", "reta3" };
	static readonly int[] pieceWays = { 2, 5, 5, 5, 2 };
	// Waypoints per lane in a lap, and per learned sector of the AI.
	public const int WaysPerLap = 20, SectorWays = 5;

	static partial void RegisterFreeDrive() { Add("FreeDrive", FreeDrive); }

	static void FreeDrive()
	{
		Build.Add<BoxCollider>(Build.Art("chao", null, new Vector3(0, Ground - 1, 0)), b => b.size = new Vector3(1400, 2, 1000));
		GameObject[] first = Circuit();

		Camera cam = Build.Cam("Main Camera", new Vector3(0, Ground + 140, -200));
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		GameObject alvo = Build.Art("PlayerWay");
		clickmove click = Build.Add<clickmove>(alvo, c => c.cameradeful = cam);

		Car player = WheelCar("player car", new Vector3(-230, RideHeight, -CurveRadius - Lanes[2]), 300, first, alvo);
		player.player = true;
		player.wayfolow = true;
		player.rrmotor = 60;
		Car ia = WheelCar("IA car", new Vector3(-180, RideHeight, -CurveRadius - Lanes[1]), 100, first, null);
		ia.motor = 3;
		ia.pneuF = ia.pneuR = 4;

		GameObject arcade = Build.Art("arcade car", null, new Vector3(0, RideHeight, 0));
		arcade.tag = "Car";
		Build.Add<Rigidbody>(arcade, r => { r.mass = 10; r.drag = 0.5f; r.angularDrag = 5; });
		Build.Add<BoxCollider>(arcade, b => b.size = new Vector3(8, 4, 16));
		Build.Add<ArcadeCar>(arcade, a => a.torque = 10);

		// A camera spot over the middle of the circuit at each waypoint, from largada on: each spot's
		// view reaches halfway to the next.
		GameObject[] cameras = new GameObject[WaysPerLap];
		for (int p = -1, n = 0; p < pieces.Length; p++)
			for (int m = 0; m < (p < 0 ? 1 : pieceWays[p]); m++, n++)
				cameras[n] = Build.Obj("spot" + n, null, LanePoint(p < 0 ? "largada" : pieces[p], m, CurveRadius) + Vector3.up * (Ground + 140));
		CamerasSpertas cut = Build.Add<CamerasSpertas>(cam.gameObject, c => { c.Cameras = cameras; c.CameraMain = cam.gameObject; c.Target = player.gameObject; });

		Watch(() => "camera over " + Flat(cam.transform.position) + " (spot" + cut.cameraativa + ")");
		Watch(() =>
		{
			Vector3 s = cam.WorldToScreenPoint(player.transform.position);
			return "player car on screen (" + s.x.ToString("0", CultureInfo.InvariantCulture) + ", " + s.y.ToString("0", CultureInfo.InvariantCulture)
				+ "), target " + Flat(alvo.transform.position) + (click.click ? " held" : "");
		});
		Watch(() => Drive(player));
		Watch(() => Drive(ia));
	}

	static string Flat(Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "({0:0}, {1:0})", p.x, p.z); }

	// How a wheel car goes, where its IACar is on the circuit, and its front and rear wheel meshes.
	static string Drive(Car c)
	{
		int down = 0;
		foreach (WheelCollider w in new[] { c.w1, c.w2, c.w3, c.w4 }) if (w.isGrounded) down++;
		IACar a = c.GetComponent<IACar>();
		Alinhamentoderoda[] malhas = c.GetComponentsInChildren<Alinhamentoderoda>();
		return string.Format(CultureInfo.InvariantCulture, "{0}: speed {1:0.0}, steer {2:0}, rear wheel rpm {3:0}, wheels on the ground {4}\n"
			+ "{0}: lane {5}, waypoints passed {6}, niveldaia {7}{8}{9}\n{0}: front wheel mesh {10}; rear wheel mesh {11}", c.name, c.velocity, c.w1.steerAngle, c.w3.rpm, down,
			a.CurrentIATrack, a.Wayspassed, a.niveldaia, a.recover ? ", floating back" : "", a.tolerancia > a.toleranciademanobra ? ", reversing" : "",
			Malha(malhas[0]), Malha(malhas[2]));
	}

	// A wheel mesh's steer and spin against its collider, and its height.
	static string Malha(Alinhamentoderoda a)
	{
		Quaternion q = Quaternion.Inverse(a.CorrespondingCollider.transform.rotation) * a.Malha.transform.rotation;
		Vector3 r = q * Vector3.right, f = q * Vector3.forward;
		float spin = Mathf.Atan2(-f.y, Vector3.Dot(f, Vector3.Cross(r, Vector3.up))) * Mathf.Rad2Deg;
		return string.Format(CultureInfo.InvariantCulture, "steer {0}, spin {1}, height {2:0.0}", Mathf.RoundToInt(Mathf.Atan2(-r.z, r.x) * Mathf.Rad2Deg),
			Mathf.RoundToInt(Mathf.Repeat(spin, 360)) % 360, a.Malha.transform.position.y);
	}

	// The m-th point of a piece on the lane of radius r: straights at z = -r and +r, half-circle
	// bends round x = -300 and +300.
	static Vector3 LanePoint(string piece, int m, float r)
	{
		switch (piece)
		{
			case "largada": return new Vector3(-60, 0, -r);
			case "reta1": return new Vector3(60 + 120 * m, 0, -r);
			case "reta2": return new Vector3(300 - 120 * m, 0, r);
			case "reta3": return new Vector3(-300 + 120 * m, 0, -r);
		}
		float a = (piece == "curva1" ? -90 + 36 * m : 90 + 36 * m) * Mathf.Deg2Rad;
		return new Vector3((piece == "curva1" ? 300 : -300) + r * Mathf.Cos(a), 0, r * Mathf.Sin(a));
	}

	// The four lanes: W1u..W4u under largada (the finish), then the pieces; each waypoint's Proximo
	// is the next on its lane, back to largada. Returns the lanes' first waypoints.
	static GameObject[] Circuit()
	{
		Transform largada = Build.Obj("largada").transform;
		largada.gameObject.AddComponent<IndexaWaypoint>();
		GameObject[] first = new GameObject[4];
		nextWay[][] lanes = new nextWay[4][];
		for (int l = 0; l < 4; l++)
		{
			float r = CurveRadius + Lanes[l];
			lanes[l] = new nextWay[WaysPerLap];
			first[l] = Build.Obj("W" + (l + 1) + "u", largada, LanePoint("largada", 0, r));
			lanes[l][0] = Build.Add<nextWay>(first[l], w => w.finish = true);
		}
		int n = 1, cruza = 0;
		for (int p = 0; p < pieces.Length; p++)
		{
			Transform piece = Build.Obj(pieces[p]).transform;
			if (pieces[p] == "reta2") cruza = n;
			for (int m = 0; m < pieceWays[p]; m++, n++)
				for (int l = 0; l < 4; l++)
					lanes[l][n] = Build.Obj("W" + (l + 1) + "p" + m, piece, LanePoint(pieces[p], m, CurveRadius + Lanes[l])).AddComponent<nextWay>();
		}
		for (int l = 0; l < 4; l++)
			for (int i = 0; i < WaysPerLap; i++)
				lanes[l][i].Proximo = lanes[l][(i + 1) % WaysPerLap].gameObject;
		// Waynext on the top straight: the next waypoints of the four lanes, its own lane's first.
		for (int i = cruza; i < cruza + 5; i++)
			for (int l = 0; l < 4; l++)
			{
				GameObject[] ways = new GameObject[4];
				for (int k = 0; k < 4; k++) ways[k] = lanes[(l + k) % 4][i + 1].gameObject;
				Build.Add<Waynext>(lanes[l][i].gameObject, w => w.Proximos = ways);
			}
		return first;
	}

	// A car on four WheelColliders with their wheel meshes, an IACar heading for the lanes' first
	// waypoints, its learning arrays sized for the lap, and its engine and tyre sounds.
	static Car WheelCar(string name, Vector3 pos, float mass, GameObject[] first, GameObject alvo)
	{
		GameObject g = Build.Art(name, null, pos);
		g.transform.rotation = Quaternion.Euler(0, 90, 0);
		g.tag = "Car";
		Rigidbody body = Build.Add<Rigidbody>(g, r => { r.mass = mass; r.drag = 0.3f; });
		Build.Add<BoxCollider>(g, b => b.size = new Vector3(8, 4, 16));
		Build.Sound(g, "engine", 2, true, false);
		AudioSource peel = Build.Sound(Build.Obj("peel", g.transform), "tyres", 2, true, false);
		Car car = Build.Add<Car>(g, c =>
		{
			c.Active = true;
			c.peel = peel;
			c.osr = new AnimationCurve(new Keyframe(0, 15), new Keyframe(3, 12), new Keyframe(5, 6));
		});
		WheelCollider[] rodas = new WheelCollider[4];
		string[] nomes = { "FL", "FR", "RL", "RR" };
		for (int i = 0; i < 4; i++)
		{
			Vector3 at = new Vector3(i % 2 == 0 ? -4 : 4, -1, i < 2 ? 5.5f : -5.5f);
			GameObject roda = Build.Obj("roda " + nomes[i], g.transform, at);
			rodas[i] = Build.Add<WheelCollider>(roda, w => { w.radius = 2; w.suspensionDistance = 0.5f; });
			GameObject malha = Build.Art("malha " + nomes[i], g.transform, at);
			Build.Add<Alinhamentoderoda>(roda, a => { a.CorrespondingCollider = rodas[i]; a.Malha = malha; a.car = body; a.carScript = car; a.FlipWeel = at.x < 0; });
		}
		car.w1 = rodas[0]; car.w2 = rodas[1]; car.w3 = rodas[2]; car.w4 = rodas[3];
		int sectors = WaysPerLap / SectorWays + 1;
		Build.Add<IACar>(g, a =>
		{
			a.Waypoints = (GameObject[])first.Clone();
			a.PlayerWay = alvo;
			a.CurrentIATrack = 1;
			a.IdealLap = new int[sectors * SectorWays];
			a.IdealLapAcell = new int[sectors * SectorWays];
			a.IdealSectorTimes = new float[sectors];
			a.Currentsector = new int[SectorWays];
			a.CurrentsectorAcell = new int[SectorWays];
		});
		return car;
	}
}
