/*
 * Runs the accumulated-recharge activity page: the server message gives the activity window, which
 * hides or shows the page, and the reward rows come from
 * OperatingActivitiesAgent.rechargeAccumulatedDataList through ItemListTemplate callbacks.
 * updateEndTime runs the base countdown, whose lateHideDo override hides the page and selects the
 * first page after the activity ends. Claims are handled by the base onReceiveGetReward.
 */
using UnityEngine;

public class ActivityRechargeAccumulated : ActivityPageBase
{
    public ItemListTemplate rechargeAccumulatedList;
    public UILabel m_lblRechargeAccumulatedTime;
    public UILabel m_lblRechargeAccumulatedCanGetCount;
    public GameObject m_objRechargeAccumulatedCanGetCount;
    public UIPanelOperatingActivities m_panel;

    /// <summary>
    /// Raw Java-tick values from the server, kept so updateEndTime can pass them to the base
    /// updateTime.
    /// </summary>
    long moneyTotalStartTime;
    long moneyTotalEndTime;
    public void init()
    {
        if (rechargeAccumulatedList != null)
        {
            rechargeAccumulatedList.init(canShowNextRechargeAccumulatedItem, setRechargeAccumulatedItem);

        }
    }

    public void onReceiveRechargeAccumulated(JSONObject jsonContent)
    {
        moneyTotalStartTime = jsonContent.getLong("moneyTotalStartTime");
        moneyTotalEndTime = jsonContent.getLong("moneyTotalEndTime");
        System.DateTime endTimeDate = UIHelper.JavaTicks2DateTime(moneyTotalEndTime);
        // Only the end time is checked here; once it has passed, the page is hidden and the method
        // returns before the badge update.
        if (ServerTimeSynch.GetServerTime() > endTimeDate)
        {
            if (m_panel != null)
            {
                m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.RechargeAccumulation, true);
            }
            return;
        }
        else
        {
            if (m_panel)
            {
                m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.RechargeAccumulation, false);
            }
        }
        updateCanGetCount(OperatingActivitiesAgent.rechargeAccumulatedDataList, m_objRechargeAccumulatedCanGetCount, m_lblRechargeAccumulatedCanGetCount);
    }
    /// <summary>
    /// Each call after the end advances the base lateHide counter, so the page hides only after
    /// repeated calls.
    /// </summary>
    public void updateEndTime()
    {
        updateTime(m_lblRechargeAccumulatedTime, moneyTotalStartTime, moneyTotalEndTime);
    }

    /// <summary>
    /// Called by updateTime; moving to the first page stops the hidden page from staying selected.
    /// </summary>
    protected override void lateHideDo()
    {
        base.lateHideDo();
        if (m_panel)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.RechargeAccumulation, true);
            m_panel.selectFirstPage();
        }
    }
    public void receiveGetReward()
    {
        onReceiveGetReward(rechargeAccumulatedList, OperatingActivitiesAgent.rechargeAccumulatedDataList, m_lblRechargeAccumulatedCanGetCount, m_objRechargeAccumulatedCanGetCount);
    }
    public void updatePage()
    {
        if (rechargeAccumulatedList != null)
        {
            rechargeAccumulatedList.updateItem();
        }
    }
    bool canShowNextRechargeAccumulatedItem()
    {
        return rechargeAccumulatedList.currentItemIndex < OperatingActivitiesAgent.rechargeAccumulatedDataList.Count;
    }
    void setRechargeAccumulatedItem(GameObject go)
    {
        // Reads the entry one below currentItemIndex, which pairs with the bound in
        // canShowNextRechargeAccumulatedItem.
        int index = rechargeAccumulatedList.currentItemIndex - 1;
        ActivitiesPresentItem item = go.GetComponent<ActivitiesPresentItem>();
        if (item != null)
        {
            item.init(OperatingActivitiesAgent.rechargeAccumulatedDataList[index], this);
        }
    }
}
