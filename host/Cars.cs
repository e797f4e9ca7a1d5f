// The thirteen car prefabs (in the order of MainScript.nomesCarrosBD) and the resources the cars
// load: Sombra (the shadow), roda1..roda5 (the tyres) and Music1 (the race music).
using UnityEngine;

public static class Cars
{
	public static readonly string[] Nomes = { "orient", "trotter", "luxe", "snake", "speedX", "stealth", "daytona", "champion", "formula", "cadilac", "ford", "dodge", "maranello" };
	static GameObject[] prefabs, network;

	// The race cars: body, wheel mounts, and the `train` that follows the slot.
	public static GameObject[] Prefabs() { return prefabs ?? (prefabs = Todos(false)); }

	// The same cars with a NetworkView that observes their Transform, for the multiplayer.
	public static GameObject[] NetworkPrefabs() { return network ?? (network = Todos(true)); }

	static GameObject[] Todos(bool rede)
	{
		RegisterResources();
		GameObject[] carros = new GameObject[Nomes.Length];
		for (int i = 0; i < Nomes.Length; i++) carros[i] = UnityEngine.Prefabs.Keep(Make(Nomes[i], i, rede));
		return carros;
	}

	static GameObject Make(string nome, int i, bool rede)
	{
		GameObject car = Build.Art(nome);
		car.tag = "Car";
		Build.Add<Rigidbody>(car, r => { r.mass = 300; r.useGravity = false; });
		Build.Add<BoxCollider>(car, c => c.size = new Vector3(1.2f, 0.6f, 2.4f));
		acelera acel = Build.Add<acelera>(car, a => { a.energized = true; a.velocidademax = 44 + i * 0.3f; });
		car.AddComponent<OficialTimer>();
		car.AddComponent<SpecialFX>();
		Vector3[] montes = { new Vector3(-0.6f, 0, 0.8f), new Vector3(0.6f, 0, 0.8f), new Vector3(-0.6f, 0, -0.8f), new Vector3(0.6f, 0, -0.8f) };
		acel.ColiderRodas = new WheelCollider[montes.Length];
		for (int m = 0; m < montes.Length; m++)
		{
			GameObject monte = Build.Obj("roda" + m, car.transform, montes[m]);
			Build.Add<RodaChoose>(monte, r => r.acelerae = acel);
			// The slot, not the tyres, steers a slot car: its wheels roll free.
			acel.ColiderRodas[m] = Build.Add<WheelCollider>(monte, w => { w.radius = 0.3f; w.suspensionDistance = 0.1f; w.forwardFriction.stiffness = 0; w.sidewaysFriction.stiffness = 0; });
		}
		GameObject train = Build.Obj("train", car.transform);
		Build.Add<Rigidbody>(train, r => r.useGravity = false);
		ConfigurableJoint trilho = Build.Add<ConfigurableJoint>(train, j => j.connectedBody = car.rigidbody);
		GameObject cube = Build.Art("cube", train.transform);
		acel.thiswayfolow = Build.Add<WayFolow>(train, w => { w.acel = acel; w.Chassi = car; w.cube = cube; w.trilho = trilho; w.folga = 1.2f; w.folgareslot = 2f; });
		// InstanciadorNetwork makes only this peer's car: it is driven by the HUD.
		if (rede)
		{
			acel.player = true;
			Build.Add<NetworkView>(car, v => v.observed = car.transform);
		}
		return car;
	}

	static bool registered;
	public static void RegisterResources()
	{
		if (registered) return;
		registered = true;
		GameObject sombra = Build.Art("Sombra");
		sombra.AddComponent<Sombrathinking>();
		Resources.Register("Sombra", sombra);
		for (int i = 1; i <= 5; i++) Resources.Register("roda" + i, Build.Art("roda" + i));
		GameObject music = Build.Obj("Music1");
		Build.Sound(music, "race music", 90f, true, false);
		Build.Add<MusicControl>(music, m => { m.win = new AudioClip("win", 8f); m.lose = new AudioClip("lose", 8f); });
		Resources.Register("Music1", music);
	}
}
