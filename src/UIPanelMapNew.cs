/*
 * Shows the world map panel: UpdatePanel sets every map node's state and star display from the
 * player's battle records, centres the scroll view on a node still being fought, and parses its
 * parameter into a level or node to open. The static openers pass either "l" plus a level id or a
 * node id. Once the open animation finishes, OnOpenAniEnd opens the level selection panel for the
 * stored id. Closing the map also closes the level selection panel.
 */
using UnityEngine;


public class UIPanelMapNew : UIPanelBase
{
    public UIItemExGroup m_group;
    public UIScrollView m_scrollview;
    public TweenScale m_tween;


    private object m_parms;
    /// <summary>
    /// UpdatePanel clears this on every call and sets it only for ids that resolve.
    /// </summary>
    public string needOpenId = string.Empty; //节点id或者关卡id
    private bool m_needOpenIsNode = false;

    /// <summary>
    /// When false, UpdatePanel leaves the hero info panel open once and sets this back to true.
    /// </summary>
    public static bool isClose = true;

    /// <summary>
    /// Runs after the open animation; ResetOpenAni in UpdatePanel holds the tween at its start
    /// until now.
    /// </summary>
    public override void OnOpenAniEnd()
    {
        PlayOpenAni();
        if (!string.IsNullOrEmpty(needOpenId))
        {
            if (m_needOpenIsNode)
            {
                UIPanelLevelSelectNew.Open(MapNodePrototype.Get(needOpenId));
            }
            else
            {
                MapLevelInfo info = MapLevelInfo.Get(needOpenId);
                UIPanelLevelSelectNew.Open(info);
            }
        }
    }

    /// <summary>
    /// Returns empty and opens nothing unless the node exists, has a fighting level and has at
    /// least one hard node; otherwise opens the map on the first hard node's level and returns that
    /// id.
    /// </summary>
    public static string OpenHardByNodeId(string nodeId)
    {
        MapNodePrototype proto = MapNodePrototype.Get(nodeId);
        if (proto == null) 
        {
            return string.Empty;
        }

       if(proto.GetFightingLevelId()==null)
       {
           return string.Empty;
       }

       if(proto.hardNodes.Count==0)
       {
           return string.Empty;
       }

        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_MAP), "l" + proto.hardNodes[0].levelId , false);
        return proto.hardNodes[0].levelId;
    }


    /// <summary>
    /// Opens the map aimed at the node's fighting level and returns its id, or returns empty when
    /// the node or level is missing.
    /// </summary>
    public static string OpenByNodeId(string nodeId)
    {
        MapNodePrototype proto = MapNodePrototype.Get(nodeId);
        if (proto == null) 
        {
            return string.Empty;
        }
        MapLevelInfo levelInfo=proto.GetFightingLevelId();
        if(levelInfo==null)
        {
            return string.Empty;
        }
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_MAP), "l"+levelInfo.levelId , false);
        return levelInfo.levelId;
    }

    public static void OpenByLevelId(string levelId)
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_MAP), "l" + levelId , false);
    }

    /// <summary>
    /// Only an active map panel is closed, through ClosePanelImmediate.
    /// </summary>
    public static void Close()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_MAP);
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.ClosePanelImmediate();
        }
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        EventDelegate.Add(closeButton.onClick, ClosePanel);
        shouldHideMainCam = true;

        // A null parameter becomes an empty string, as in UpdatePanel.
        m_parms = parms==null? string.Empty:parms;
    }

    protected override void OnDispose()
    {
        
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        // Also closes the level selection panel when it is active.
        UIPanelBase pb = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW);
        if (pb != null && pb.gameObject.activeSelf)
        {

            MainThread.instance.nguiManager.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW));
        }
    }

    public override void UpdatePanel(object parms)
    {
        this.m_parms = parms == null? string.Empty:parms;

        UIPanelBase pb = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW);
        if (pb != null && pb.gameObject.activeSelf && isClose)
        {
            MainThread.instance.nguiManager.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW));
        }
        else if (!isClose) {
            isClose = true;
        }

        HudManager.ClearHud();

        //地图界面打开动画
       ResetOpenAni();

       Transform guideState = null;
        //初始化各个地图节点
        m_group.CheckInit();
        // guideState ends up as the last node that has an enterable level without a record, and
        // the scroll view centres on it.
        for (int i = 0; i < m_group.m_itemExList.Count; i++)
        {
            UIItemEx itemEx = m_group.GetItem<UIItemEx>(i);
            UIMapNodeItem item = itemEx.GetItem<UIMapNodeItem>();
            itemEx.AddClick(OnClickMapItem); 

            //节点
            MapNodePrototype proto = MapNodePrototype.Get(item.nodeId);
            if (proto == null)
            {
                UILabel label = item.GetComponentInChildren<UILabel>();
                Debuger.LogError("阿远填错了世界地图节点id。id=" + item.nodeId + "  name=" + (label == null ? string.Empty : label.text));
                continue;
            }

            bool isFighting = false;
            bool isAllNoFight = true;
            //星星
            int star = 0;
            int starCount = 0;
            // Every level counts, enterable or not: a record adds its stars, and a level that can
            // be entered but has no record marks the node as being fought.
            for (int j = 0; j < proto.nodes.Count; j++)
            {
                MapLevelInfo levelInfo = proto.nodes[j];
                BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetRecord(levelInfo.levelId);
                int starLocal = 0;
                if (record != null)
                {
                    starLocal = (int)record.star;
                }
                star += starLocal;
                starCount += 3;
                if (levelInfo.isEnterScene() && record == null)
                {
                    isFighting = true;
                }

                if (levelInfo.isEnterScene()) {
                    isAllNoFight = false;
                }
            }

            if (isFighting)
            {
                // A node being fought gets state 1 while a guide plays and 0 otherwise; nodes with
                // no enterable level get state 2 and no stars; the rest get state 1.
                itemEx.SetState(UIGuideMgr.IsGuidePlaying?1:0,true,true);
                guideState = itemEx.transform;
            }
            else
            {
                //如果都没有战斗入口则显示未开放
                if (isAllNoFight)
                {
                    itemEx.SetState(2, true, true);
                    continue;
                }
                itemEx.SetState(1, true, true);
            }
            // Stars are grouped by tens and shown only for 1 to 3: 25 stars give level 2 and star
            // state 1, while 9 or 40 hide the stars.
            int level = star / 10;
            if (level == 0 || level > 3) //没有星级显示
            {
                item.stars.gameObject.SetActive(false);
            }
            else
            {
                item.stars.gameObject.SetActive(true);
                item.stars.SetState(level - 1, true, true);
            }
            
        }

        m_scrollview.ResetPosition();
        UIHelper.ScrollCenter(m_scrollview,guideState);

        needOpenId = string.Empty;
        m_needOpenIsNode = false;
        // A leading "l" marks a level id, as the static openers build it, so the rest after "l" is
        // stored; anything else is tried as a node id, and ids that do not resolve are dropped.
        string idParm = (string)parms;
        //加入预约完跳转到难度下屏。
        if (!string.IsNullOrEmpty(idParm))
        {
            if (idParm.StartsWith("l"))
            {
                idParm = idParm.Substring(1);
                MapLevelInfo info = MapLevelInfo.Get(idParm);
                if (info != null)
                {
                    needOpenId = idParm;
                }
            }
            else
            {
                MapNodePrototype proto = MapNodePrototype.Get(idParm);
                if (proto != null)
                {
                    needOpenId = idParm;
                    m_needOpenIsNode = true;
                }
            }
        }

        // Asks for fresh scene progress when UILevelAgent reports a new day.
        if (UILevelAgent.IsNextDay())
        {
            UILevelAgent.SendRequstSceneProgress();
        }
    }

    private void OnClickMapItem(UIItemEx itemEx)
    {
        UIMapNodeItem uiItem = itemEx.GetItem<UIMapNodeItem>();
        MapNodePrototype proto = MapNodePrototype.Get(uiItem.nodeId);
        if (proto == null)
        {
            UILabel label = uiItem.GetComponentInChildren<UILabel>();
            Debuger.LogError("阿远填错了世界地图节点id。id=" + uiItem.nodeId + "  name=" + (label == null ? string.Empty : label.text));
            return;
        }

        UIPanelLevelSelectNew.Open(proto);
    }

    /// <summary>
    /// Disabling keeps the tween at its start until PlayOpenAni, which resets again before playing
    /// forward so it always starts from the beginning.
    /// </summary>
    private void ResetOpenAni()
    {
        m_tween.ResetToBeginning();
        m_tween.enabled = false;
    }

    private void PlayOpenAni()
    {
        m_tween.enabled = false;
        m_tween.ResetToBeginning();
        m_tween.PlayForward();
    }

    void OnGUI()
    {
    }
}
