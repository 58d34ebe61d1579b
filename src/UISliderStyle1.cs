using UnityEngine;

/// <summary>
/// Slider over a whole-number range (SetRange): valueEx reads and writes the value in that range,
/// disable grays the slider and stops input, onDragFinished2 runs when the player lets go.
/// </summary>
[AddComponentMenu("NGUI/Interaction/NGUI Slider Style1")]
public class UISliderStyle1 : UISlider
{
    public delegate void OnDragFinished2();
    public OnDragFinished2 onDragFinished2;

    int mMin = 0;
    int mMax = 100;
    bool mDisable = false;

    public void SetRange(int min, int max)
    {
        mMin = min;
        mMax = max < min ? min : max;
    }

    public int valueEx
    {
        get
        {
            return mMin + Mathf.RoundToInt(value * (mMax - mMin));
        }
        set
        {
            int v = Mathf.Clamp(value, mMin, mMax);
            this.value = (mMax == mMin) ? 0f : (float)(v - mMin) / (mMax - mMin);
        }
    }

    public bool disable
    {
        get
        {
            return mDisable;
        }
        set
        {
            mDisable = value;
            foreach (Collider c in GetComponentsInChildren<Collider>(true))
            {
                c.enabled = !value;
            }
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
            {
                w.color = value ? Color.gray : Color.white;
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        onDragFinished += OnDragEnd;
    }

    void OnDragEnd()
    {
        if (!mDisable && onDragFinished2 != null)
            onDragFinished2();
    }
}
