using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Endless list: the few children of this object are reused for rows minIndex..maxIndex as the
/// scroll view moves; each time a child takes another row onInitializeItem(child, child index,
/// row) fills it. Rows are itemSize apart, downwards (or rightwards when horizontal).
/// </summary>
public class UIWrapContentEX : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public bool horizontal = false;
    public int minIndex = 0;
    public int maxIndex = 0;
    public OnInitializeItem onInitializeItem;
    /// <summary>
    /// Runs after WrapContentToOnePosition has moved the list.
    /// </summary>
    public Action wrapMoveEndFunc;

    List<Transform> mChildren = new List<Transform>();
    List<int> mRows = new List<int>();
    UIPanel mPanel;
    bool mFirstTime = true;

    /// <summary>
    /// True until the children have been gathered once (by Start or SortAlphabetically).
    /// </summary>
    public bool isFirstTime()
    {
        return mFirstTime;
    }

    void Start()
    {
        if (mFirstTime)
            SortAlphabetically();
    }

    /// <summary>
    /// Gathers the children in name order and fills them again from the current position.
    /// </summary>
    public void SortAlphabetically()
    {
        mFirstTime = false;
        mChildren.Clear();
        mRows.Clear();
        foreach (Transform t in transform)
        {
            mChildren.Add(t);
        }
        mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < mChildren.Count; ++i)
            mRows.Add(int.MinValue);
        WrapContent();
    }

    /// <summary>
    /// Distance from the start of the list to the start of the visible region, along the list.
    /// </summary>
    float ScrolledDistance()
    {
        if (mPanel == null)
            mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (mPanel == null)
            return 0f;
        Vector4 clip = mPanel.finalClipRegion;
        Vector3 pos = transform.localPosition;
        if (horizontal)
            return (clip.x - clip.z * 0.5f) - pos.x;
        return pos.y - (clip.y + clip.w * 0.5f);
    }

    int FirstRow()
    {
        int first = itemSize > 0 ? Mathf.FloorToInt(ScrolledDistance() / itemSize) : 0;
        int last = Mathf.Max(minIndex, maxIndex - mChildren.Count + 1);
        return Mathf.Clamp(first, minIndex, last);
    }

    public void WrapContent()
    {
        int first = FirstRow();
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            if (t == null)
                continue;
            int row = first + i;
            bool show = row >= minIndex && row <= maxIndex;
            if (t.gameObject.activeSelf != show)
                t.gameObject.SetActive(show);
            if (!show || mRows[i] == row)
                continue;
            mRows[i] = row;
            t.localPosition = horizontal ? new Vector3(row * itemSize, 0f, 0f) : new Vector3(0f, -row * itemSize, 0f);
            if (onInitializeItem != null)
                onInitializeItem(t.gameObject, i, row);
        }
    }

    void LateUpdate()
    {
        if (!mFirstTime)
            WrapContent();
    }

    /// <summary>
    /// Scrolls so that row index is the first one shown, fills the rows, then runs
    /// wrapMoveEndFunc.
    /// </summary>
    public void WrapContentToOnePosition(int index)
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv != null)
        {
            float move = ScrolledDistance() - index * itemSize;
            sv.MoveRelative(horizontal ? new Vector3(move, 0f, 0f) : new Vector3(0f, -move, 0f));
        }
        if (mFirstTime)
            SortAlphabetically();
        else
            WrapContent();
        if (wrapMoveEndFunc != null)
            wrapMoveEndFunc();
    }
}
