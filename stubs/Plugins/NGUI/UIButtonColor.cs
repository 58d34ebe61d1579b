// Replacement for the NGUI library, written from the game's calls: UIButtonColor, a button's state
// (normal, hover, pressed, disabled) from the press/hover messages, shown by tinting its target
// widget's colour.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	[System.NonSerialized] protected Color mDefaultColor;
	[System.NonSerialized] protected bool mInitDone = false;
	[System.NonSerialized] protected UIWidget mWidget;
	[System.NonSerialized] protected State mState = State.Normal;

	public State state { get { return mState; } set { SetState(value, false); } }

	public Color defaultColor
	{
		get
		{
			if (!mInitDone) OnInit();
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
			State st = mState;
			mState = State.Disabled;
			SetState(st, false);
		}
	}

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void Start()
	{
		if (!mInitDone) OnInit();
		if (!isEnabled) SetState(State.Disabled, true);
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		if (tweenTarget != null) mWidget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = (mWidget != null) ? mWidget.color : Color.white;
	}

	protected virtual void OnEnable()
	{
		if (mInitDone) OnHover(UICamera.IsPressed(gameObject) ? false : UICamera.hoveredObject == gameObject);
	}

	protected virtual void OnDisable()
	{
		if (mInitDone && mState != State.Normal)
		{
			SetState(State.Normal, true);
			if (tweenTarget != null)
			{
				TweenColor tc = tweenTarget.GetComponent<TweenColor>();
				if (tc != null)
				{
					tc.value = mDefaultColor;
					tc.enabled = false;
				}
			}
		}
	}

	protected virtual void OnHover(bool isOver)
	{
		if (isEnabled)
		{
			if (!mInitDone) OnInit();
			if (tweenTarget != null) SetState(isOver ? State.Hover : State.Normal, false);
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled && UICamera.currentTouch != null)
		{
			if (!mInitDone) OnInit();
			if (tweenTarget != null)
			{
				if (isPressed) SetState(State.Pressed, false);
				else if (UICamera.currentTouch.current == gameObject && UICamera.hoveredObject == gameObject) SetState(State.Hover, false);
				else SetState(State.Normal, false);
			}
		}
	}

	protected virtual void OnDragOver()
	{
		if (isEnabled)
		{
			if (!mInitDone) OnInit();
			if (tweenTarget != null) SetState(State.Pressed, false);
		}
	}

	protected virtual void OnDragOut()
	{
		if (isEnabled)
		{
			if (!mInitDone) OnInit();
			if (tweenTarget != null) SetState(State.Normal, false);
		}
	}

	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone)
		{
			mInitDone = true;
			OnInit();
		}
		if (mState != state)
		{
			mState = state;
			UpdateColor(instant);
		}
	}

	/// <summary>Tints the target for the state (over duration, or at once).</summary>
	public void UpdateColor(bool instant)
	{
		if (tweenTarget == null || mWidget == null) return;
		Color c;
		switch (mState)
		{
			case State.Hover: c = hover; break;
			case State.Pressed: c = pressed; break;
			case State.Disabled: c = disabledColor; break;
			default: c = mDefaultColor; break;
		}
		TweenColor tc = TweenColor.Begin(tweenTarget, duration, c);
		if (instant && tc != null)
		{
			tc.value = tc.to;
			tc.enabled = false;
		}
	}
}
