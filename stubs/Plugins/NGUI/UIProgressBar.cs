// Replacement for the NGUI library, written from the game's calls: UIProgressBar, a value 0..1
// (optionally in numberOfSteps steps) shown by filling or sizing its foreground widget; onChange runs
// with UIProgressBar.current set when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public Transform thumb;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[HideInInspector][SerializeField] protected UIWidget mBG;
	[HideInInspector][SerializeField] protected UIWidget mFG;
	[HideInInspector][SerializeField] protected float mValue = 1f;
	[HideInInspector][SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

	[System.NonSerialized] protected bool mStarted = false;

	public Transform cachedTransform { get { return transform; } }

	public UIWidget foregroundWidget { get { return mFG; } set { if (mFG != value) { mFG = value; Refresh(); } } }
	public UIWidget backgroundWidget { get { return mBG; } set { if (mBG != value) { mBG = value; Refresh(); } } }

	public FillDirection fillDirection
	{
		get { return mFill; }
		set { if (mFill != value) { mFill = value; if (mStarted) ForceUpdate(); } }
	}

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set { Set(value, true); }
	}

	public float alpha
	{
		get
		{
			if (mFG != null) return mFG.alpha;
			if (mBG != null) return mBG.alpha;
			return 1f;
		}
		set
		{
			if (mFG != null) mFG.alpha = value;
			if (mBG != null) mBG.alpha = value;
		}
	}

	protected bool isHorizontal { get { return (mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft); } }
	protected bool isInverted { get { return (mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom); } }

	/// <summary>Sets the value (clamped); onChange runs when it changed and notify.</summary>
	protected void Set(float val, bool notify)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val) return;
		float before = value;
		mValue = val;
		if (mStarted && before != value)
		{
			if (notify && current == null && EventDelegate.IsValid(onChange))
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
		ForceUpdate();
	}

	protected virtual void Start()
	{
		mStarted = true;
		OnStart();
		if (onChange != null && EventDelegate.IsValid(onChange))
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
		ForceUpdate();
	}

	protected virtual void OnStart() { }

	void Refresh() { if (mStarted) ForceUpdate(); }

	/// <summary>Shows the value on the foreground: its fill amount when it is a filled sprite, else its size.</summary>
	public virtual void ForceUpdate()
	{
		if (mFG == null) return;
		float v = value;
		UIBasicSprite sprite = mFG as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
		{
			if (sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal || sprite.fillDirection == UIBasicSprite.FillDirection.Vertical)
			{
				sprite.fillDirection = isHorizontal ? UIBasicSprite.FillDirection.Horizontal : UIBasicSprite.FillDirection.Vertical;
				sprite.invert = isInverted;
			}
			sprite.fillAmount = v;
		}
		else
		{
			if (isHorizontal) mFG.drawRegion = isInverted ? new Vector4(1f - v, 0f, 1f, 1f) : new Vector4(0f, 0f, v, 1f);
			else mFG.drawRegion = isInverted ? new Vector4(0f, 1f - v, 1f, 1f) : new Vector4(0f, 0f, 1f, v);
		}
		if (thumb != null && mFG != null)
		{
			Vector3[] corners = mFG.localCorners;
			Vector3 p0 = isHorizontal ? Vector3.Lerp(corners[0], corners[1], 0.5f) : Vector3.Lerp(corners[0], corners[3], 0.5f);
			Vector3 p1 = isHorizontal ? Vector3.Lerp(corners[2], corners[3], 0.5f) : Vector3.Lerp(corners[1], corners[2], 0.5f);
			Vector3 local = isInverted ? Vector3.Lerp(p1, p0, v) : Vector3.Lerp(p0, p1, v);
			Vector3 world = mFG.cachedTransform.TransformPoint(local);
			thumb.position = world;
		}
	}
}
