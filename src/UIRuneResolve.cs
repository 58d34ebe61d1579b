/*
 * Shows the items produced by resolving runes. The static Open stores the id and count lists,
 * which pair up by index, and shows the panel only when both are non-null. UpdatePanel hides every
 * icon, then shows a single id in the center slot, index 2, or several ids in slots from 0 onward.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRuneResolve : UIPanelBase
{
    private static List<string> m_rune_Id = new List<string>();
    private static List<int> m_rune_num = new List<int>();
    public List<UIItemIcon> m_runeIcon;

    public static void Open(List<string> item_id,List<int> item_num)
    {
        // The lists are kept by reference, not copied.
        m_rune_Id = item_id;
        m_rune_num = item_num;
        if (m_rune_Id != null && item_num != null)
        {
            MainThread.instance.nguiManager.ShowPanel("FuwenResolve", null, false);
        }
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;
    }
    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        // An empty id list matches neither branch and leaves the icons as they were.
        if (m_rune_Id.Count == 1)
        {
            ShowItem();
        }
        if (m_rune_Id.Count > 1)
        {
            MuchShowItem();
        }
    }

    private void ShowItem()
    {
        for (int i = 0; i < m_runeIcon.Count; i++)
        {
            if (m_runeIcon[i].gameObject != null)
            {
                m_runeIcon[i].gameObject.SetActive(false);
            }
        }
        // Needs at least three icons; a single item always uses index 2.
        m_runeIcon[2].Init(m_rune_Id[0], m_rune_num[0], false, false, ItemTipsType.ItemSmallTips);
        m_runeIcon[2].gameObject.SetActive(true);
    }

    private void MuchShowItem()
    {
        //关闭不需要的组件
        for (int i = 0; i < m_runeIcon.Count; i++)
        {
            if (m_runeIcon[i].gameObject != null)
            {
                m_runeIcon[i].gameObject.SetActive(false);
            }
        }
        //初始化所有需要的符文
        for (int i = 0; i < m_rune_Id.Count; i++)
        {
            m_runeIcon[i].Init(m_rune_Id[i], m_rune_num[i], false, false, ItemTipsType.ItemSmallTips);
            m_runeIcon[i].gameObject.SetActive(true);
        }

    }
}
