// Stand-in for the Unity engine's objects: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Objects, game objects and their components, kept in the engine's scene list; a destroyed
	/// object compares equal to null and tests false, as Unity's objects do.
	/// </summary>
	public class Object
	{
		static int nextId = 1;
		readonly int id = nextId++;
		internal bool destroyed;
		public virtual string name { get; set; }

		public int GetInstanceID() { return id; }
		/// <summary>
		/// Unity adds the type in brackets, as "Car (UnityEngine.GameObject)"; this stub gives the
		/// name alone.
		/// </summary>
		public override string ToString() { return name; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return id; }

		public static void Destroy(Object o) { Engine.DestroyLater(o); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			if (g != null) g.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) { return Instantiator.Copy(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiator.Copy(original, position, rotation);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in Engine.Objects)
			{
				if (!g.active) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(g);
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
			return (Object[])typed;
		}
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep, prefab;
		bool activeSelf = true;
		string tagName = "Untagged";
		/// <summary>
		/// Any number is kept here, whereas Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			AddComponentInternal(new Transform());
			Engine.Register(this);
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any tag is accepted in this stub, unlike Unity, which throws when the tag is not defined
		/// in the project.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }
		public bool active
		{
			get { return activeSelf; }
			// Deactivating calls no OnDisable here, unlike Unity; only activation calls OnEnable
			// on the enabled behaviours.
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				if (value)
					foreach (Component c in components.ToArray())
						if (c is Behaviour && ((Behaviour)c).enabled) Engine.Call(c, "OnEnable");
			}
		}
		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
		}

		internal Component AddComponentInternal(Component c)
		{
			c.owner = this;
			components.Add(c);
			return c;
		}
		public Component AddComponent(Type t)
		{
			Component c = AddComponentInternal(Instantiator.NewComponent(t));
			if (!prefab) Engine.Awaken(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}
		public Component GetComponentInChildren(Type t)
		{
			if (!active) return null;
			Component c = GetComponent(t);
			if (c != null) return c;
			foreach (Transform child in transform)
			{
				c = child.gameObject.GetComponentInChildren(t);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!active && !includeInactive) return;
			foreach (Component c in components) if (c is T && !c.destroyed) list.Add((T)c);
			foreach (Transform child in transform) child.gameObject.Collect(list, includeInactive);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

		public void SendMessage(string method)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) Engine.Call(c, method);
		}

		// Active objects only; a path "/root/child" or "parent/child" walks down from a root object.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in Engine.Objects)
			{
				if (!g.active || g.name != parts[0]) continue;
				if (parts.Length == 1) return g;
				if (g.transform.parent != null) continue;
				Transform t = g.transform.Find(name.TrimStart('/').Substring(parts[0].Length + 1));
				if (t != null && t.gameObject.active) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Objects.FindAll(g => g.active && g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public Component GetComponentInChildren(Type t) { return owner.GetComponentInChildren(t); }
		public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }

		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public AudioSource audio { get { return owner.audio; } }
		public Camera camera { get { return owner.camera; } }
		public Animation animation { get { return owner.animation; } }
		public NetworkView networkView { get { return owner.networkView; } }

		public void SendMessage(string method) { owner.SendMessage(method); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool started;
		public bool enabled
		{
			get { return isEnabled; }
			// Disabling calls no OnDisable in this stub, unlike Unity.
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (value && gameObject != null && gameObject.active) Engine.Call(this, "OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }
	}

	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public class RPC : Attribute { }
}
