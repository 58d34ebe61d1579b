using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The depths of all UIPanels under one root, moved together: InitDefaultDepth records each
/// panel's own depth, AddDepth(d) puts every panel at its own depth plus d steps of DepthStep, so
/// the panels of one screen keep their order and one step lies above all of them.
/// </summary>
public class PanelDepth
{
    /// <summary>
    /// Room for the sub-panels of one screen between two steps.
    /// </summary>
    public const int DepthStep = 20;

    List<UIPanel> m_panels = new List<UIPanel>();
    List<int> m_defaultDepths = new List<int>();
    float m_currentDepth = 0f;

    public float current_depth
    {
        get
        {
            return m_currentDepth;
        }
    }

    public void InitDefaultDepth(GameObject root, bool includeInactive = false)
    {
        m_panels.Clear();
        m_defaultDepths.Clear();
        m_currentDepth = 0f;
        if (root == null)
            return;
        foreach (UIPanel p in root.GetComponentsInChildren<UIPanel>(includeInactive))
        {
            m_panels.Add(p);
            m_defaultDepths.Add(p.depth);
        }
    }

    /// <summary>
    /// Sets the offset from the default depths (not cumulative); 0 restores them.
    /// </summary>
    public void AddDepth(float depth)
    {
        m_currentDepth = depth;
        ApplyDepth(Mathf.RoundToInt(depth * DepthStep));
    }

    /// <summary>
    /// Puts the panels at their default depth plus the raw depth given, not in steps.
    /// </summary>
    public void SetPanelDepth(int depth)
    {
        m_currentDepth = (float)depth / DepthStep;
        ApplyDepth(depth);
    }

    void ApplyDepth(int offset)
    {
        for (int i = 0; i < m_panels.Count; ++i)
        {
            if (m_panels[i] != null)
                m_panels[i].depth = m_defaultDepths[i] + offset;
        }
    }

    public void EachPanel(Action<UIPanel> fn)
    {
        foreach (UIPanel p in m_panels)
        {
            if (p != null)
                fn(p);
        }
    }
}
