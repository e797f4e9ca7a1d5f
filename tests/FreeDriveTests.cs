using System.Linq;
using UnityEngine;
using Xunit;

public class FreeDriveTests : GameTest
{
	static IACar IA(string car) { return GameObject.Find(car).GetComponent<IACar>(); }

	// How far a car is from the nearest point 10 above a waypoint.
	static float OverWaypoint(IACar c)
	{
		return Object.FindObjectsOfType(typeof(nextWay)).Min(w => Vector3.Distance(c.transform.position, ((nextWay)w).transform.position + Vector3.up * 10));
	}

	[Fact]
	public void AiCarLapsTurningAndEasingOffForBendsAndRaisesItsLevel()
	{
		Game.Start("FreeDrive");
		IACar ai = IA("IA car");
		float eased = 1, steered = 0;
		Assert.True(Game.RunUntil(() =>
		{
			eased = Mathf.Min(eased, ai.car.inputacell);
			steered = Mathf.Max(steered, Mathf.Abs(ai.car.w1.steerAngle));
			return ai.Wayspassed > 2 * Scenes.WaysPerLap;
		}, 60));
		Assert.True(eased < 0.99f && steered > 5);
		Assert.True(ai.niveldaia >= 2);
		Assert.All(ai.IdealSectorTimes.Take(Scenes.WaysPerLap / Scenes.SectorWays), t => Assert.True(t > 0));
		Assert.Contains("waypoints passed " + ai.Wayspassed + ", niveldaia " + ai.niveldaia, Shell.Show());
	}

	[Fact]
	public void HoldingTheMouseDrivesThePlayersCarThereLettingGoStopsItAndRFloatsItBack()
	{
		Game.Start("FreeDrive");
		IACar player = IA("player car");
		Game.Do("hold 640 320");
		Vector3 alvo = player.PlayerWay.transform.position;
		Assert.InRange(alvo.x, -143, -137);
		Assert.Contains("held", Shell.Show());
		Assert.True(Game.RunUntil(() => Vector3.Distance(player.transform.position, alvo) < 20 && player.car.velocity < 1, 10));

		Game.Do("hold 940 400");
		Shell.Run(0.5f);
		Game.Do("release");
		Assert.Equal(0, player.car.inputacell);
		Assert.True(Game.RunUntil(() => player.car.velocity < 0.5f, 10));

		Game.Do("key R");
		Assert.True(player.recover && player.rigidbody.isKinematic);
		Assert.True(Game.RunUntil(() => !player.recover, 20));
		Assert.False(player.rigidbody.isKinematic);
		Assert.True(OverWaypoint(player) < 10);
		Assert.Equal(player.transform.position, player.PlayerWay.transform.position);
	}

	[Fact]
	public void ArrowAxesPushAndTurnTheArcadeBody()
	{
		Game.Start("FreeDrive");
		Transform body = GameObject.Find("arcade car").transform;
		Game.Do("axis Vertical 1");
		Shell.Run(1);
		Assert.True(body.position.z > 20 && Mathf.Abs(body.position.x) < 1);
		Game.Do("axis Vertical 0", "axis Horizontal 1");
		Shell.Run(1);
		Assert.True(body.forward.x > 0.3f);
	}

	// The player's car driven by the Vertical axis, as with no wayfolow, braking with its engine at
	// the power Car has by default.
	[Fact]
	public void TheBrakeSlowsTheCarWithAbsAndHoldsItAtRestWithout()
	{
		Game.Start("FreeDrive");
		Car car = GameObject.Find("player car").GetComponent<Car>();
		car.wayfolow = false;
		Game.Do("axis Vertical 1");
		Shell.Run(1.5f);
		float v = car.velocity;
		car.rrmotor = 1;
		car.ABS = true;
		Game.Do("axis Vertical -1");
		Shell.Run(0.6f);
		Assert.True(car.velocity < v / 4);
		car.ABS = false;
		Shell.Run(2);
		Assert.True(car.velocity < 0.05f);
	}

	[Fact]
	public void WheelMeshesSitOnTheGroundUnderTheirCollidersSteeredAndSpinning()
	{
		Game.Start("FreeDrive");
		Game.Do("hold 420 600");
		Shell.Run(1);
		foreach (Alinhamentoderoda a in GameObject.Find("player car").GetComponentsInChildren<Alinhamentoderoda>())
		{
			WheelCollider w = a.CorrespondingCollider;
			Transform malha = a.Malha.transform;
			Assert.Equal(Scenes.Ground + w.radius + 0.5f, malha.position.y, 2);
			Assert.Equal(0.5f, Vector3.Distance(new Vector3(malha.position.x, 0, malha.position.z), new Vector3(w.transform.position.x, 0, w.transform.position.z)), 2);
			Assert.Equal(Mathf.Abs(w.steerAngle), Vector3.Angle(malha.right, w.transform.right), 0);
			Vector3 up = malha.up;
			Shell.Frame();
			Assert.True(w.rpm > 10 && Vector3.Angle(up, malha.up) > 1);
		}
		Assert.True(GameObject.Find("player car").GetComponent<Car>().w1.steerAngle < -5);
		Alinhamentoderoda frente = GameObject.Find("player car/roda FL").GetComponent<Alinhamentoderoda>();
		Game.Shows("player car: front wheel mesh steer -" + Mathf.RoundToInt(Vector3.Angle(frente.Malha.transform.right, frente.transform.right)) + ", spin ",
			", height 9.5; rear wheel mesh steer 0, spin ", ", height 9.5\n");
	}

	[Fact]
	public void CameraCutsToTheFixedSpotNearestThePlayersCar()
	{
		Game.Start("FreeDrive");
		CamerasSpertas cut = (CamerasSpertas)Object.FindObjectOfType(typeof(CamerasSpertas));
		Assert.Equal(cut.Cameras[19].transform.position, Camera.main.transform.position);
		cut.Target.transform.position = new Vector3(230, Scenes.RideHeight, 190);
		Shell.Frame();
		Assert.Equal(cut.Cameras[9].transform.position, Camera.main.transform.position);
		Assert.Contains("camera over (180, 200) (spot9)", Shell.Show());
		// Halfway between two spots, on the outer lane, the car is on screen.
		for (int i = 0; i < cut.Cameras.Length; i++)
		{
			Vector3 meio = (cut.Cameras[i].transform.position + cut.Cameras[(i + 1) % cut.Cameras.Length].transform.position) / 2;
			meio.y = 0;
			cut.Target.transform.position = meio * ((Scenes.CurveRadius + Scenes.Lanes[0]) / Scenes.CurveRadius) + Vector3.up * Scenes.RideHeight;
			Shell.Frame();
			Vector3 tela = Camera.main.WorldToScreenPoint(cut.Target.transform.position);
			Assert.True(tela.x > 0 && tela.x < Screen.width && tela.y > 0 && tela.y < Screen.height, i + ": " + tela);
		}
	}

	[Fact]
	public void IndexaWaypointNumbersTheFourLanesOnceAtStart()
	{
		Game.Start("FreeDrive");
		int[] expected = { 1, 100, 101, 200, 201, 202, 203, 204, 300, 301, 302, 303, 304, 400, 401, 402, 403, 404, 500, 501 };
		nextWay w = null;
		for (int l = 1; l <= 4; l++)
		{
			w = GameObject.Find("largada/W" + l + "u").GetComponent<nextWay>();
			foreach (int i in expected)
			{
				Assert.Equal(i, w.index);
				w = w.Proximo.GetComponent<nextWay>();
			}
		}
		w.index = 7;
		Shell.Run(0.5f);
		Assert.Equal(7, w.index);
	}

	[Fact]
	public void AWaynextWhoseFirstNextIsUnassignedStartsWithNoWeight()
	{
		Game.Start("FreeDrive");
		Waynext w = GameObject.Find("reta2/W1p0").GetComponent<Waynext>();
		Assert.True(w.peso > 100);
		w.Proximos[0] = null;
		w.peso = 0;
		Quaternion antes = w.transform.rotation;
		typeof(Waynext).GetMethod("Start", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(w, null);
		Assert.Equal(0, w.peso);
		Assert.Equal(antes, w.transform.rotation);
	}

	// One waypoint switch that ends a sector of the learned lap, with its ideal and its own time.
	static void EndSector(IACar ai, float ideal, float time)
	{
		ai.indexsector = 1;
		ai.acumulaway = Scenes.SectorWays - 1;
		ai.IdealSectorTimes[1] = ideal;
		ai.CurrentsectorTime = time;
		for (int j = 0; j < Scenes.SectorWays - 1; j++) ai.Currentsector[j] = 3;
		Switch(ai);
	}

	// One frame in which the AI car is near enough to its waypoint to switch to the next.
	static void Switch(IACar ai)
	{
		ai.distanciadetroca = 1e6f;
		Shell.Frame();
		ai.distanciadetroca = 90;
	}

	[Fact]
	public void AFasterSectorReplacesTheLearnedOneAndRaisesTheLevelASlowerOneDoesNot()
	{
		Game.Start("FreeDrive");
		IACar ai = IA("IA car");
		Assert.True(Game.RunUntil(() => ai.Wayspassed == 2, 10));
		int nivel = ai.niveldaia, lane = ai.CurrentIATrack;
		EndSector(ai, 5, 2);
		Assert.Equal(nivel + 1, ai.niveldaia);
		Assert.True(ai.IdealSectorTimes[1] < 2.1f);
		Assert.Equal(new[] { 3, 3, 3, 3, lane }, ai.IdealLap.Skip(Scenes.SectorWays).Take(Scenes.SectorWays));
		Assert.Equal(2, ai.indexsector);
		Assert.Equal(0, ai.acumulaway);

		int[] learned = (int[])ai.IdealLap.Clone();
		EndSector(ai, 1, 4);
		Assert.Equal(nivel + 1, ai.niveldaia);
		Assert.Equal(1, ai.IdealSectorTimes[1]);
		Assert.Equal(learned, ai.IdealLap);
	}

	// Two waypoint switches of the AI car: onto the finish waypoints, then across the finish with the
	// time given.
	static void CrossFinish(IACar ai, float time)
	{
		ai.indexsector = Scenes.WaysPerLap / Scenes.SectorWays;
		ai.WayspassedLap = 3;
		for (int l = 0; l < 4; l++) ai.Waypoints[l] = GameObject.Find("reta3/W" + (l + 1) + "p1");
		Switch(ai);
		ai.CurrentsectorTime = time;
		Switch(ai);
	}

	[Fact]
	public void TheFinishKeepsItsSectorTimeSoOnlyAFasterOneRaisesTheLevel()
	{
		Game.Start("FreeDrive");
		IACar ai = IA("IA car");
		Assert.True(Game.RunUntil(() => ai.Wayspassed == 2, 10));
		int nivel = ai.niveldaia, s = Scenes.WaysPerLap / Scenes.SectorWays;
		ai.IdealSectorTimes[s] = 0;
		CrossFinish(ai, 3);
		Assert.Equal(nivel + 1, ai.niveldaia);
		Assert.InRange(ai.IdealSectorTimes[s], 3, 3.1f);
		CrossFinish(ai, 4);
		Assert.Equal(nivel + 1, ai.niveldaia);
		CrossFinish(ai, 2);
		Assert.Equal(nivel + 2, ai.niveldaia);
	}

	[Fact]
	public void ACarStuckTooLongOrTooFarFromItsWaypointFloatsBackOverIt()
	{
		Game.Start("FreeDrive");
		IACar player = IA("player car"), ai = IA("IA car");
		player.totaltolerancia = player.Toleranciatotal;
		ai.distanciaderespaw = 1;
		Shell.Frame();
		ai.distanciaderespaw = 400;
		foreach (IACar c in new[] { player, ai })
			Assert.True(c.recover && c.rigidbody.isKinematic);
		Assert.Equal(0, player.totaltolerancia);
		foreach (IACar c in new[] { ai, player })
		{
			Assert.True(Game.RunUntil(() => !c.recover, 20));
			Assert.True(!c.rigidbody.isKinematic && OverWaypoint(c) < 10);
		}
	}

	[Fact]
	public void ACarSlowTooLongBacksOutSteeringAwayThenTriesAgainUnlessItsTargetIsAhead()
	{
		Game.Start("FreeDrive");
		IACar ai = IA("IA car");
		ai.LowSpeed = 1000;
		ai.toleranciademanobra = 0.1f;
		ai.tolerancia = 0.1f;
		ai.transform.rotation = Quaternion.identity;
		Shell.Frame();
		Assert.Equal(-1, ai.car.inputacell);
		Assert.Equal((ai.angle - 90) / 100, ai.car.inputsterring, 3);
		ai.toleranciar = ai.toleranciademanobra;
		Shell.Frame();
		Assert.True(ai.tolerancia == 0 && ai.toleranciar == 0);

		Vector3 alvo = ((GameObject)typeof(IACar).GetField("Wayatual", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ai)).transform.position;
		ai.transform.LookAt(new Vector3(alvo.x, ai.transform.position.y, alvo.z));
		ai.tolerancia = 0.2f;
		Shell.Frame();
		Assert.Equal(0, ai.tolerancia);
		Assert.True(ai.car.inputacell > 0);
	}
}
