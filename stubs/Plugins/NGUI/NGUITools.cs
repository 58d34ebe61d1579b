// Replacement for the NGUI library, written from the game's calls: NGUITools, helpers on the engine's
// objects: adding children on the parent's layer, activating hierarchies, finding components above,
// widget colliders, depths, destroying, colours.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{

	public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

	public static string GetFuncName(object obj, string method)
	{
		if (obj == null) return "<null>";
		string type = obj.GetType().ToString();
		int period = type.LastIndexOf('/');
		if (period > 0) type = type.Substring(period + 1);
		return string.IsNullOrEmpty(method) ? type : type + "/" + method;
	}

	/// <summary>The camera that draws the given layer (UI cameras first).</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		for (int i = 0; i < UICamera.list.size; ++i)
		{
			Camera cam = UICamera.list.buffer[i].cachedCamera;
			if (cam && (cam.cullingMask & layerMask) != 0) return cam;
		}
		Camera main = Camera.main;
		if (main && (main.cullingMask & layerMask) != 0) return main;
		Camera[] cameras = Camera.allCameras;
		for (int i = 0; i < cameras.Length; ++i)
		{
			Camera cam = cameras[i];
			if (cam && cam.enabled && (cam.cullingMask & layerMask) != 0) return cam;
		}
		return null;
	}

	public static void AddWidgetCollider(GameObject go) { AddWidgetCollider(go, false); }

	/// <summary>Adds (or refits) a box collider covering the object's widgets.</summary>
	public static void AddWidgetCollider(GameObject go, bool considerInactive)
	{
		if (go == null) return;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null)
		{
			box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			UIWidget widget = go.GetComponent<UIWidget>();
			if (widget != null) widget.autoResizeBoxCollider = true;
		}
		UpdateWidgetCollider(box, considerInactive);
	}

	public static void UpdateWidgetCollider(GameObject go) { UpdateWidgetCollider(go, false); }

	public static void UpdateWidgetCollider(GameObject go, bool considerInactive)
	{
		if (go != null) UpdateWidgetCollider(go.GetComponent<BoxCollider>(), considerInactive);
	}

	public static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
	{
		if (box == null) return;
		GameObject go = box.gameObject;
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			Vector4 dr = w.drawingDimensions;
			box.center = new Vector3((dr.x + dr.z) * 0.5f, (dr.y + dr.w) * 0.5f);
			box.size = new Vector3(dr.z - dr.x, dr.w - dr.y);
		}
		else
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, considerInactive);
			box.center = b.center;
			box.size = new Vector3(b.size.x, b.size.y, 0f);
		}
	}

	public static string GetTypeName<T>()
	{
		string s = typeof(T).ToString();
		if (s.StartsWith("UI")) s = s.Substring(2);
		else if (s.StartsWith("UnityEngine.")) s = s.Substring(12);
		return s;
	}

	/// <summary>Marks an object as changed: a widget refills its geometry (there is no editor to save assets).</summary>
	public static void SetDirty(Object obj)
	{
		UIWidget w = obj as UIWidget;
		if (w != null) w.SetDirty();
		GameObject go = obj as GameObject;
		if (go != null)
			foreach (UIWidget cw in go.GetComponents<UIWidget>()) cw.SetDirty();
	}

	public static GameObject AddChild(GameObject parent) { return AddChild(parent, true); }

	/// <summary>A new empty child of parent, on its layer.</summary>
	public static GameObject AddChild(GameObject parent, bool undo)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>A copy of prefab placed under parent, reset to the parent's origin, on its layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = GetTypeName<T>();
		return go.AddComponent<T>();
	}

	public static T AddChild<T>(GameObject parent, bool undo) where T : Component { return AddChild<T>(parent); }

	/// <summary>One more than the highest widget depth under go.</summary>
	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; ++i) depth = Mathf.Max(depth, widgets[i].depth);
		return depth + 1;
	}

	public static int CalculateNextDepth(GameObject go, bool ignoreChildrenWithColliders)
	{
		if (!ignoreChildrenWithColliders) return CalculateNextDepth(go);
		int depth = -1;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (w.cachedGameObject != go && w.GetComponent<Collider>() != null) continue;
			depth = Mathf.Max(depth, w.depth);
		}
		return depth + 1;
	}

	/// <summary>Moves the depth of go's panel (or of its widgets) by adjustment; 1 for a panel, 2 for widgets.</summary>
	public static int AdjustDepth(GameObject go, int adjustment)
	{
		if (go == null) return 0;
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null)
		{
			UIPanel[] panels = go.GetComponentsInChildren<UIPanel>(true);
			for (int i = 0; i < panels.Length; ++i) panels[i].depth = panels[i].depth + adjustment;
			return 1;
		}
		panel = FindInParents<UIPanel>(go);
		if (panel == null) return 0;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
		for (int i = 0, imax = widgets.Length; i < imax; ++i)
		{
			UIWidget w = widgets[i];
			if (w.panel != panel) continue;
			w.depth = w.depth + adjustment;
		}
		return 2;
	}

	public static void BringForward(GameObject go)
	{
		int val = AdjustDepth(go, 1000);
		if (val == 1) NormalizePanelDepths();
		else if (val == 2) NormalizeWidgetDepths();
	}

	public static void NormalizeDepths()
	{
		NormalizeWidgetDepths();
		NormalizePanelDepths();
	}

	/// <summary>Renumbers widget depths 0, 1, 2... keeping their order.</summary>
	public static void NormalizeWidgetDepths()
	{
		UIWidget[] list = FindActive<UIWidget>();
		System.Array.Sort(list, (a, b) => a.depth.CompareTo(b.depth));
		int start = 0;
		int current = list.Length > 0 ? list[0].depth : 0;
		for (int i = 0; i < list.Length; ++i)
		{
			UIWidget w = list[i];
			if (w.depth == current) w.depth = start;
			else
			{
				current = w.depth;
				w.depth = ++start;
			}
		}
	}

	public static void NormalizePanelDepths()
	{
		UIPanel[] list = FindActive<UIPanel>();
		System.Array.Sort(list, (a, b) => a.depth.CompareTo(b.depth));
		int start = 0;
		int current = list.Length > 0 ? list[0].depth : 0;
		for (int i = 0; i < list.Length; ++i)
		{
			UIPanel p = list[i];
			if (p.depth == current) p.depth = start;
			else
			{
				current = p.depth;
				p.depth = ++start;
			}
		}
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		T widget = AddChild<T>(go);
		widget.width = 100;
		widget.height = 100;
		widget.depth = depth;
		return widget;
	}

	public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
	{
		T widget = AddChild<T>(go);
		widget.width = 100;
		widget.height = 100;
		widget.depth = depth;
		return widget;
	}

	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		for (; ; )
		{
			Transform parent = t.parent;
			if (parent == null) break;
			t = parent;
		}
		return t.gameObject;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		return FindInParents<T>(go.transform);
	}

	/// <summary>The first T on trans or above it.</summary>
	public static T FindInParents<T>(Transform trans) where T : Component
	{
		while (trans != null)
		{
			T comp = trans.GetComponent<T>();
			if (comp != null) return comp;
			trans = trans.parent;
		}
		return null;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null) Object.DestroyImmediate(obj);
	}

	/// <summary>Destroys every child of t.</summary>
	public static void DestroyChildren(this Transform t)
	{
		while (t.childCount != 0)
		{
			Transform child = t.GetChild(0);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	static void Activate(Transform t) { Activate(t, false); }

	/// <summary>Turns on the object; if it and none of its children were active, its children too.</summary>
	static void Activate(Transform t, bool compatibilityMode)
	{
		SetActiveSelf(t.gameObject, true);
		if (compatibilityMode)
		{
			for (int i = 0, imax = t.childCount; i < imax; ++i)
				if (t.GetChild(i).gameObject.activeSelf) return;
			for (int i = 0, imax = t.childCount; i < imax; ++i) Activate(t.GetChild(i), true);
		}
	}

	static void Deactivate(Transform t) { SetActiveSelf(t.gameObject, false); }

	public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }

	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go)
		{
			if (state)
			{
				Activate(go.transform, compatibilityMode);
				CallCreatePanel(go.transform);
			}
			else Deactivate(go.transform);
		}
	}

	/// <summary>Lets the widgets that just became active find their panel.</summary>
	static void CallCreatePanel(Transform t)
	{
		UIWidget w = t.GetComponent<UIWidget>();
		if (w != null) w.CreatePanel();
		for (int i = 0, imax = t.childCount; i < imax; ++i) CallCreatePanel(t.GetChild(i));
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		if (state)
		{
			for (int i = 0, imax = t.childCount; i < imax; ++i) Activate(t.GetChild(i));
		}
		else
		{
			for (int i = 0, imax = t.childCount; i < imax; ++i) Deactivate(t.GetChild(i));
		}
	}

	public static bool GetActive(Behaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }

	public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }

	public static void SetActiveSelf(GameObject go, bool state) { go.SetActive(state); }

	/// <summary>Puts go and all its children on the layer.</summary>
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}

	/// <summary>The colour with its RGB multiplied by its alpha.</summary>
	public static Color ApplyPMA(Color c)
	{
		if (c.a != 1f)
		{
			c.r = Mathf.Lerp(0f, c.r, c.a);
			c.g = Mathf.Lerp(0f, c.g, c.a);
			c.b = Mathf.Lerp(0f, c.b, c.a);
		}
		return c;
	}

	/// <summary>Tells the widgets under go that their parent changed.</summary>
	public static void MarkParentAsChanged(GameObject go)
	{
		UIRect[] rects = go.GetComponentsInChildren<UIRect>();
		for (int i = 0, imax = rects.Length; i < imax; ++i) rects[i].ParentHasChanged();
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}

	/// <summary>list.Set(callback): the list then holds only that callback.</summary>
	public static EventDelegate Set(this List<EventDelegate> list, EventDelegate.Callback callback) { return EventDelegate.Set(list, callback); }

	public static T[] FindActive<T>() where T : Component { return Object.FindObjectsOfType<T>(); }

}
