/*
 * Keeps one page of m_pages visible at a time, tracked by m_showIndex. InitImp binds each page to
 * the tab at its index, hides it and registers OnSelTab with the tab group; ShowPage hides the
 * current page before showing the chosen one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Panel of tabbed pages: tab i of m_tabGroup shows m_pages[i] and hides the others. The first tab
/// is shown when the panel opens.
/// </summary>
public class TablePanel : UIPanelBase
{
    public UIItemExGroup m_tabGroup;
    public List<TablePage> m_pages = new List<TablePage>();

    /// <summary>
    /// -1 means no page is shown, and getShowPage then returns null.
    /// </summary>
    int m_showIndex = -1;

    public TablePage getShowPage()
    {
        if (m_showIndex < 0 || m_showIndex >= m_pages.Count)
            return null;
        return m_pages[m_showIndex];
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        for (int i = 0; i < m_pages.Count; ++i)
        {
            UIItemEx tab = m_tabGroup != null ? m_tabGroup.GetItem(i) : null;
            m_pages[i].init(this, tab, i);
            m_pages[i].onHide();
        }
        if (m_tabGroup != null)
        {
            m_tabGroup.AddSel(OnSelTab, true);
        }
    }

    public override void UpdatePanel(object parms)
    {
        // Cleared first so that a reopened panel whose last page was 0 is not skipped by
        // ShowPage's same-index check.
        m_showIndex = -1;
        if (m_tabGroup != null && m_tabGroup.Count > 0)
            m_tabGroup.SetSel(0, false);
        else
            ShowPage(0);
    }

    void OnSelTab(UIItemEx item, int index)
    {
        ShowPage(index);
    }

    public void ShowPage(int index)
    {
        // A repeated, negative or too large index changes nothing; with no pages nothing is ever
        // shown.
        if (index == m_showIndex || index < 0 || index >= m_pages.Count)
            return;
        TablePage old = getShowPage();
        if (old != null)
            old.onHide();
        m_showIndex = index;
        m_pages[index].onShow();
    }
}
