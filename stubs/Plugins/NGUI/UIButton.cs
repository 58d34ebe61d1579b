// Replacement for the NGUI library, written from the game's calls: UIButton. The OnClick message (sent
// by UICamera.Notify(go, "OnClick", null)) runs the onClick handlers, unless the button is disabled
// (isEnabled false: its collider or the script switched off). Each state shows its own sprite name
// on the button's sprite. The game's version of the button also reports every state change through
// onChangeState (with UIButton.curSetState naming the button), keeps the scale the button rests at
// (tweenScaleNormal), and has flags to leave the sprite alone (isAlterSprite) or to skip the
// press animation (changeImmediate, read by the game's handlers).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	/// <summary>The button whose state changed last.</summary>
	public static UIButton curSetState;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onChangeState = new List<EventDelegate>();

	public string pressedSprite;
	public string disabledSprite;
	public bool isAlterSprite = true;
	public bool changeImmediate = false;
	[System.NonSerialized] public Vector3 tweenScaleNormal = Vector3.one;

	string m_normalSprite;
	static bool s_clicking; // a click handler's own clicks on buttons are ignored

	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col == null)
			{
				enabled = value;
				return;
			}
			col.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>The sprite shown at rest; setting it shows it at once when the button is at rest.</summary>
	public string normalSprite
	{
		get { Prepare(); return m_normalSprite; }
		set
		{
			Prepare();
			m_normalSprite = value;
			if (state == State.Normal) ShowSprite(value);
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		UISprite sprite = widget as UISprite;
		if (sprite != null && m_normalSprite == null) m_normalSprite = sprite.spriteName;
		tweenScaleNormal = transform.localScale;
	}

	void OnEnable()
	{
		if (!isEnabled) SetState(State.Disabled, true);
		else if (state != State.Normal) OnHover(UICamera.hoveredObject == gameObject);
	}

	// a drag passing over the button only lights it up when that touch pressed it
	bool TouchIsMine() { return UICamera.currentTouch == null || UICamera.currentTouch.pressed == gameObject; }

	protected override void OnDragOver() { if (TouchIsMine()) base.OnDragOver(); }

	protected override void OnDragOut() { if (TouchIsMine()) base.OnDragOut(); }

	protected virtual void OnClick()
	{
		if (s_clicking || !isEnabled) return;
		s_clicking = true;
		try { EventDelegate.Execute(onClick); }
		finally { s_clicking = false; }
	}

	public override void SetState(State state, bool immediate)
	{
		State before = this.state;
		base.SetState(state, immediate);
		if (isAlterSprite)
		{
			string name = state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : null;
			ShowSprite(string.IsNullOrEmpty(name) ? m_normalSprite : name);
		}
		if (before != state && onChangeState.Count > 0)
		{
			curSetState = this;
			EventDelegate.Execute(onChangeState);
		}
	}

	void ShowSprite(string name)
	{
		UISprite sprite = widget as UISprite;
		if (sprite != null && !string.IsNullOrEmpty(name)) sprite.spriteName = name;
	}
}
