// Stand-in for the Unity engine's built-in components: audio, animation, camera, renderer, art assets.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	// Plays until its clip's length of unscaled time has passed, unless it loops.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		float startedAt = -1;
		bool playing;

		void Awake() { if (playOnAwake && clip != null) Play(); }
		public bool isPlaying
		{
			get
			{
				if (playing && !loop && (clip == null || Time.realtimeSinceStartup - startedAt >= clip.length)) playing = false;
				return playing;
			}
		}
		public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
		public void Pause() { playing = false; }
	}

	public class AudioListener : Behaviour { }

	public class AnimationState
	{
		public float speed = 1;
		public bool enabled;
	}

	// Keeps its states; Play enables one, and no clip moves anything.
	public class Animation : Behaviour
	{
		public Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		/// <summary>
		/// An unknown name gets a new empty state here, where Unity gives null; Play always returns
		/// true, where Unity returns false when it has no clip of that name.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) { s = new AnimationState(); states[name] = s; }
				return s;
			}
		}
		public bool Play(string name) { this[name].enabled = true; return true; }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public float fieldOfView = 60;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public int cullingMask = -1;

		// A ray from the camera through a screen point, for a perspective camera.
		public Ray ScreenPointToRay(Vector3 p)
		{
			float h = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * 2;
			float w = h * Screen.width / Screen.height;
			Vector3 local = new Vector3((p.x / Screen.width - 0.5f) * w, (p.y / Screen.height - 0.5f) * h, 1);
			return new Ray(transform.position, transform.TransformDirection(local));
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float h = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * 2;
			float w = h * Screen.width / Screen.height;
			if (l.z == 0) return new Vector3(0, 0, 0);
			return new Vector3((l.x / l.z / w + 0.5f) * Screen.width, (l.y / l.z / h + 0.5f) * Screen.height, l.z);
		}
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		Material shared;
		/// <summary>
		/// Every read gives the same Material, made on the first read; Unity's material getter
		/// gives each renderer its own copy.
		/// </summary>
		public Material material
		{
			get { if (shared == null) shared = new Material(); return shared; }
			set { shared = value; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class ParticleEmitter : Component { }
}
