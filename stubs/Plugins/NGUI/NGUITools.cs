// Replacement for the NGUI library, written from the game's calls: NGUITools, the helpers the game
// uses on the engine's objects: making children on the parent's layer, switching objects on and off,
// looking up components above an object, fitting colliders to widgets, layers, destroying.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }

	/// <summary>Switches go on or off. Switching on with compatibilityMode also switches on the children
	/// when none of them was on.</summary>
	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go == null) return;
		go.SetActive(state);
		if (!state || !compatibilityMode) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i) SetActive(t.GetChild(i).gameObject, true, true);
	}

	/// <summary>The camera drawing the layer: a UI camera if one does, else any enabled camera.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int bit = 1 << layer;
		foreach (UICamera ui in UICamera.cameras)
		{
			Camera cam = ui.cachedCamera;
			if (cam != null && (cam.cullingMask & bit) != 0) return cam;
		}
		foreach (Camera cam in Camera.allCameras)
			if (cam != null && cam.enabled && (cam.cullingMask & bit) != 0) return cam;
		return null;
	}

	/// <summary>A copy of prefab under parent, at the parent's origin and on its layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null) Attach(go, parent);
		return go;
	}

	/// <summary>A new child of parent named after T, carrying a T.</summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		string name = typeof(T).Name;
		GameObject go = new GameObject(name.StartsWith("UI") ? name.Substring(2) : name);
		if (parent != null) Attach(go, parent);
		return go.AddComponent<T>();
	}

	static void Attach(GameObject go, GameObject parent)
	{
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}

	public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : FindInParents<T>(go.transform); }

	/// <summary>The first T on trans or on one of the objects above it.</summary>
	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (; trans != null; trans = trans.parent)
		{
			T comp = trans.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static T[] FindActive<T>() where T : Component { return Object.FindObjectsOfType<T>(); }

	/// <summary>Destroys obj; an object is first taken off its parent so that it leaves the hierarchy now.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyChildren(this Transform t)
	{
		while (t.childCount > 0) Destroy(t.GetChild(0).gameObject);
	}

	/// <summary>Puts go and everything under it on the layer.</summary>
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
	}

	/// <summary>The colour premultiplied by its alpha.</summary>
	public static Color ApplyPMA(Color c) { return new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a); }

	/// <summary>Has the widgets of obj (a widget or an object) rebuild their geometry.</summary>
	public static void SetDirty(Object obj)
	{
		GameObject go = obj as GameObject;
		if (go != null)
			foreach (UIWidget w in go.GetComponents<UIWidget>()) w.SetDirty();
		else if (obj is UIWidget) ((UIWidget)obj).SetDirty();
	}

	/// <summary>Tells the widgets under go that they were moved to another parent.</summary>
	public static void MarkParentAsChanged(GameObject go)
	{
		foreach (UIRect r in go.GetComponentsInChildren<UIRect>()) r.ParentHasChanged();
	}

	/// <summary>Gives go a trigger box collider fitted to its widgets.</summary>
	public static void AddWidgetCollider(GameObject go)
	{
		if (go == null) return;
		if (go.GetComponent<BoxCollider>() == null)
		{
			go.AddComponent<BoxCollider>().isTrigger = true;
			UIWidget w = go.GetComponent<UIWidget>();
			if (w != null) w.autoResizeBoxCollider = true;
		}
		UpdateWidgetCollider(go);
	}

	/// <summary>Fits go's box collider to its widget (or to the widgets under it).</summary>
	public static void UpdateWidgetCollider(GameObject go)
	{
		BoxCollider box = go != null ? go.GetComponent<BoxCollider>() : null;
		if (box == null) return;
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			Vector4 d = w.drawingDimensions;
			box.center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, 0f);
			box.size = new Vector3(d.z - d.x, d.w - d.y, 0f);
			return;
		}
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
	}

	/// <summary>list.Set(callback): callback becomes the list's only entry.</summary>
	public static EventDelegate Set(this List<EventDelegate> list, EventDelegate.Callback callback) { return EventDelegate.Set(list, callback); }
}
