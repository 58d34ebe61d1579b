/*
 * First-clear star box panel for a map node. It lists each star-reward threshold with its claim
 * state, shows the items of the selected reward, and sends a claim request. Open shows the panel
 * with a MapLevelInfo, which UpdatePanel stores in m_info and uses to read the parent node's
 * earned and total stars. OnSelGroup and OnGet depend on m_info and m_getStar from that refresh.
 * Fresh reruns UpdatePanel with the static selCur flag raised, so the current selection is kept
 * instead of jumping to the first claimable box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 首杀宝箱
/// </summary>
public class UIPanelLevelBox : UIPanelBase
{
    #region 生命周期
    public UIButton m_touch;
    public UILabel m_starCount;
    public UIItemExGroup m_groupItem;
    public UIItemExGroup m_groupReward;
    public UIItemEx m_get;

    [HideInInspector]
    public MapLevelInfo m_info;

    int m_getStar;

    int m_totalStar;

    /// <summary>
    /// True only while Fresh runs UpdatePanel; it tells UpdatePanel to keep the current selection.
    /// </summary>
    static bool selCur = false;

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="info"></param>
    public static void Open(MapLevelInfo info)
    {
        MainThread.instance.nguiManager.ShowPanel("xinGuanQiaBox", info, false);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public static void Close()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel("xinGuanQiaBox");
        // Closes only when the panel exists and is active in the hierarchy.
        if (panel != null && panel.gameObject.activeInHierarchy) panel.ClosePanelImmediate(null);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public static void Fresh()
    {
        // The flag is raised just for this refresh and cleared right after, so a normal Open still
        // picks its default selection.
        selCur = true;
        UIPanelLevelBox box = MainThread.instance.nguiManager.GetPanel("xinGuanQiaBox") as UIPanelLevelBox;

        if (box != null && box.gameObject.activeInHierarchy)
        {
            box.UpdatePanel(box.m_info);
        }

        selCur = false;
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        EventDelegate.Add(m_touch.onClick, ClosePanel);
        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {

    }
    #endregion

    #region 主驱动循环
    /// <summary>
    /// 逻辑update
    /// </summary>
    /// <param name="parms"></param>
    public override void UpdatePanel(object parms)
    {
        m_info = (MapLevelInfo)parms;

        MapNodePrototype node = MapNodePrototype.Get(m_info.parentId);
        // Fills m_getStar and m_totalStar for the parent node; OnSelGroup and OnGet compare
        // thresholds against m_getStar.
        GameData.instance.summoner.battleRecord.GetStar(node, out m_getStar, out m_totalStar, false);
        m_get.AddClick(OnGet, false);
        List<LevelStarReward> nodes = node.starRewards;
        // idx becomes the first claimable row and idxPre the first row not yet reached; -1 means
        // none was found.
        int idx = -1;
        int idxPre = -1;

        // Slot count matches the node's star rewards.
        m_groupItem.SetGroupItemCount(nodes.Count);

        for (int i = 0; i < nodes.Count; i++)
        {
            // Rows beyond the group's slot count are skipped.
            if (i < m_groupItem.Count)
            {
                UILevelBoxItem item = m_groupItem.GetItem<UILevelBoxItem>(i);
                LevelStarReward starReward = nodes[i];

                bool getState = GameData.instance.summoner.battleRecord.IsGetStarBox
                    (node.id, i);

                // Each row gets one of three states: claimed, claimable when its threshold is at
                // most the earned stars, or not reached. With 7 stars, thresholds 5, 10 and 15,
                // and nothing claimed, row 0 is claimable and rows 1 and 2 are not reached, so idx
                // = 0 and idxPre = 1.
                if (getState == true)
                {
                    item.state.text = StrUtil.GetStr("已领取");
                    item.getTip.SetActive(false);
                }
                else if (starReward.star <= m_getStar)
                {
                    item.state.text = StrUtil.GetStr("可领取");
                    item.getTip.SetActive(true);
                    if (idx == -1) idx = i;
                }
                else
                {
                    item.state.text = StrUtil.GetStr("未达成");
                    item.getTip.SetActive(false);
                    if (idxPre == -1) idxPre = i;
                }

                item.star.text = starReward.star.ToString();
            }
        }

        m_groupItem.AddSel(OnSelGroup, false);
        // Selection priority is: keep the current row during Fresh, else the first claimable row,
        // else the first unreached row, else the last row, which is the case when every row is
        // claimed.
        if (selCur == true)
        {
            m_groupItem.SetSel(m_groupItem.GetSel(), true);
        }
        else if (idx != -1)
        {
            m_groupItem.SetSel(idx, true);
        }
        else if (idxPre != -1)
        {
            m_groupItem.SetSel(idxPre, true);
        }
        else
        {
            m_groupItem.SetSel(m_groupItem.Count - 1, true);
        }

        // Shown as earned over total, for example "7/15".
        m_starCount.text = m_getStar + "/" + m_totalStar;
    }

    /// <summary>
    /// 选中
    /// </summary>
    public void OnSelGroup(UIItemEx itemEx, int idx)
    {
        MapNodePrototype node = MapNodePrototype.Get(m_info.parentId);
        List<LevelStarReward> nodes = node.starRewards;
        LevelStarReward starReward = nodes[idx];

        bool getState = GameData.instance.summoner.battleRecord.IsGetStarBox
            (node.id, idx);

        // Button states follow the list: 2 for claimed, 1 for not reached, 0 for claimable.
        if (getState == true)
        {
            m_get.SetState(2, true, true);
        }
        else if (starReward.star > m_getStar)
        {
            m_get.SetState(1, true, true);
        }
        else
        {
            m_get.SetState(0, true, true);
        }

        // The selected threshold's reward items fill the lower group, one icon per item.
        RewardData.Reward reward = RewardData.GetRewardAutoFillByID(starReward.rewardId);
        m_groupReward.SetGroupItemCount(reward.itemsList.Count);

        for (int i = 0; i < reward.itemsList.Count; i++)
        {
            UIItemIcon item = m_groupReward.GetItem<UIItemIcon>(i);
            item.Init(reward.itemsList[i].itemId, reward.itemsList[i].itemCnt, false, false, ItemTipsType.ItemSmallTips);
        }
    }

    public void OnGet(UIItemEx itemEx)
    {
        //请求领取
        int idx = m_groupItem.GetSel();
        // OnGet repeats the claimed and threshold checks for the selected row and shows a hint
        // instead of sending when the row cannot be claimed.
        MapNodePrototype node = MapNodePrototype.Get(m_info.parentId);
        List<LevelStarReward> nodes = node.starRewards;
        LevelStarReward starReward = nodes[idx];
        bool getState = GameData.instance.summoner.battleRecord.IsGetStarBox
            (node.id, idx);

        if (getState == true)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint
                (ClientCodeMessage.GetText("level_box_1", null), 0f);

            return;
        }
        else if (starReward.star > m_getStar)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint
                (ClientCodeMessage.GetText("level_box_2", starReward.star), 0f);

            return;
        }

        // Sends the node id and the selected box index to the level agent.
        MainThread.instance.nguiManager.levelAgent.SendStarReward(node.id, idx, 0);
    }
    #endregion
}
