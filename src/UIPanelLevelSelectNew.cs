/*
 * Lists the levels of one world-map node and acts on the selected one. UpdatePanel works out the
 * node and the level to select from whatever it was given, then fills one UILevelSelectItem per
 * level with its name and earned stars. It hands the choice to SelectLevel, which stores it in the
 * static m_curLevelInfo that every button handler then reads. Entering and sweeping check the same
 * things in the same order: the level is open, there is enough energy, and for sweeps a ticket is
 * held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡选择: the levels of one world-map node. Picking a level shows its name, description, stars,
/// energy cost and sweep count; the enter button starts it (SceneChange through the level agent),
/// the sweep buttons sweep it once or as often as it allows, the box button opens the node's star
/// chests.
/// </summary>
public class UIPanelLevelSelectNew : UIPanelBase
{
    public UIButton closeButton;
    public UILabel m_nodeName;
    public UIItemExGroup m_group;
    public UILabel m_levelName;
    public UILabel m_describe;
    public UILabel m_energy;
    public UILabel m_saoDangNum;
    public UIButton m_btnEnter;
    public UIItemEx m_btnSaoDang;
    public UIItemEx m_btnSaoDangMulti;
    public UIButton m_btnBox;

    /// <summary>
    /// The level now selected; kept while the panel is closed so a refresh selects it again.
    /// </summary>
    public static MapLevelInfo m_curLevelInfo;

    MapNodePrototype m_node;
    /// <summary>
    /// The levels shown, in tile order, so index i matches item i of m_group. This is the node's
    /// hard list when the level to select is hard, otherwise its normal list.
    /// </summary>
    List<MapLevelInfo> m_levels = new List<MapLevelInfo>();

    public static void Open(MapLevelInfo info)
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW), info, false);
    }

    public static void Open(MapNodePrototype proto)
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW), proto, false);
    }

    public static void Close()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW);
        // Only an active panel is closed, so calling Close when the panel is hidden or was never
        // opened does nothing.
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.ClosePanelImmediate();
        }
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        EventDelegate.Add(closeButton.onClick, ClosePanel);
        EventDelegate.Add(m_btnEnter.onClick, SureEnterLevel);
        EventDelegate.Add(m_btnBox.onClick, OnClickBox);
        m_btnSaoDang.AddClick(OnSaoDang);
        m_btnSaoDangMulti.AddClick(OnSaoDangMulti);
        m_group.AddSel(OnSelItem);
    }

    /// <summary>
    /// parms: a MapLevelInfo (its node is shown and it is selected) or a MapNodePrototype (its
    /// level being fought is selected).
    /// </summary>
    public override void UpdatePanel(object parms)
    {
        MapLevelInfo select = null;
        if (parms is MapLevelInfo)
        {
            select = (MapLevelInfo)parms;
            m_node = MapNodePrototype.Get(select.parentId);
        }
        else if (parms is MapNodePrototype)
        {
            m_node = (MapNodePrototype)parms;
            select = m_node.GetFightingLevelId();
        }
        else if (m_curLevelInfo != null)
        {
            select = m_curLevelInfo;
            m_node = MapNodePrototype.Get(select.parentId);
        }
        m_levels.Clear();
        if (m_node != null)
        {
            // The list kind follows the level to select. When a node is given alone and its
            // fighting level is null, the normal levels are listed.
            m_levels.AddRange(select != null && select.isHard ? m_node.hardNodes : m_node.nodes);
            m_nodeName.text = m_node.name;
        }
        // With nothing to select, the first listed level is chosen, even when it is locked.
        if (select == null && m_levels.Count > 0)
            select = m_levels[0];

        m_group.SetGroupItemCount(m_levels.Count);
        for (int i = 0; i < m_levels.Count; i++)
        {
            UILevelSelectItem item = m_group.GetItem<UILevelSelectItem>(i);
            if (item == null)
                continue;
            MapLevelInfo info = m_levels[i];
            item.levelInfo = info;
            item.name.text = info.levelName;
            BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetRecord(info.levelId);
            // Stars come from the battle record, and an unplayed level has none. For example, star
            // 2 lights the item's star objects at s = 0 and s = 1 and hides the rest.
            int star = record == null ? 0 : (int)record.star;
            for (int s = 0; s < item.stars.Length; s++)
            {
                item.stars[s].SetActive(s < star);
            }
        }
        SelectLevel(select);
    }

    void OnSelItem(UIItemEx itemEx, int index)
    {
        if (index < 0 || index >= m_levels.Count)
            return;
        MapLevelInfo info = m_levels[index];
        // A locked tile cannot become the selection: a hint is shown and the previous selection is
        // marked again on every tile.
        if (!info.isEnterScene())
        {
            ClientCodeMessage.DefaultHint("level_not_open");
            SelectLevel(m_curLevelInfo);
            return;
        }
        SelectLevel(info);
    }

    /// <summary>
    /// Shows the level's details and marks it selected; locked levels show as locked.
    /// </summary>
    public void SelectLevel(MapLevelInfo info)
    {
        // This is set before the null check, so selecting null clears the selection but leaves the
        // detail labels showing the previous level.
        m_curLevelInfo = info;
        for (int i = 0; i < m_levels.Count; i++)
        {
            UILevelSelectItem item = m_group.GetItem<UILevelSelectItem>(i);
            if (item == null)
                continue;
            // Locked takes precedence over selected, so a locked level passed in here still shows
            // as locked.
            UILevelSelectItem.State state = !m_levels[i].isEnterScene() ? UILevelSelectItem.State.locked
                : (m_levels[i] == info ? UILevelSelectItem.State.select : UILevelSelectItem.State.normal);
            item.itemEx.SetState((int)state, false, true);
        }
        if (info == null)
            return;
        m_levelName.text = info.levelName;
        m_describe.text = info.describe;
        m_energy.text = info.energyNeed.ToString();
        UpdataSaoDangInfo();
    }

    /// <summary>
    /// Sweep buttons: grayed while the selected level cannot be swept; the count shows the sweep
    /// tickets held.
    /// </summary>
    public void UpdataSaoDangInfo()
    {
        if (m_curLevelInfo == null)
            return;
        bool open = m_curLevelInfo.IsSaoDangOpen;
        m_btnSaoDang.SetState((int)(open ? UIButtonState.Normal : UIButtonState.Press), false, true);
        // The multi-sweep button also needs the level to allow more than one sweep. For example,
        // SaoDangCount 1 leaves it pressed while the single sweep button is normal.
        m_btnSaoDangMulti.SetState((int)(open && m_curLevelInfo.SaoDangCount > 1 ? UIButtonState.Normal : UIButtonState.Press), false, true);
        m_saoDangNum.text = NGUIManager.instance.saodangAgent.Num.ToString();
    }

    public bool CanEnterLevel()
    {
        // Uses the same three conditions SureEnterLevel checks, but shows no hint.
        return m_curLevelInfo != null && m_curLevelInfo.isEnterScene() && RoleEnergyAgent.HasEnoughEnergy(m_curLevelInfo.energyNeed);
    }

    public void SureEnterLevel()
    {
        if (m_curLevelInfo == null || !m_curLevelInfo.isEnterScene())
            return;
        if (!RoleEnergyAgent.HasEnoughEnergy(m_curLevelInfo.energyNeed))
        {
            RoleEnergyAgent.LackEnergyTipsAtLevel();
            return;
        }
        mainThread.ChangeLevel(m_curLevelInfo.levelId);
    }

    void SaoDang(bool isMulti)
    {
        if (m_curLevelInfo == null || !m_curLevelInfo.IsSaoDangOpen)
        {
            ClientCodeMessage.DefaultHint("saodang_not_open");
            return;
        }
        if (!RoleEnergyAgent.HasEnoughEnergy(m_curLevelInfo.energyNeed))
        {
            RoleEnergyAgent.LackEnergyTipsAtWipeOut();
            return;
        }
        // The ticket check comes after the energy check, so when both energy and tickets are
        // lacking, the energy hint is the one shown.
        if (NGUIManager.instance.saodangAgent.Num <= 0)
        {
            ClientCodeMessage.DefaultHint("saodang_no_item");
            return;
        }
        // UpdataSaoDangInfo is passed to the level agent as its callback, so the ticket count and
        // button states can be redrawn after the sweep.
        NGUIManager.instance.levelAgent.SaoDang(m_curLevelInfo.levelId, isMulti, UpdataSaoDangInfo);
    }

    void OnSaoDang(UIItemEx ex)
    {
        SaoDang(false);
    }

    void OnSaoDangMulti(UIItemEx ex)
    {
        SaoDang(true);
    }

    void OnClickBox()
    {
        if (m_curLevelInfo != null)
            UIPanelLevelBox.Open(m_curLevelInfo);
    }
}
