using UnityEngine;

/// <summary>
/// Counts a number from from to to over the tween, written as a whole number into the UILabel on
/// the same object; format is a string.Format pattern such as "+{0}" (empty writes the number).
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Num")]
public class UITweenExNum : UITweener
{
    public float from = 0f;
    public float to = 0f;
    public string format = string.Empty;

    UILabel mLabel;
    float mValue;

    public float value
    {
        get
        {
            return mValue;
        }
        set
        {
            mValue = value;
            if (mLabel == null)
                mLabel = GetComponent<UILabel>();
            if (mLabel == null)
                return;
            int rounded = Mathf.RoundToInt(mValue);
            if (string.IsNullOrEmpty(format))
                mLabel.text = rounded.ToString();
            else
                mLabel.text = string.Format(format, rounded);
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from + (to - from) * factor;
    }
}
