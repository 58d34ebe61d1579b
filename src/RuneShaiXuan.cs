/*
 * A filter panel whose toggle items choose which rune ids the main rune panel lists. Open stores
 * the main panel and a reset flag in statics before showing the panel, and InitImp wires each
 * toggle's click and the close button. Closing rebuilds the filtered list through propId and
 * pushes it to the main panel's m_temp_list and right circle. The first two toggles pick the
 * source id list and the rest pick quality tiers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class RuneShaiXuan : UIPanelBase
{
    public List<UIItemEx> m_list_ex;
    public UIButton m_close_btn;

    private RuneNewData m_data;
    private List<string> m_list_id = new List<string>();

    private static UIRunePanelShow m_main_panel;
    private static bool m_update_this = false;

    /// <summary>
    /// State indices for the UIItemEx toggles: N0_DRAW is 0 (off) and DRAW is 1 (on).
    /// </summary>
    public enum ThisDraw
    {
        N0_DRAW,
        DRAW
    }
    public static void Open(bool update, UIRunePanelShow mainPanel)
    {
        m_main_panel = mainPanel;
        m_update_this = update;
        MainThread.instance.nguiManager.ShowPanel("RuneShaiXuan", null, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;

        for (int i = 0; i < m_list_ex.Count; i++)
        {
            m_list_ex[i].AddClick(ClickDraw, false);
        }

        EventDelegate.Add(m_close_btn.onClick, CloseThis);
        m_data = GameData.instance.summoner.runeNewData;

        shouldHideMainCam = false;
    }
    protected override void OnDispose()
    {
    }
    public override void ClosePanel()
    {
        base.ClosePanel();
        UpdatePanel();
    }
    private void CloseThis()
    {
        gameObject.SetActive(false);
        UpdatePanel();
    }
    /// <summary>
    /// When Open was given update true, every toggle is switched back on and the main panel's
    /// m_updateShuaiXuan flag is cleared.
    /// </summary>
    public override void UpdatePanel(object parms)
    {
        if (m_update_this)
        {
            m_main_panel.m_updateShuaiXuan = false;
            UpdateState();
        }
    }
    private void ClickDraw(UIItemEx item)
    {
        item.SetState((item.m_curState == (int)ThisDraw.N0_DRAW ? (int)ThisDraw.DRAW : (int)ThisDraw.N0_DRAW), true, true);
    }
    private void UpdateState()
    {
        for (int i = 0; i < m_list_ex.Count; i++)
        {
            m_list_ex[i].SetState((int)ThisDraw.DRAW, true, true);
        }
    }
    /// <summary>
    /// Only toggle 0 on uses WeiEquip(), only toggle 1 on uses m_rune_hole_id, both on use
    /// m_rune_item_id, and both off add nothing. The whole choice is skipped when m_rune_item_id is
    /// null. The result is the reused m_list_id, so every caller holds the same list object and a
    /// later call refills it.
    /// </summary>
    private List<string> propId()
    {
        m_list_id.Clear();
        List<string> weaponEquip, spellEquip, equip;
        weaponEquip = m_data.m_rune_item_id;
        spellEquip = m_data.m_rune_hole_id;
        equip = m_data.WeiEquip();

        if (weaponEquip != null)
        {
            if (m_list_ex[0].m_curState == (int)ThisDraw.DRAW && m_list_ex[1].m_curState == (int)ThisDraw.N0_DRAW)
                for (int i = 2; i < m_list_ex.Count; i++)
                {
                    Chose(m_list_ex[i], i, equip);
                }
            else if (m_list_ex[0].m_curState == (int)ThisDraw.N0_DRAW && m_list_ex[1].m_curState == (int)ThisDraw.DRAW)
                for (int i = 2; i < m_list_ex.Count; i++)
                {
                    Chose(m_list_ex[i], i, spellEquip);
                }
            else if (m_list_ex[0].m_curState == (int)ThisDraw.DRAW && m_list_ex[1].m_curState == (int)ThisDraw.DRAW)
                for (int i = 2; i < m_list_ex.Count; i++)
                {
                    Chose(m_list_ex[i], i, weaponEquip);
                }
        }
        m_list_id.Sort(m_main_panel.m_rune_data.CompareItemID);
        return m_list_id;
    }
    /// <summary>
    /// Adds ids from m_id whose quality id equals the toggle index plus 8, and only while that
    /// toggle is on; ids equal to "0" are skipped. Example: the toggle at index 2 keeps quality 10
    /// and index 3 keeps quality 11.
    /// </summary>
    private void Chose(UIItemEx item, int i, List<string> m_id)
    {
        if (item.m_curState == (int)ThisDraw.DRAW)
        {
            for (int m = 0; m < m_id.Count; m++)
            {
                if (m_id[m] != "0")
                {
                    int id = ItemQualityLoad.GetQualityIDByItemId(m_id[m]);
                    if (id == i + 8)
                    {
                        m_list_id.Add(m_id[m]);
                    }
                }
            }
        }

    }
    /// <summary>
    /// propId runs twice here and both calls return m_list_id, so m_temp_list and the list passed
    /// to UpdateRightCircle are the same filled list.
    /// </summary>
    private void UpdatePanel()
    {
        m_main_panel.m_temp_list = propId();
        m_main_panel.scrollView.ResetPosition();
        m_main_panel.UpdateRightCircle(propId());
    }
}
