// Helpers the scene builders use to make objects, panels, buttons and labels, with the values a
// scene would have given them.
using System;
using UnityEngine;

public static class Build
{
	public static GameObject Obj(string name, Transform parent = null, Vector3? pos = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.SetParentLocal(parent);
		if (pos.HasValue) g.transform.localPosition = pos.Value;
		return g;
	}

	public static T Add<T>(GameObject g, Action<T> set = null) where T : Component
	{
		T c = g.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	// An object with a blank placeholder for its art.
	public static GameObject Art(string name, Transform parent = null, Vector3? pos = null)
	{
		GameObject g = Obj(name, parent, pos);
		g.AddComponent<MeshRenderer>();
		return g;
	}

	public static AudioSource Sound(GameObject g, string clip, float seconds, bool loop = false, bool playOnAwake = true)
	{
		return Add<AudioSource>(g, a => { a.clip = new AudioClip(clip, seconds); a.loop = loop; a.playOnAwake = playOnAwake; });
	}

	public static Camera Cam(string name, Vector3 pos, Transform parent = null, bool main = true)
	{
		GameObject g = Obj(name, parent, pos);
		if (main) g.tag = "MainCamera";
		return g.AddComponent<Camera>();
	}

	// A panel manager with its panels, indexed from 1 in the order given.
	public static UIPanelManager Panels(string name, Transform parent, params string[] panels)
	{
		UIPanelManager m = Obj(name, parent).AddComponent<UIPanelManager>();
		for (int i = 0; i < panels.Length; i++)
			Add<UIPanel>(Obj(panels[i], m.transform), p => p.index = i + 1);
		return m;
	}
	public static Transform Panel(UIPanelManager m, string name) { return m.transform.Find(name); }

	// A button named after the method it calls on target.
	public static UIButton Button(Transform parent, MonoBehaviour target, string method, string text = "")
	{
		return Add<UIButton>(Obj(method, parent), b => { b.scriptWithMethodToInvoke = target; b.methodToInvoke = method; b.Text = text; });
	}
	public static void Buttons(Transform parent, MonoBehaviour target, params string[] methods)
	{
		foreach (string m in methods) Button(parent, target, m);
	}

	public static SpriteText Label(Transform parent, string name, string text = "")
	{
		return Add<SpriteText>(Obj(name, parent), l => l.Text = text);
	}

	public static UITextField Field(Transform parent, string name, string text = "")
	{
		return Add<UITextField>(Obj(name, parent), f => f.Text = text);
	}

	public static UISlider Slider(Transform parent, string name, float value = 0)
	{
		return Add<UISlider>(Obj(name, parent), s => s.Value = value);
	}

	// Radio buttons of one group, under one parent, each calling method (or nothing) on target.
	public static UIRadioBtn[] Radios(Transform parent, string group, MonoBehaviour target, params string[] names)
	{
		Transform g = Obj(group, parent).transform;
		UIRadioBtn[] r = new UIRadioBtn[names.Length];
		for (int i = 0; i < names.Length; i++)
			r[i] = Add<UIRadioBtn>(Obj(names[i], g), b => { b.scriptWithMethodToInvoke = target; b.methodToInvoke = target == null ? "" : b.name; });
		return r;
	}

	public static void SetParentLocal(this Transform t, Transform parent)
	{
		Vector3 p = t.localPosition;
		t.parent = parent;
		t.localPosition = p;
		t.localRotation = Quaternion.identity;
	}
}
