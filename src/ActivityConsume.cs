/*
 * Consume activity page. The server's time window decides whether the page is shown. Reward rows
 * come from OperatingActivitiesAgent.consumeRewardDataList and are rendered as
 * ActivitiesPresentItem rows by the two list callbacks. updateConsumeCount adds new spending to
 * every row's progress locally and refreshes the can-get counter. lateHideDo hides the page and
 * returns the panel to its first page.
 */
using System;
using UnityEngine;

public class ActivityConsume : ActivityPageBase
{
    public ItemListTemplate consumeRewardList;

    public UILabel m_lblConsumeRewardTime;
    
    public UILabel m_lblConsumeCanGetCount;
    public GameObject m_objConsumeCanGetCount;

    public UIPanelOperatingActivities m_panel;

    /// <summary>
    /// Raw server tick values, kept for updateTime.
    /// </summary>
    long consumeTotalStartTime;
    long consumeTotalEndTime;

    public void init()
    {
        if (consumeRewardList != null)
        {
            consumeRewardList.init(canShowNextConsumeRewardItem, setConsumeRewardItem);
        }
    }

    public void onReceiveConsumeReward(JSONObject jsonContent)
    {
        this.consumeTotalStartTime = jsonContent.getLong("consumeTotalStartTime");
        this.consumeTotalEndTime = jsonContent.getLong("consumeTotalEndTime");

        System.DateTime endDate = UIHelper.JavaTicks2DateTime(consumeTotalEndTime);
        // Past the end the page hides and returns early, so the can-get counter is left as it was.
        if (ServerTimeSynch.GetServerTime() > endDate)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.Consume, true);
            return;
        }

        if (m_panel)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.Consume,false);
        }

        updateCanGetCount(OperatingActivitiesAgent.consumeRewardDataList, m_objConsumeCanGetCount, m_lblConsumeCanGetCount);
    }
    
    public void receiveGetReward()
    {
        onReceiveGetReward(consumeRewardList, OperatingActivitiesAgent.consumeRewardDataList,
            m_lblConsumeCanGetCount, m_objConsumeCanGetCount);
    }

    public void updatePage()
    {
        if (consumeRewardList != null)
        {
            consumeRewardList.updateItem();
        }
    }
    public void updateEndTime()
    {
        updateTime(m_lblConsumeRewardTime, consumeTotalStartTime, consumeTotalEndTime);
    }

    protected override void lateHideDo()
    {
        base.lateHideDo();
        if(m_panel)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.Consume, true);
            m_panel.selectFirstPage();
        }
    }

    public void updateConsumeCount(int nCount)
    {
        for (int i = 0; i < OperatingActivitiesAgent.consumeRewardDataList.Count; i++)
        {
            // Adds to every row, e.g. rows at 100 with nCount 50 all reach 150; rows are not
            // re-rendered here, which updatePage does.
            OperatingActivitiesAgent.consumeRewardDataList[i].count += nCount;
        }
        updateCanGetCount(OperatingActivitiesAgent.consumeRewardDataList, m_objConsumeCanGetCount, m_lblConsumeCanGetCount);
    }

    bool canShowNextConsumeRewardItem()
    {
        // setConsumeRewardItem reads this same index minus one, so it expects the template to
        // advance it between the calls; with 3 rows, indexes 0, 1 and 2 pass here and map to rows
        // 0, 1 and 2.
        return consumeRewardList.currentItemIndex < OperatingActivitiesAgent.consumeRewardDataList.Count;
    }

    void setConsumeRewardItem(GameObject go)
    {
        var index = consumeRewardList.currentItemIndex - 1;
        var activitiesPresentItem = go.GetComponent<ActivitiesPresentItem>();
        if (activitiesPresentItem != null)
        {
            // Passing this page lets the row set gettingRewardId when claiming.
            activitiesPresentItem.init(OperatingActivitiesAgent.consumeRewardDataList[index], this);
        }
    }
}
