// Replacement for the NGUI library, written from the game's calls: UICamera, the UI's event system.
// There is no pointer here: a tap reaches the game as UICamera.Notify(go, "OnClick", null) (and
// "OnPress", "OnDrag"... likewise), which sends the message to go's scripts (UIButton, UIEventListener,
// UIToggle, the game's own OnClick methods), to the generic event handler, and to the matching static
// hook (onClick, onPress, onDoubleClick, onDragStart...), with currentTouch describing the touch.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	/// <summary>What is known about a touch (or the mouse).</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject last;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public float pressTime = 0f;
		public float clickTime = 0f;
		public bool dragStarted = false;

		public bool isOverUI { get { return current != null && current != fallThrough && NGUITools.FindInParents<UIRoot>(current) != null; } }
	}

	public delegate void OnScreenResize();
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void FloatDelegate(GameObject go, float delta);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);
	public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

	public static BetterList<UICamera> list = new BetterList<UICamera>();

	public static OnScreenResize onScreenResize;
	public static VoidDelegate onClick;
	public static VoidDelegate onDoubleClick;
	public static BoolDelegate onHover;
	public static BoolDelegate onPress;
	public static BoolDelegate onSelect;
	public static FloatDelegate onScroll;
	public static VectorDelegate onDrag;
	public static VoidDelegate onDragStart;
	public static ObjectDelegate onDragOver;
	public static ObjectDelegate onDragOut;
	public static VoidDelegate onDragEnd;
	public static ObjectDelegate onDrop;
	public static KeyCodeDelegate onKey;
	public static BoolDelegate onTooltip;

	public static Vector2 lastTouchPosition = Vector2.zero;
	public static Vector2 lastEventPosition { get { return lastTouchPosition; } set { lastTouchPosition = value; } }
	public static Vector3 lastWorldPosition = Vector3.zero;
	public static UICamera current = null;
	public static Camera currentCamera = null;
	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static int currentTouchID = -100;
	public static MouseOrTouch currentTouch = null;
	public static GameObject genericEventHandler;
	public static GameObject fallThrough;
	public static GameObject controller;
	public static MouseOrTouch[] mouse = new MouseOrTouch[] { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
	public static Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();

	static GameObject mHover;
	static GameObject mSelected;
	static int mNotifying = 0;
	static int mWidth = 0;
	static int mHeight = 0;

	/// <summary>Whether more than one touch is handled at a time.</summary>
	public bool allowMultiTouch = true;

	Camera mCam;

	public static bool isDragging = false;

	/// <summary>Whether the current touch is over a UI object.</summary>
	public static bool isOverUI
	{
		get
		{
			if (currentTouch != null) return currentTouch.isOverUI;
			return mHover != null && mHover != fallThrough && NGUITools.FindInParents<UIRoot>(mHover) != null;
		}
	}

	public static GameObject hoveredObject
	{
		get { return mHover; }
		set
		{
			if (mHover == value) return;
			if (mHover != null) Notify(mHover, "OnHover", false);
			mHover = value;
			if (mHover != null) Notify(mHover, "OnHover", true);
		}
	}

	/// <summary>The object with the focus (a selected input field); changing it sends OnSelect.</summary>
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) Notify(old, "OnSelect", false);
			if (mSelected != null) Notify(mSelected, "OnSelect", true);
		}
	}

	public static bool IsPressed(GameObject go)
	{
		for (int i = 0; i < 3; ++i) if (mouse[i].pressed == go) return true;
		foreach (KeyValuePair<int, MouseOrTouch> touch in touches) if (touch.Value.pressed == go) return true;
		return false;
	}

	public static Camera mainCamera
	{
		get
		{
			UICamera mouseCam = eventHandler;
			return (mouseCam != null) ? mouseCam.cachedCamera : null;
		}
	}

	public static UICamera eventHandler
	{
		get
		{
			for (int i = 0; i < list.size; ++i)
			{
				UICamera cam = list.buffer[i];
				if (cam == null || !cam.enabled || !NGUITools.GetActive(cam.gameObject)) continue;
				return cam;
			}
			return null;
		}
	}

	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	public static UICamera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		for (int i = 0; i < list.size; ++i)
		{
			UICamera cam = list.buffer[i];
			Camera uc = cam.cachedCamera;
			if ((uc != null) && (uc.cullingMask & layerMask) != 0) return cam;
		}
		return null;
	}

	/// <summary>Sends an event the way a touch does: the message funcName to go's scripts (and to the
	/// generic event handler), and the matching static hook. Inside, currentTouch describes the touch
	/// on go (a fresh one when no touch is in progress).</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (mNotifying > 10) return;
		if (!NGUITools.GetActive(go)) return;
		++mNotifying;
		MouseOrTouch saved = currentTouch;
		if (currentTouch == null)
		{
			currentTouch = mouse[0];
			currentTouch.pos = lastTouchPosition;
		}
		currentTouch.current = go;
		if (currentCamera == null && list.size > 0) currentCamera = list.buffer[0].cachedCamera;
		if (current == null && list.size > 0) current = list.buffer[0];
		try
		{
			switch (funcName)
			{
				case "OnPress":
					{
						bool pressed = obj is bool && (bool)obj;
						if (pressed)
						{
							currentTouch.pressed = go;
							currentTouch.pressTime = RealTime.time;
							currentTouch.totalDelta = Vector2.zero;
							currentTouch.dragStarted = false;
						}
						else currentTouch.pressed = null;
						if (onPress != null) onPress(go, pressed);
						break;
					}
				case "OnClick":
					currentTouch.clickTime = RealTime.time;
					if (onClick != null) onClick(go);
					break;
				case "OnDoubleClick": if (onDoubleClick != null) onDoubleClick(go); break;
				case "OnHover": if (onHover != null) onHover(go, obj is bool && (bool)obj); break;
				case "OnSelect": if (onSelect != null) onSelect(go, obj is bool && (bool)obj); break;
				case "OnScroll": if (onScroll != null) onScroll(go, obj is float ? (float)obj : 0f); break;
				case "OnDragStart":
					currentTouch.dragged = go;
					currentTouch.dragStarted = true;
					isDragging = true;
					if (onDragStart != null) onDragStart(go);
					break;
				case "OnDrag":
					{
						Vector2 delta = obj is Vector2 ? (Vector2)obj : Vector2.zero;
						currentTouch.delta = delta;
						currentTouch.totalDelta += delta;
						currentTouch.pos += delta;
						lastTouchPosition = currentTouch.pos;
						if (onDrag != null) onDrag(go, delta);
						break;
					}
				case "OnDragOver": if (onDragOver != null) onDragOver(go, obj as GameObject); break;
				case "OnDragOut": if (onDragOut != null) onDragOut(go, obj as GameObject); break;
				case "OnDragEnd":
					currentTouch.dragged = null;
					isDragging = false;
					if (onDragEnd != null) onDragEnd(go);
					break;
				case "OnDrop": if (onDrop != null) onDrop(go, obj as GameObject); break;
				case "OnKey": if (onKey != null) onKey(go, obj is KeyCode ? (KeyCode)obj : KeyCode.None); break;
				case "OnTooltip": if (onTooltip != null) onTooltip(go, obj is bool && (bool)obj); break;
			}
			if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			if (genericEventHandler != null && genericEventHandler != go)
				genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			currentTouch = saved;
			--mNotifying;
		}
	}

	void Awake()
	{
		mWidth = Screen.width;
		mHeight = Screen.height;
	}

	void OnEnable()
	{
		list.Add(this);
		list.Sort((a, b) =>
		{
			Camera ca = a.cachedCamera, cb = b.cachedCamera;
			float da = ca != null ? ca.depth : 0f, db = cb != null ? cb.depth : 0f;
			return db.CompareTo(da);
		});
	}

	void OnDisable() { list.Remove(this); }

	/// <summary>Tells the game when the screen size changed.</summary>
	void Update()
	{
		if (list.size == 0 || list.buffer[0] != this) return;
		current = this;
		currentCamera = cachedCamera;
		if (mWidth != Screen.width || mHeight != Screen.height)
		{
			mWidth = Screen.width;
			mHeight = Screen.height;
			UIRoot.Broadcast("UpdateAnchors");
			if (onScreenResize != null) onScreenResize();
		}
	}
}
