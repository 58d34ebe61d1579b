using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scroll list that draws only what is in view: each frame the widgets of GetChildList outside
/// the clip region of the scroll view's panel are switched off (with their child widgets) and
/// switched on again when they scroll back in.
/// </summary>
public class OptScrollView : MonoBehaviour
{
    protected UIPanel mPanel;
    Dictionary<UIWidget, bool> mShown = new Dictionary<UIWidget, bool>();

    protected virtual void Start()
    {
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        Init();
    }

    /// <summary>
    /// Forgets what was switched off, so the next frame checks every widget again.
    /// </summary>
    public void Init()
    {
        foreach (var kv in mShown)
        {
            if (kv.Key != null && !kv.Value)
                SetShow(kv.Key, true);
        }
        mShown.Clear();
    }

    protected virtual List<UIWidget> GetChildList()
    {
        List<UIWidget> list = new List<UIWidget>();
        foreach (Transform child in transform)
        {
            list.Add(child.GetComponent<UIWidget>());
        }
        return list;
    }

    void LateUpdate()
    {
        if (mPanel == null)
            return;
        List<UIWidget> list = GetChildList();
        if (list == null)
            return;
        foreach (UIWidget w in list)
        {
            if (w == null || !w.gameObject.activeInHierarchy)
                continue;
            bool show = mPanel.IsVisible(w);
            bool old;
            if (mShown.TryGetValue(w, out old) && old == show)
                continue;
            mShown[w] = show;
            SetShow(w, show);
        }
    }

    static void SetShow(UIWidget w, bool show)
    {
        foreach (UIWidget c in w.GetComponentsInChildren<UIWidget>(true))
        {
            c.enabled = show;
        }
    }
}
