using UnityEngine;

/// <summary>
/// Marks on a filled bar: mark i of mGroup sits at fraction mMakes[i] of the bar on this object.
/// </summary>
public class UISpriteFillMarks : MonoBehaviour
{
    public float[] mMakes = new float[0];
    public UIItemExGroup mGroup;

    void Start()
    {
        UIWidget bar = GetComponent<UIWidget>();
        if (bar == null || mGroup == null)
            return;
        mGroup.SetGroupItemCount(mMakes.Length);
        float left = -bar.width * 0.5f;
        for (int i = 0; i < mMakes.Length; ++i)
        {
            Transform t = mGroup.GetItem<Transform>(i);
            if (t == null)
                continue;
            Vector3 pos = t.localPosition;
            pos.x = left + bar.width * mMakes[i];
            t.localPosition = pos;
        }
    }
}
