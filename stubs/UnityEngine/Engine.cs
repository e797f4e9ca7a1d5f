// Stand-in for the Unity engine's player loop: the scene objects, scene loading, the frame with its
// callbacks, Destroy, Instantiate. The host (host/) registers the scenes and drives Frame().
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingLevel;
		internal static bool inFixedUpdate;
		internal static float fixedAccumulator;
		public static bool QuitRequested;
		// Called at the top of each frame: the network stand-in handles its messages here.
		public static event Action FrameStart;
		// What the host reports for a scene it does not have.
		static readonly HashSet<string> missing = new HashSet<string>();
		public static Action<string> MissingScene = n => { if (missing.Add(n)) Debug.Log("The host has no scene " + n); };

		public static void RegisterScene(string name, Action builder)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = builder;
		}
		public static bool HasScene(string name) { return scenes.ContainsKey(name); }
		internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }
		internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }

		internal static void Register(GameObject g) { Objects.Add(g); }

		// While a scene is built, Awake waits until the builder has set every field, as a scene load does.
		static List<Component> toAwaken;
		internal static void Awaken(Component c)
		{
			if (toAwaken != null) toAwaken.Add(c);
			else if (c.gameObject.active) Call(c, "Awake");
		}
		internal static void RequestLoad(string name) { pendingLevel = name; }

		// Loads a scene now: every object but the kept ones goes, then the scene's builder runs.
		public static void LoadScene(string name)
		{
			pendingLevel = null;
			if (!scenes.ContainsKey(name)) { MissingScene(name); return; }
			foreach (GameObject g in Objects.ToArray())
				if (!g.transform.root.gameObject.keep && !g.prefab) Remove(g);
			Application.loadedLevelName = name;
			Application.loadedLevel = SceneIndex(name);
			Time.levelLoadTime = Time.time;
			toAwaken = new List<Component>();
			try { scenes[name](); }
			finally
			{
				List<Component> built = toAwaken;
				toAwaken = null;
				foreach (Component c in built) if (c && c.gameObject.active && !c.gameObject.prefab) Call(c, "Awake");
			}
		}

		// One frame: Start for the new behaviours, the fixed steps, Update, LateUpdate, OnGUI,
		// then the destroys and the scene load that were asked for.
		public static void Frame(float unscaledDelta)
		{
			Input.BeginFrame();
			if (FrameStart != null) FrameStart();
			Time.deltaTime = unscaledDelta * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += unscaledDelta;
			RunStarts();
			if (Time.timeScale > 0)
			{
				fixedAccumulator += Time.deltaTime;
				// Every fixed step owed is run, however many there are; Unity caps the time one
				// frame may add to the fixed steps with its maximum allowed timestep.
				while (fixedAccumulator >= Time.fixedDeltaTime)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					inFixedUpdate = true;
					Broadcast("FixedUpdate");
					Physics.Step();
					inFixedUpdate = false;
				}
			}
			Broadcast("Update");
			Broadcast("LateUpdate");
			GUI.BeginFrame();
			Broadcast("OnGUI");
			GUI.EndFrame();
			EndFrame();
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (GameObject g in Objects.ToArray())
				{
					if (!g.active || g.destroyed || g.prefab) continue;
					foreach (Component c in g.components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if (b == null || b.started || !b.enabled || b.destroyed) continue;
						b.started = true;
						any = true;
						Call(b, "Start");
					}
				}
			}
		}

		static void Broadcast(string method)
		{
			foreach (GameObject g in Objects.ToArray())
			{
				if (!g.active || g.destroyed || g.prefab) continue;
				foreach (Component c in g.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.started && b.enabled && !b.destroyed && g.active) Call(b, method);
				}
			}
		}

		static void EndFrame()
		{
			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
			if (pendingLevel != null) LoadScene(pendingLevel);
		}

		internal static void DestroyLater(Object o) { if (!ReferenceEquals(o, null)) toDestroy.Add(o); }
		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			// Destroying a Transform removes its whole object here, while Unity refuses to destroy
			// a Transform and logs an error.
			if (o is GameObject) Remove((GameObject)o);
			else if (o is Transform) Remove(((Transform)o).gameObject);
			else if (o is Component)
			{
				Component c = (Component)o;
				c.destroyed = true;
				c.owner.components.Remove(c);
				Call(c, "OnDestroy");
			}
			else o.destroyed = true;
		}
		static void Remove(GameObject g)
		{
			foreach (Transform child in g.transform) Remove(child.gameObject);
			g.destroyed = true;
			foreach (Component c in g.components.ToArray()) { Call(c, "OnDestroy"); c.destroyed = true; }
			g.transform.SetParentRaw(null);
			Objects.Remove(g);
		}

		public static MethodInfo FindMethod(Type t, string name)
		{
			string key = t.FullName + ":" + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type k = t; k != null && m == null; k = k.BaseType)
					foreach (MethodInfo mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
				methods[key] = m;
			}
			return m;
		}

		// Calls a script's method by name, as Unity's messages do; an exception is printed and the frame goes on.
		public static bool Call(Component c, string method, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), method);
			if (m == null) return false;
			try
			{
				if (m.GetParameters().Length == 0) m.Invoke(c, null);
				else m.Invoke(c, new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException ?? e;
				Console.WriteLine(inner.GetType().Name + ": " + inner.Message + " (" + c.GetType().Name + "." + method + ")");
				Console.WriteLine(inner.StackTrace);
			}
			return true;
		}

		// Everything back to a new start, for a fresh run in one process.
		public static void Reset()
		{
			foreach (GameObject g in Objects.ToArray()) g.destroyed = true;
			Objects.Clear();
			toDestroy.Clear();
			pendingLevel = null;
			QuitRequested = false;
			fixedAccumulator = 0;
			Time.Reset();
			Input.Reset();
		}
	}

	// Copies objects the way Instantiate does: the whole hierarchy, each component's public and
	// serialized fields, and references into the original pointed at the copy.
	static class Instantiator
	{
		internal static Component NewComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			// Unity's serialization leaves a script's public arrays empty and its strings "".
			if (c is MonoBehaviour && t.Namespace != "UnityEngine")
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (f.IsInitOnly || f.GetValue(c) != null) continue;
					if (f.FieldType == typeof(string)) f.SetValue(c, "");
					else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
			return c;
		}

		internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Value is Component && ((GameObject)map[((Component)pair.Key).gameObject]).active)
					Engine.Call((Component)pair.Value, "Awake");
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name);
			map[src] = g;
			map[src.transform] = g.transform;
			g.tag = src.tag;
			g.layer = src.layer;
			g.active = src.active;
			Transform t = g.transform;
			t.SetParentRaw(parent);
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = g.AddComponentInternal(NewComponent(c.GetType()));
				map[c] = n;
			}
			foreach (Transform child in src.transform) CopyTree(child.gameObject, t, map);
			return g;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type k = from.GetType(); k != null && k != typeof(Component) && k != typeof(Object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && k.Namespace != "UnityEngine") continue;
					if (f.Name == "started") continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
		}

		/// <summary>
		/// Only Objects, which are looked up in the map, and arrays are rebuilt here. Any other
		/// reference, such as a List or a Dictionary, stays the same instance in the original and
		/// the copy. Unity's serialization gives the copy its own list and does not copy a
		/// Dictionary.
		/// </summary>
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = v as Array;
			if (a != null)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			return v;
		}

		class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
