// The start sequence's scenes: Splash, Loading and Intro.
using UnityEngine;

public static partial class Scenes
{
	static void Splash()
	{
		Camera cam = Build.Cam("Main Camera", new Vector3(0, 0, -10));
		CameraFade fade = cam.gameObject.AddComponent<CameraFade>();
		GameObject first = Build.Art("tapjoy splash");
		GameObject second = Build.Art("galbelor splash");
		// The second splash starts hidden, and AlternaSplash gets both images together with the
		// fade.
		second.active = false;
		GameObject splash = Build.Obj("Splash");
		Build.Sound(splash, "splash sound", 3f, false, false);
		Build.Add<AlternaSplash>(splash, s => { s.tapjoySplash = first; s.galbelorSplash = second; s.fadeScript = fade; });
		WatchImages(first, second);
		// The line appears only when the fade colour is something other than fully transparent
		// black.
		Watch(() => fade.currentColor != new Color(0, 0, 0, 0) ? "fade " + fade.currentColor : null);
		WatchSounds();
	}

	static void Loading()
	{
		Build.Cam("Main Camera", new Vector3(0, 0, -10));
		GameObject tela1 = Build.Art("loading screen 1");
		GameObject tela2 = Build.Art("loading screen 2");
		// Each loading screen has its own wheel, and both turn at the same rate of 5 about the z
		// axis.
		Build.Add<Rotaciona>(Build.Art("wheel", tela1.transform), r => r.velocidade = new Vector3(0, 0, 5));
		Build.Add<Rotaciona>(Build.Art("wheel", tela2.transform), r => r.velocidade = new Vector3(0, 0, 5));
		GameObject music = Build.Obj("Music");
		// The music source starts disabled.
		Build.Sound(music, "loading music", 60f, true).enabled = false;
		music.AddComponent<musicavolume>();
		Build.Add<LoadingManager>(Build.Obj("Loading"), l => { l.tela1 = tela1; l.tela2 = tela2; });
		WatchImages(tela1, tela2);
		Watch(() => "next level " + LoadingManager.nextLevel);
		WatchSounds();
	}

	static void Intro()
	{
		Transform voo = Build.Obj("Flythrough").transform;
		Camera cam = Build.Cam("Main Camera", new Vector3(0, 20, -60), voo);
		// The first waypoint is the same point as the camera's starting position.
		Vector3[] pontos = { new Vector3(0, 20, -60), new Vector3(40, 10, -20), new Vector3(40, 5, 30), new Vector3(-20, 8, 40) };
		for (int i = 0; i < pontos.Length; i++)
			Build.Obj("Waypoint" + i, voo, pontos[i]).AddComponent<FlythoughWaypoint>();
		Transform pista = Build.Art("track").transform;
		// The flythrough and the look-at both start disabled; the Intro script receives both of
		// them, along with its 30 and the next level "Menu".
		FlythoughController fly = Build.Add<FlythoughController>(cam.gameObject, f => f.enabled = false);
		SmoothLookAt look = Build.Add<SmoothLookAt>(cam.gameObject, s => { s.target = pista; s.enabled = false; });
		GameObject intro = Build.Obj("Intro");
		Build.Sound(intro, "intro music", 40f);
		Build.Add<Intro>(intro, s => { s.timetogo = 30; s.fly = fly; s.cam = look; s.levelname = "Menu"; });
		Watch(() => "camera at " + cam.transform.position + " facing " + cam.transform.forward
			+ (fly.enabled ? ", flying through" : "") + (look.enabled ? ", looking at the track" : ""));
		WatchSounds();
	}

	// An "image" line for each of these while it is active.
	static void WatchImages(params GameObject[] images)
	{
		// The foreach loop gives each lambda its own g. Without that, every image line would watch
		// only the last image.
		foreach (GameObject g in images)
		{
			// A null or destroyed image yields no line, just like an inactive one.
			Watch(() => g && g.active ? "image " + g.name : null);
		}
	}
}
