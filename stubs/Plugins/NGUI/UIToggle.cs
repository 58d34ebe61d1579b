// Replacement for the NGUI library, written from the game's calls: UIToggle, a check box / radio
// button. Clicking flips it; toggles of the same group keep one on (turning one on turns the others
// off); a validator may refuse a change; onChange runs with UIToggle.current set. chooseIndex is this
// project's own: the index of the list row the toggle stands for.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	public delegate bool Validate(bool choice);

	public static BetterList<UIToggle> list = new BetterList<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public Animation activeAnimation;
	public bool startsActive = false;
	public bool instantTween = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public Validate validator;

	/// <summary>The index (in the game's list) of the row this toggle is on.</summary>
	public int chooseIndex;

	[System.NonSerialized] bool mIsActive = true;
	[System.NonSerialized] bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone || !mStarted) Set(value);
		}
	}

	/// <summary>Old name of value.</summary>
	public bool isChecked { get { return value; } set { this.value = value; } }

	public bool isColliderEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			if (c != null) return c.enabled;
			return true;
		}
	}

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		bool instant = instantTween;
		instantTween = true;
		Set(startsActive);
		instantTween = instant;
	}

	void OnClick()
	{
		if (enabled && isColliderEnabled && UICamera.currentTouch != null) value = !value;
	}

	public void Set(bool state) { Set(state, true); }

	/// <summary>Turns the toggle on or off: the others of its group go off, the active sprite shows,
	/// and onChange runs when notify.</summary>
	public void Set(bool state, bool notify)
	{
		if (validator != null && !validator(state)) return;

		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		}
		else if (mIsActive != state)
		{
			if (group != 0 && state)
			{
				for (int i = 0, imax = list.size; i < imax; )
				{
					UIToggle cb = list[i];
					if (cb != this && cb.group == group) cb.Set(false);
					if (list.size != imax)
					{
						imax = list.size;
						i = 0;
					}
					else ++i;
				}
			}

			mIsActive = state;

			if (activeSprite != null)
			{
				if (instantTween || !NGUITools.GetActive(this))
				{
					activeSprite.alpha = mIsActive ? 1f : 0f;
				}
				else
				{
					TweenAlpha.Begin(activeSprite.gameObject, 0.15f, mIsActive ? 1f : 0f);
				}
			}

			if (notify && current == null)
			{
				UIToggle tog = current;
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = tog; }
			}

			if (activeAnimation != null)
			{
				string clip = mIsActive ? "Forward" : "Reverse";
				if (activeAnimation[clip] != null) activeAnimation.Play(clip);
			}
		}
	}
}
