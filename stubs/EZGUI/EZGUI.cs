// Stand-in for the EZ GUI interface library: panels and their manager, buttons, radio buttons,
// sliders, text fields, labels, scroll lists and screen placement. Nothing is drawn; the host's
// `show` reads the texts and `tap` calls what a touch would.
using System.Collections.Generic;
using UnityEngine;

public class EZTransition
{
	public bool running;
	public bool IsRunning() { return running; }
}

public class EZTransitionList
{
	public EZTransition[] list = new EZTransition[0];
}

public class UIPanel : MonoBehaviour
{
	public int index;
	public EZTransitionList Transitions = new EZTransitionList();
	// Set, the panel and all under it are inactive while dismissed and active again when brought in.
	public bool deactivateAllOnDismiss;
}

// Its panels are the UIPanel children; the current one is the lowest index unless startPanel names another.
public class UIPanelManager : MonoBehaviour
{
	public UIPanel current;
	public string startPanel = "";

	public UIPanel[] Panels
	{
		get
		{
			List<UIPanel> list = new List<UIPanel>();
			foreach (Transform t in transform)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) list.Add(p);
			}
			list.Sort((a, b) => a.index.CompareTo(b.index));
			return list.ToArray();
		}
	}

	public UIPanel CurrentPanel
	{
		get
		{
			if (current == null)
			{
				UIPanel[] all = Panels;
				foreach (UIPanel p in all) if (p.name == startPanel) current = p;
				if (current == null && all.Length > 0) current = all[0];
			}
			return current;
		}
	}

	public void BringIn(string name)
	{
		foreach (UIPanel p in Panels) if (p.name == name) { BringIn(p); return; }
	}
	public void BringIn(int index)
	{
		foreach (UIPanel p in Panels) if (p.index == index) { BringIn(p); return; }
	}
	public void BringIn(UIPanel panel)
	{
		UIPanel old = CurrentPanel;
		current = panel;
		if (old != null && old != panel && old.deactivateAllOnDismiss) old.gameObject.SetActiveRecursively(false);
		if (panel.deactivateAllOnDismiss) panel.gameObject.SetActiveRecursively(true);
	}

	// Both wrap round.
	public void MoveForward() { Move(1); }
	public void MoveBack() { Move(-1); }
	void Move(int step)
	{
		UIPanel[] all = Panels;
		if (all.Length == 0) return;
		int i = System.Array.IndexOf(all, CurrentPanel);
		BringIn(all[((i + step) % all.Length + all.Length) % all.Length]);
	}
}

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public string Text { get { return text; } set { text = value; } }
	public void SetColor(Color c) { color = c; }
}

public class UIButton : MonoBehaviour
{
	public enum CONTROL_STATE { NORMAL, ACTIVE, DISABLED }
	public CONTROL_STATE controlState = CONTROL_STATE.NORMAL;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public string text = "";
	public string Text { get { return text; } set { text = value; } }
	public void SetControlState(CONTROL_STATE s) { controlState = s; }

	// What a tap does: the target's method, by name, unless the button is disabled.
	public void Tap()
	{
		if (controlState == CONTROL_STATE.DISABLED || scriptWithMethodToInvoke == null) return;
		Engine.Call(scriptWithMethodToInvoke, methodToInvoke);
	}
}

// One true among the radio buttons of one parent.
public class UIRadioBtn : MonoBehaviour
{
	public bool value;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public bool Value
	{
		get { return value; }
		set
		{
			this.value = value;
			if (!value || transform.parent == null) return;
			foreach (Transform t in transform.parent)
			{
				UIRadioBtn other = t.GetComponent<UIRadioBtn>();
				if (other != null && other != this) other.value = false;
			}
		}
	}
	public void Tap()
	{
		Value = true;
		if (scriptWithMethodToInvoke != null) Engine.Call(scriptWithMethodToInvoke, methodToInvoke);
	}
}

public class UISlider : MonoBehaviour
{
	public float value;
	public float defaultValue;
	public UIButton knob;
	public float Value { get { return value; } set { this.value = Mathf.Clamp01(value); } }
	public UIButton GetKnob()
	{
		if (knob == null) knob = gameObject.AddComponent<UIButton>();
		return knob;
	}
}

public class UITextField : MonoBehaviour
{
	public string text = "";
	public string Text { get { return text; } set { text = value; } }
}

public interface IUIListObject
{
	string Text { get; set; }
	object Data { get; set; }
	int Index { get; set; }
}

public interface IEZDragDrop
{
	object Data { get; set; }
}

public class UIListItem : UIButton, IUIListObject, IEZDragDrop
{
	public object Data { get; set; }
	public int Index { get; set; }
}

public class UIScrollList : MonoBehaviour
{
	public List<IUIListObject> items = new List<IUIListObject>();
	public IUIListObject selected;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	public IUIListObject SelectedItem { get { return selected; } }
	public int Count { get { return items.Count; } }

	public void ClearList(bool destroy)
	{
		foreach (IUIListObject i in items) if (destroy) Destroy(((Component)i).gameObject);
		items.Clear();
		selected = null;
	}
	public IUIListObject CreateItem(GameObject prefab, string text)
	{
		IUIListObject item = CreateItem(prefab, items.Count);
		item.Text = text;
		return item;
	}
	public IUIListObject CreateItem(GameObject prefab, int position)
	{
		GameObject g = (GameObject)Instantiate(prefab);
		g.transform.parent = transform;
		g.SetActiveRecursively(true);
		UIListItem item = g.GetComponent<UIListItem>() ?? g.AddComponent<UIListItem>();
		items.Insert(Mathf.Clamp(position, 0, items.Count), item);
		for (int i = 0; i < items.Count; i++) items[i].Index = i;
		return item;
	}
	public IUIListObject GetItem(int index) { return index >= 0 && index < items.Count ? items[index] : null; }

	// What a tap on a row does: selects it and calls the list's method.
	public void Select(int index)
	{
		selected = GetItem(index);
		if (selected != null && scriptWithMethodToInvoke != null) Engine.Call(scriptWithMethodToInvoke, methodToInvoke);
	}
}

public class EZScreenPlacement : MonoBehaviour
{
	public Vector3 screenPos;
	public Camera renderCamera;
	// Places the object at screenPos (pixels from the bottom left, z the distance) in front of its camera.
	public void PositionOnScreen()
	{
		Camera c = renderCamera ?? Camera.main;
		if (c == null) return;
		Vector3 p = screenPos;
		Ray r = c.ScreenPointToRay(new Vector3(p.x, p.y, 0));
		transform.position = r.GetPoint(p.z);
	}
}
