// Replacement for the NGUI library, written from the game's calls: UIButton, a clickable button. On the
// OnClick message (UICamera.Notify(go, "OnClick", null)) it runs its onClick list with UIButton.current
// set, unless it is disabled (isEnabled false: collider off, disabled state). Its states swap the
// sprite (normal/hover/pressed/disabled). This project's copy also tells the game of each state change
// (onChangeState with curSetState), remembers the button's normal scale (tweenScaleNormal) and can skip
// the sprite swap (isAlterSprite) or the animation (changeImmediate).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public static UIButton current;

	/// <summary>The button whose state was set last (read by onChangeState handlers).</summary>
	public static UIButton curSetState;

	public bool dragHighlight = false;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public bool pixelSnap = false;

	/// <summary>Whether a state change swaps the sprite.</summary>
	public bool isAlterSprite = true;

	/// <summary>Whether a state change's effect is to be applied at once rather than animated.</summary>
	public bool changeImmediate = false;

	/// <summary>The button's scale when at rest (taken when it starts).</summary>
	[System.NonSerialized] public Vector3 tweenScaleNormal = Vector3.one;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>Run when the button's state changes, with curSetState set to it.</summary>
	public List<EventDelegate> onChangeState = new List<EventDelegate>();

	[System.NonSerialized] UISprite mSprite;
	[System.NonSerialized] string mNormalSprite;

	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			if (col && col.enabled) return true;
			return col == null;
		}
		set
		{
			if (isEnabled != value)
			{
				Collider col = GetComponent<Collider>();
				if (col != null)
				{
					col.enabled = value;
					SetState(value ? State.Normal : State.Disabled, false);
				}
				else enabled = value;
			}
		}
	}

	public string normalSprite
	{
		get
		{
			if (!mInitDone) OnInit();
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone) OnInit();
			if (mSprite != null && !string.IsNullOrEmpty(mNormalSprite) && mNormalSprite == mSprite.spriteName)
			{
				mNormalSprite = value;
				SetSprite(value);
				NGUITools.SetDirty(mSprite);
			}
			else
			{
				mNormalSprite = value;
				if (mState == State.Normal) SetSprite(value);
			}
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		mSprite = (mWidget as UISprite);
		if (mSprite != null && mNormalSprite == null) mNormalSprite = mSprite.spriteName;
		tweenScaleNormal = transform.localScale;
	}

	protected override void OnEnable()
	{
		if (isEnabled)
		{
			if (mInitDone) OnHover(UICamera.hoveredObject == gameObject);
		}
		else SetState(State.Disabled, true);
	}

	protected override void OnDragOver()
	{
		if (isEnabled && (dragHighlight || UICamera.currentTouch == null || UICamera.currentTouch.pressed == gameObject))
			base.OnDragOver();
	}

	protected override void OnDragOut()
	{
		if (isEnabled && (dragHighlight || UICamera.currentTouch == null || UICamera.currentTouch.pressed == gameObject))
			base.OnDragOut();
	}

	/// <summary>Runs the onClick list (when enabled and no other button's click is running).</summary>
	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try { EventDelegate.Execute(onClick); }
			finally { current = null; }
		}
	}

	public override void SetState(State state, bool immediate)
	{
		bool changed = mState != state;
		base.SetState(state, immediate);
		if (isAlterSprite)
		{
			switch (state)
			{
				case State.Normal: SetSprite(mNormalSprite); break;
				case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
				case State.Pressed: SetSprite(string.IsNullOrEmpty(pressedSprite) ? mNormalSprite : pressedSprite); break;
				case State.Disabled: SetSprite(string.IsNullOrEmpty(disabledSprite) ? mNormalSprite : disabledSprite); break;
			}
		}
		if (changed && onChangeState.Count > 0)
		{
			curSetState = this;
			EventDelegate.Execute(onChangeState);
		}
	}

	protected void SetSprite(string sp)
	{
		if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp)
		{
			mSprite.spriteName = sp;
			if (pixelSnap) mSprite.MakePixelPerfect();
		}
	}
}
