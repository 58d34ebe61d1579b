// Replacement for the NGUI library, written from the game's calls: UICamera, where UI events start.
// No pointer device exists here, so an event is sent by UICamera.Notify(go, "OnClick", null) (or
// "OnPress", "OnDrag"...): go's scripts get the message (UIButton, UIToggle, UIEventListener, the
// game's own handlers), so does the game's catch-all handler object, and the static hooks the game
// listens on are called. currentTouch tells the handlers about the touch that caused it.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>The state of one touch: where it is and what it is pressing or dragging.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public bool dragStarted;
	}

	public delegate void OnScreenResize();
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public static OnScreenResize onScreenResize;
	public static VoidDelegate onClick;
	public static VoidDelegate onDoubleClick;
	public static VoidDelegate onDragStart;
	public static BoolDelegate onPress;

	/// <summary>The touch being handled (set while Notify runs).</summary>
	public static MouseOrTouch currentTouch;
	public static Camera currentCamera;
	public static Vector2 lastTouchPosition;
	public static Vector2 lastEventPosition { get { return lastTouchPosition; } set { lastTouchPosition = value; } }
	/// <summary>An object that is sent every event as well (the game's input handler).</summary>
	public static GameObject genericEventHandler;

	public bool allowMultiTouch = true;

	internal static readonly List<UICamera> cameras = new List<UICamera>();

	// the one touch this stand-in knows; Notify uses it when no touch is in progress
	static readonly MouseOrTouch s_touch = new MouseOrTouch();
	static GameObject s_hovered;
	static int s_depth;
	int m_screenW, m_screenH;
	Camera m_camera;

	public Camera cachedCamera { get { if (m_camera == null) m_camera = GetComponent<Camera>(); return m_camera; } }

	/// <summary>Whether the touch (or the hovered object) is on something under a UI root.</summary>
	public static bool isOverUI
	{
		get
		{
			GameObject go = currentTouch != null ? currentTouch.current : s_hovered;
			return go != null && NGUITools.FindInParents<UIRoot>(go) != null;
		}
	}

	/// <summary>The object under the pointer; a change sends OnHover(false) to the old, OnHover(true) to the new.</summary>
	public static GameObject hoveredObject
	{
		get { return s_hovered; }
		set
		{
			if (s_hovered == value) return;
			GameObject left = s_hovered;
			s_hovered = value;
			if (left != null) Notify(left, "OnHover", false);
			if (value != null) Notify(value, "OnHover", true);
		}
	}

	public static bool IsPressed(GameObject go)
	{
		return go != null && (s_touch.pressed == go || (currentTouch != null && currentTouch.pressed == go));
	}

	/// <summary>Sends the event funcName with argument obj to go (when it is active), as a touch would.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (!NGUITools.GetActive(go) || s_depth > 10) return;
		MouseOrTouch outer = currentTouch;
		MouseOrTouch touch = outer ?? s_touch;
		if (outer == null) touch.pos = lastTouchPosition;
		currentTouch = touch;
		touch.current = go;
		if (currentCamera == null && cameras.Count > 0) currentCamera = cameras[0].cachedCamera;
		++s_depth;
		try
		{
			Track(touch, go, funcName, obj);
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			if (genericEventHandler != null && genericEventHandler != go)
				genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			--s_depth;
			currentTouch = outer;
		}
	}

	/// <summary>Keeps the touch's state in step with the event and calls the game's static hook.</summary>
	static void Track(MouseOrTouch touch, GameObject go, string funcName, object obj)
	{
		switch (funcName)
		{
			case "OnPress":
				bool down = obj is bool && (bool)obj;
				touch.pressed = down ? go : null;
				if (down)
				{
					touch.totalDelta = Vector2.zero;
					touch.dragStarted = false;
				}
				if (onPress != null) onPress(go, down);
				break;
			case "OnClick":
				if (onClick != null) onClick(go);
				break;
			case "OnDoubleClick":
				if (onDoubleClick != null) onDoubleClick(go);
				break;
			case "OnDragStart":
				touch.dragged = go;
				touch.dragStarted = true;
				if (onDragStart != null) onDragStart(go);
				break;
			case "OnDrag":
				touch.delta = obj is Vector2 ? (Vector2)obj : Vector2.zero;
				touch.totalDelta += touch.delta;
				touch.pos += touch.delta;
				lastTouchPosition = touch.pos;
				break;
			case "OnDragEnd":
				touch.dragged = null;
				break;
		}
	}

	void OnEnable()
	{
		cameras.Add(this);
		m_screenW = Screen.width;
		m_screenH = Screen.height;
	}

	void OnDisable() { cameras.Remove(this); }

	/// <summary>The first UI camera is the current one; it tells the UI when the screen size changed.</summary>
	void Update()
	{
		if (cameras.Count == 0 || cameras[0] != this) return;
		currentCamera = cachedCamera;
		if (m_screenW == Screen.width && m_screenH == Screen.height) return;
		m_screenW = Screen.width;
		m_screenH = Screen.height;
		UIRoot.Broadcast("UpdateAnchors");
		if (onScreenResize != null) onScreenResize();
	}
}
