/*
 * Drives the single-recharge activity page: a server message sets the static start and end times,
 * and UpdatePanel fills one ActivityOnceChargeItem per entry of
 * OperatingActivitiesAgent.onceChargeRewardDataList. updatePageShow then checks server time
 * against that window to show or hide the page, writes the countdown, and toggles the red dot
 * through CanGetReward. The times are static and `instance` is set by init, so other code can read
 * them without a page reference. OnceChargeInfo holds one reward tier's counters and its reward
 * JSON.
 */
using UnityEngine;
public class OnceChargeInfo
{
    public int id;
    public int haveGetNum;
    /// <summary>
    /// Counts the qualifying recharges made; a tier is claimable while this is greater than
    /// haveGetNum and haveGetNum is below limitGetNum.
    /// </summary>
    public int chargeRecordNum;
    public int limitGetNum;
    public int chargeMoney;
    /// <summary>
    /// Holds the JSON whose nested "rewardMap" object maps item ids to amounts, as read in
    /// ActivityOnceChargeItem.updateItem.
    /// </summary>
    public JSONObject rewardMap;
}


public class ActivityOnceCharge: ActivityPageBase
{
    /// <summary>
    /// Filled from server Java ticks in onReceiveOnceCharge; updatePageShow compares server time,
    /// not local time, against this window.
    /// </summary>
    public static System.DateTime startTime;
    public static System.DateTime endTime;
    int curHour;
    public UIItemExGroup m_group;
    public UIScrollView m_scrollView;
    public UIPanelOperatingActivities m_panel;
    public GameObject m_redPoint;
    public UILabel m_lbTimeShow;
    public UILabel m_lbTimeDesc;
    public static bool bEnd ;

    public static ActivityOnceCharge instance = null;
    public  void init()
    {
        instance = this;
    }
    public void UpdatePanel()
    {
        // Sizes the group to the list first, so GetItem(i) exists for every index in the loop
        // below.
        m_group.SetGroupItemCount(OperatingActivitiesAgent.onceChargeRewardDataList.Count);
        for (int i = 0; i < OperatingActivitiesAgent.onceChargeRewardDataList.Count; i++)
        {
            m_group.GetItem<ActivityOnceChargeItem>(i).updateItem(OperatingActivitiesAgent.onceChargeRewardDataList[i]); 
        }
        m_scrollView.ResetPosition();
        curHour = ServerTimeSynch.GetServerTime().Hour;
        updatePageShow();
    }
    public void updatePageShow()
    {
        System.DateTime nowTime = ServerTimeSynch.GetServerTime();

        // Outside the window or with no tiers, the list is emptied and the page hidden, and the
        // panel jumps to its first page so the hidden page is not left selected.
        if (nowTime < startTime || nowTime > endTime || OperatingActivitiesAgent.onceChargeRewardDataList.Count <= 0)
        {
            // Clearing here also makes CanGetReward return false, so the red dot at the end goes
            // off.
            OperatingActivitiesAgent.onceChargeRewardDataList.Clear();
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.OnceCharge, true);
            m_panel.selectFirstPage();
        }
        else
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.OnceCharge, false);
        }
        if (nowTime < startTime || nowTime > endTime)
        {
            m_lbTimeShow.text = string.Format("00:00:00");
            m_lbTimeDesc.text = StrUtil.GetStr("活动已结束");
            m_lbTimeShow.gameObject.SetActive(false);
        }
        else
        {
            m_lbTimeDesc.text = StrUtil.GetStr("活动剩余时间:");
            m_lbTimeShow.gameObject.SetActive(true);
            // Example: 1 day, 2 h, 3 min and 4 s left gives "1天02时03分04秒", with hours, minutes and
            // seconds padded to two digits.
            System.TimeSpan time = endTime - nowTime;
            m_lbTimeShow.text = StrUtil.GetStr("{0}天{1:D2}时{2:D2}分{3:D2}秒", time.Days, time.Hours, time.Minutes, time.Seconds);
        }
        m_redPoint.gameObject.SetActive(CanGetReward());
    }
    public static bool CanGetReward()
    {
        // Example: limitGetNum 3, chargeRecordNum 2, haveGetNum 2 is not claimable, because
        // nothing new has been recharged since the last claim.
        bool bCanGet = false;
        foreach (OnceChargeInfo info in OperatingActivitiesAgent.onceChargeRewardDataList)
        {
            if (info.haveGetNum < info.limitGetNum && info.haveGetNum < info.chargeRecordNum)
            {
                bCanGet = true;
                break;
            }
        }
        return bCanGet;
    }
    public void showPage()
    {
    }

    public void onReceiveOnceCharge(JSONObject jsonObject)
    {
        startTime = UIHelper.JavaTicks2DateTime(jsonObject.getLong("moneyUnqiueStartTime"));
        endTime = UIHelper.JavaTicks2DateTime(jsonObject.getLong("moneyUnqiueEndTime"));
        System.DateTime nowTime = ServerTimeSynch.GetServerTime();
        // Only shows or hides the page; the list, labels and red dot are refreshed later by
        // UpdatePanel.
        if(nowTime < startTime || nowTime > endTime)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.OnceCharge, true);
        }
        else
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.OnceCharge, false);
        }
    }
}
