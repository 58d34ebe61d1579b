/*
 * Handles the jump from an item's get-way entry to the panel that provides it, and keeps a stack
 * of panel sets so the player can go back. SkipOpenPanel snapshots the active panels and opens the
 * target. It pushes the snapshot only when the target is neither open nor already saved.
 * CheckDealPanel then closes the snapshot's panels unless the target was among them.
 * ActiveTheLastPanel pops the newest set and shows it again. All fields are static, so every
 * caller shares one stack, and CheckDealPanel acts on whatever the last SkipOpenPanel recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelSkipDepthControl
{
    /// <summary>
    /// Item id of the last tip shown. SoulCompose and EquipCompose jumps pass it to the panel they
    /// open.
    /// </summary>
    public static string nowItemId;
    /// <summary>
    /// Active panels captured by the newest SkipOpenPanel call.
    /// </summary>
    static List<UIPanelBase> nowActivePanelList;
    /// <summary>
    /// Stack of saved panel sets, newest last; each set is one step back.
    /// </summary>
    public static List<List<UIPanelBase>> panelBaseList = new List<List<UIPanelBase>>();
    /// <summary>
    /// True when a target panel was already active at the last jump, which stops CheckDealPanel
    /// from closing anything.
    /// </summary>
    static bool isSelf = false;
    /// <summary>
    /// Set true on each jump and never cleared in this class.
    /// </summary>
    public static bool isImmed = false;

    public static void SkipOpenPanel(ItemGetWay.WayStruct way, string willGoRoomId)
    {
        // A way with no mapping, AnyLevel among them, logs an error and returns before any state
        // changes.
        string[] openPanelNames = GetWillOpenPanelName(way);
        if (openPanelNames == null)
        {
            Debuger.LogError("代码里没有配置该获取途径的跳转方式");
            return;
        }
        nowActivePanelList = NGUIManager.instance.GetActivePanelList();
        // isSame stays true only while no target name has been found, and it decides whether the
        // snapshot is pushed.
        bool isSame = true;
        isSelf = false;
        // Panels are matched by GameObject name. Example: a Team jump targets WarStudioPanel and
        // teaminstance, so an open WarStudioPanel sets isSelf and nothing is pushed.
        foreach(UIPanelBase panelBase in nowActivePanelList)
        {
            bool isEnd = false;
            foreach (string panelName in openPanelNames)
            {
                if (panelName == panelBase.gameObject.name)
                {
                    isSame = false;
                    isEnd = true;
                    isSelf = true;
                    break;
                }
            }
            if (isEnd == true)
            {
                break;
            }
        }
        if (isSame == true)
        {
            // When no target is open, each saved set that holds a target panel is emptied and
            // refilled with the target panels in name-list order. Going back to that set then
            // shows the target in place of the set's old panels.
            foreach (List<UIPanelBase> list in panelBaseList)
            {
                bool isEnd = false;
                bool isEnd2 = false;
                List<UIPanelBase> beChg = null;
                foreach (UIPanelBase panelBase in list)
                {
                    bool isEnd3 = false;
                    foreach (string panelName in openPanelNames)
                    {
                        if (panelName == panelBase.gameObject.name)
                        {
                            isSame = false;
                            isEnd2 = true;
                            isEnd3 = true;
                            break;
                        }
                    }
                    if (isEnd2 == true)
                    {
                        beChg = list;
                    }
                    if (isEnd3 == true)
                    {
                        break;
                    }
                }
                if (isEnd2 == true)
                {
                    beChg.Clear();
                    foreach (string pName in openPanelNames)
                    {
                        // GetPanel returns null for a name with no panel, such as the empty second
                        // name of ChaoShenZhiLu; no entry is added for it.
                        UIPanelBase pBase = NGUIManager.instance.GetPanel(pName);
                        if (pBase != null)
                        {
                            beChg.Add(pBase);
                        }
                    }
                }
                if (isEnd == true)
                {
                    break;
                }
            }
        }
        // Only a jump whose target is neither open nor saved pushes a new set.
        if (isSame == true)
        {
            panelBaseList.Add(nowActivePanelList);
        }
        isImmed = true;
        // A Room jump opens the map at the way's own room; CommonRoom, BossRoom and JingYingRoom
        // use the willGoRoomId argument. Both clear UIPanelMapNew.isClose first.
        if (way.panelType == ItemGetWay.WayStruct.PanelType.Room)
        {
            UIPanelMapNew.isClose = false;
            UIMissionGoTo.OpenCheckpointMap(way.roomId, true);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.CommonRoom ||
                 way.panelType == ItemGetWay.WayStruct.PanelType.BossRoom ||
                 way.panelType == ItemGetWay.WayStruct.PanelType.JingYingRoom)
        {
            UIPanelMapNew.isClose = false;
            UIMissionGoTo.OpenCheckpointMap(willGoRoomId, true);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.SoulCompose)
        {
            // The parameter is the current tip's item id followed by " showcompose".
            string str = nowItemId + " showcompose";
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SOUL_INFORMATION), str, true);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.SoulTurn)
        {
            NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SOUL_ILLUSTRATED), null, true);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.Shop)
        {
            DuiHuanData data = new DuiHuanData(true, (ShopCode)way.shopType);
            UIPanelBase.Show<UIDuiHuanPanel>(data, true);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.ChaoShenZhiLu)
        {
            MainThread.instance.nguiManager.warStudioAgent.OpenMainPanel();
            NGUIManager.instance.cszlAgentNew.SendGetInfo();
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.AnyLevel)
        {
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.EquipCompose)
        {
            // EquipCompose passes "2" and the item id; EquipDecompose below passes 3 to the same
            // equipment panel.
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_EQUIP_INFO), new string[] { "2", nowItemId }, true);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.Arena)
        {
            // Arena and CrossFight open the same arena panel through the enum overload, passing
            // false where the other branches pass true.
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN, null, false);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.RuneFight)
        {
            MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.RuneBoss);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.Adventure)
        {
            // isAdLastPanel is set on the adventure agent before the boss panel request is sent.
            MainThread.instance.nguiManager.adventureAgent.isAdLastPanel = true;
            MainThread.instance.nguiManager.warStudioAgent.SendOpenBossPanel(WarStudioBossType.TreasureHunt);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.LittleDragonFight)
        {
            MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.SmallDragonBoss);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.EquipDecompose)
        {
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_EQUIP_INFO), 3, true);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.Team)
        {
            MainThread.instance.nguiManager.warStudioAgent.OpenMainPanel();
            NGUIManager.instance.teamAgent.requestTeamInformation();
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.GoldCarbon)
        {
			MainThread.instance.nguiManager.warStudioAgent.OpenMainPanel();
			MainThread.instance.nguiManager.warStudioAgent.SendOpenBossPanel(WarStudioBossType.GoldBoss);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.DamnedLand)
        {
            MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.SuoYaoTa);
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.CrossFight)
        {
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN, null, false);
        }
    }

    /// <summary>
    /// Call after SkipOpenPanel. It closes each non-null panel in the snapshot at once, unless the
    /// target was already among them. With no snapshot, or an empty one, it does nothing.
    /// </summary>
    public static void CheckDealPanel()
    {
        if (nowActivePanelList == null || nowActivePanelList.Count == 0)
        {
            return;
        }
        if (isSelf == false)
        {
            foreach(UIPanelBase panelBase in nowActivePanelList)
            {
                if (panelBase != null)
                {
                    panelBase.ClosePanelImmediate(null);
                }
            }
        }
    }

    /// <summary>
    /// Maps a way to the GameObject names of the panels it opens, and every returned name is
    /// matched against open and saved panels. Returns null for AnyLevel and for any type not
    /// listed.
    /// </summary>
    static string[] GetWillOpenPanelName(ItemGetWay.WayStruct way)
    {
        if (way.panelType == ItemGetWay.WayStruct.PanelType.Room ||
            way.panelType == ItemGetWay.WayStruct.PanelType.CommonRoom ||
            way.panelType == ItemGetWay.WayStruct.PanelType.BossRoom ||
            way.panelType == ItemGetWay.WayStruct.PanelType.JingYingRoom)
        {
            return new string[] { "xinShiJieDiTu", "xinGuanQiaXuanZe" };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.SoulCompose)
        {
            return new string[] { "huahun" };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.SoulTurn)
        {
            return new string[] { "tujian" };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.Shop)
        {
            return new string[] { "UIDuiHuanPanel" };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.ChaoShenZhiLu)
        {
            return new string[] { "WarStudioPanel", string.Empty };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.AnyLevel)
        {
            return null;
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.EquipCompose)
        {
            return new string[] { UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_EQUIP_INFO) };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.Arena)
        {
            return new string[] { UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_ARENA_MAIN) };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.RuneFight)
        {
            return new string[] { "WarStudioPanel", "WarStudioRuneInfosPanel" };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.Adventure)
        {
            return new string[] { "WarStudioPanel", "UIAdventurePanel" };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.LittleDragonFight)
        {
            return new string[] { "WarStudioPanel", "UILittleDragonPanel" };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.EquipDecompose)
        {
            return new string[] { UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_EQUIP_INFO) };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.Team)
        {
            return new string[] { "WarStudioPanel", "teaminstance" };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.GoldCarbon)
        {
            return new string[] { "WarStudioPanel", "CutEnergyMain"};
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.DamnedLand)
        {
            return new string[] { "WarStudioPanel", "SuoYaoTaMain" };
        }
        else if (way.panelType == ItemGetWay.WayStruct.PanelType.CrossFight)
        {
            return new string[] { UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_ARENA_MAIN) };
        }
        return null;
    }

    /// <summary>
    /// Pops the newest saved set and shows each of its panels again. Before that, it restores
    /// opaque white on a child named bk and unit scale on a child named frame. Returns false and
    /// does nothing when the stack is empty.
    /// </summary>
    public static bool ActiveTheLastPanel()
    {
        if (panelBaseList.Count == 0)
        {
            return false;
        }
        List<UIPanelBase> list = panelBaseList[panelBaseList.Count - 1];
        foreach(UIPanelBase panelBase in list)
        {
            Transform panelTrans = panelBase.transform;
            Transform bk = panelTrans.Find("bk");
            Transform frame = panelTrans.Find("frame");
            if (bk != null && bk.GetComponent<UIWidget>() != null)
            {
                bk.GetComponent<UIWidget>().color = new Color(1, 1, 1, 1);
            }
            if (frame != null)
            {
                frame.localScale = Vector3.one;
            }
            panelBase.gameObject.SetActive(true);
        }
        // When this pops the last set, UIItemGetWay.backFun runs once and is cleared.
        if (panelBaseList.Count == 1 && UIItemGetWay.backFun != null)
        {
            UIItemGetWay.backFun();
            UIItemGetWay.backFun = null;
        }
        panelBaseList.Remove(list);
        return true;
    }

    /// <summary>
    /// Drops every saved set, so a later step back finds nothing.
    /// </summary>
    public static void ClearPanelList()
    {
        if (panelBaseList.Count > 0)
        {
            panelBaseList.Clear();
        }
    }
}
