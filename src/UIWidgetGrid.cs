/*
 * Lays out this widget's direct children evenly along one axis. On Start and each Update,
 * CheckGrid compares the widget's width or height and its pivot with the last values seen, and on
 * any change it repositions every child. GetPosList splits the length into equal slots that start
 * at the widget's leading edge for its pivot. Each child goes to a slot start on the chosen axis,
 * with the other axis set to zero.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/NGUI widget grid")]
public class UIWidgetGrid : MonoBehaviour
{
    public enum enAlign
    {
        Horizontal,
        Vertical
    }

    public enAlign m_align;

    /// <summary>
    /// Starts at 0, with the pivot at Center, so a zero-length centered widget gets no layout until
    /// one of them changes.
    /// </summary>
    private int m_oldLength;
    private UIWidget m_widget;
    private Transform m_tran;
    private UIWidget.Pivot m_oldPivot = UIWidget.Pivot.Center;

    /// <summary>
    /// Length along the chosen axis: width for horizontal, height for vertical.
    /// </summary>
    private int value
    {
        get
        {
            if (m_align == enAlign.Horizontal)
                return m_widget.width;
            else if (m_align == enAlign.Vertical)
                return m_widget.height;
            else return 0;
        }
        set
        {
            if (m_align == enAlign.Horizontal)
                m_widget.width = value;
            else if (m_align == enAlign.Vertical)
                m_widget.height = value;
            else return;
        }
    }

    private void Awake()
    {
        m_widget = GetComponent<UIWidget>();
        m_tran = transform;
    }

    // Use this for initialization
    void Start()
    {
        CheckGrid();
    }

    // Update is called once per frame
    void Update()
    {
        CheckGrid();
    }

    private void CheckGrid()
    {
        // Only a size or pivot change triggers a relayout; adding or removing children alone does
        // not.
        if (value != m_oldLength || m_oldPivot != m_widget.pivot)
        {
            m_oldLength = value;
            m_oldPivot = m_widget.pivot;
            Transform child;
            List<float> posList = GetPosList(m_oldLength, m_tran.childCount, m_oldPivot, m_align);
            for (int i = 0; i < m_tran.childCount; ++i)
            {
                child = m_tran.GetChild(i);
                if (m_align == enAlign.Horizontal)
                    child.localPosition = new Vector3(posList[i], 0, 0);
                else if (m_align == enAlign.Vertical)
                    child.localPosition = new Vector3(0, posList[i], 0);
            }
        }
    }
    private List<float> GetPosList(float length, int count, UIWidget.Pivot pi, enAlign align)
    {
        List<float> list = new List<float>();
        float Left = 0;
        // Horizontal slots start at the left edge relative to the pivot: 0 for left pivots,
        // -length/2 when centered, -length for right pivots.
        if (align == enAlign.Horizontal)
        {
            switch (pi)
            {
                case UIWidget.Pivot.TopLeft:
                case UIWidget.Pivot.Left:
                case UIWidget.Pivot.BottomLeft:
                    Left = 0;
                    break;
                case UIWidget.Pivot.Top:
                case UIWidget.Pivot.Center:
                case UIWidget.Pivot.Bottom:
                    Left = -length / 2;
                    break;
                case UIWidget.Pivot.TopRight:
                case UIWidget.Pivot.Right:
                case UIWidget.Pivot.BottomRight:
                    Left = -length;
                    break;
                default: break;
            }
        }
        else if (align == enAlign.Vertical)
        {
            // Vertical slots start at the bottom edge, so a top pivot gives -length and child 0
            // sits lowest.
            switch (pi)
            {
                case UIWidget.Pivot.TopLeft:
                case UIWidget.Pivot.Top:
                case UIWidget.Pivot.TopRight:
                    Left = -length;
                    break;
                case UIWidget.Pivot.Left:
                case UIWidget.Pivot.Center:
                case UIWidget.Pivot.Right:
                    Left = -length / 2;
                    break;
                case UIWidget.Pivot.BottomLeft:
                case UIWidget.Pivot.Bottom:
                case UIWidget.Pivot.BottomRight:
                    Left = 0;
                    break;
                default: break;
            }
        }
        // Example: length 300, 3 children and Center pivot give slot starts -150, -50 and 50, the
        // slot edges rather than centres. Zero children yield an empty list, and the division
        // result goes unused.
        float interval = length / count;
        for (int i = 0; i < count; ++i)
        {
            list.Add(Left + i * interval);
        }
        return list;
    }
}
