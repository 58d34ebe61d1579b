/*
 * Drives an activity tab and a small timer label. UpdatePanel fills an item grid from a configured
 * reward, then reads the date window of entry 3 into dataInfo. If the server time lies inside that
 * window, it starts a countdown. updatePageShow and CheckAttentionShow decide the tab's visibility
 * from a config flag and that same window. dataInfo is shared state: it is set by UpdatePanel or
 * updatePageShow and read by UpTime and CheckAttentionShow, so one of the first two must run
 * before the date checks apply. UIDoubleTime is a separate component that shows or hides its own
 * object depending on whether a double-reward activity of its type is running.
 */
using UnityEngine;
using System;

public class UIAttentionPanel : ActivityPageBase
{
    /// <summary>
    /// Set only by init; until some panel's init runs it stays null, and a later init overwrites
    /// it.
    /// </summary>
    public static UIAttentionPanel instance;
    public UIPanelOperatingActivities m_panel;
    public UIItemExGroup m_itemGroup;
    public UIScrollView m_scrollView;
    public UITimeCountDown m_time;
    SpringDropConfig.SpringOpenDate dataInfo;

    public void init()
    {
        instance = this;
    }
    public void UpdatePanel()
    {
        RewardData.Reward reward = RewardData.GetRewardByID(ConfigBussness.instance.attentionRewardId);
        if (reward != null)
        {
            // Sizes the group to the reward's item count before indexing, so every GetItem(i)
            // below that count has a slot; for a missing reward the grid keeps its previous items.
            m_itemGroup.SetGroupItemCount(reward.itemsList.Count);
            for (int i = 0; i < reward.itemsList.Count; i++)
            {
                UIItemIcon icon = m_itemGroup.GetItem<UIItemIcon>(i);
                icon.Init(reward.itemsList[i].itemId, reward.itemsList[i].itemCnt, false, false, ItemTipsType.ItemSmallTips);
            }
        }

        m_scrollView.ResetPosition();
        // With no entry 3, returns before UpTime, so no countdown is started and any earlier one
        // is left as it was.
        dataInfo = SpringDropConfig.RetrunSpringInfo(3);
        if (dataInfo == null)
        {
            return;
        }
        UpTime();
    }

    private void UpTime()
    {
        DateTime time = ServerTimeSynch.GetServerTime();
        DateTime end = dataInfo.m_endDate;
        DateTime start = dataInfo.m_startDate;
        // Both bounds are strict, so at exactly the start or end time no countdown starts.
        if (time > start && time < end)
        {
            // When the countdown finishes, this page is hidden and the first page is selected.
            m_time.Init(end, () => { this.EndTime(); }, "[FFFFFF]");
        }
    }

    /// <summary>
    /// 图标落幕
    /// </summary>
    private void EndTime()
    {
        m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.Attention, true);
        m_panel.selectFirstPage();
    }

    public void updatePageShow()
    {
        dataInfo = SpringDropConfig.RetrunSpringInfo(3);
        if (dataInfo == null)
        {
            return;
        }
        DateTime time = ServerTimeSynch.GetServerTime();
        // These bounds are inclusive, unlike UpTime: at exactly the start or end time the tab
        // stays visible but gets no countdown.
        if (ConfigBussness.instance.isOpenAttention == false || time < dataInfo.m_startDate || time > dataInfo.m_endDate)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.Attention, true);
            m_panel.selectFirstPage();
        }
    }

    public void OnReciveAttentionInfo(JSONObject jsonObject)
    {
    }

    /// <summary>
    /// 检测关注功能是否开启
    /// </summary>
    public void CheckAttentionShow()
    {
        // Hides the Attention tab when the config flag is off or the server time is outside its
        // dates (read by updatePageShow), as updatePageShow does; otherwise shows it.
        DateTime time = ServerTimeSynch.GetServerTime();
        // While dataInfo is still null, only the config flag decides visibility.
        if (!ConfigBussness.instance.isOpenAttention || (dataInfo != null && (time < dataInfo.m_startDate || time > dataInfo.m_endDate)))
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.Attention, true);
        }
        else
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.Attention, false);
        }
    }
}
//临时品质活动加成


public class UIDoubleTime : MonoBehaviour
{
    //更新时间ui
    public UILabel m_lbTime;
    public DoubleType m_type;

    void Update()
    {
        // Runs every frame, but Unity stops calling Update once the object is inactive, so after
        // hiding itself only setType can show it again.
        if (ActivityDoubleReward.haveActivity(m_type))
        {
            m_lbTime.text = ActivityDoubleReward.getTimeStr();
            
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void setType(DoubleType actType)
    {
        m_type = actType;
        if (ActivityDoubleReward.haveActivity(m_type))
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
