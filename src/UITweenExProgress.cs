using UnityEngine;
using System;

/// <summary>
/// Fills the filled UISprite on the same object from from to to. Values above 1 wrap: 2.3 runs the
/// bar full twice and stops at 0.3, calling the overlay callbacks each time the bar wraps, and the
/// end callbacks once the tween finishes.
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Progress")]
public class UITweenExProgress : UITweener
{
    public float from = 0f;
    public float to = 1f;

    UISprite mSprite;
    float mValue;
    Action<UITweenExProgress> mOnEnd;
    Action<UITweenExProgress> mOnOverlay;

    public float value
    {
        get
        {
            return mValue;
        }
        set
        {
            mValue = value;
            if (mSprite == null)
                mSprite = GetComponent<UISprite>();
            if (mSprite == null)
                return;
            float fill = value - Mathf.Floor(value);
            // A whole number above 0 shows a full bar, not an empty one.
            if (fill == 0f && value > 0f)
                fill = 1f;
            mSprite.fillAmount = fill;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float v = from + (to - from) * factor;
        // Each whole number crossed since the last frame is one wrap of the bar.
        int laps = Mathf.FloorToInt(v) - Mathf.FloorToInt(mValue);
        value = v;
        for (int i = 0; i < laps; ++i)
        {
            if (mOnOverlay != null)
                mOnOverlay(this);
        }
        if (isFinished && mOnEnd != null)
            mOnEnd(this);
    }

    public void AddEnd(Action<UITweenExProgress> a)
    {
        mOnEnd += a;
    }
    public void AddOverlay(Action<UITweenExProgress> a)
    {
        mOnOverlay += a;
    }
}
