/*
 * Holds the reward-tier data and page for the combat-power activity. showPage requests
 * FIGHT_REWARD, and UpdatePanel fills one ActivityFightCompareItem per entry of
 * OperatingActivitiesAgent.fightCompareDataList. A red marker shows while any tier is claimable.
 * The page stays after timeLimitEndDate while unclaimed rewards remain, and is hidden once that
 * time has passed and no entry has bCanGet. updateEndTime is polled for the countdown; after the
 * end it re-requests data once per hour change and re-checks visibility three seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// One reward tier. reachType 2 makes the item show a current/target count against fight. Each
/// rewardList entry holds fields separated by '|' that feed the item icon.
/// </summary>
public class FightCompareInfo
{
    public int id;
    public string desc;
    public int reachType;
    public int fight;
    public string rewardID;
    public int stage1;
    public int stage2;

    /// <summary>
    /// bCanGet marks a claimable tier; haveReward marks one already claimed and takes precedence in
    /// the item's display.
    /// </summary>
    public bool bCanGet;
    public bool haveReward;
    public List<string> rewardList;
}

public class ActivityFightCompare : ActivityPageBase
{
    public UILabel m_lbTimeShow;
    public UILabel m_lbTimeDesc;
    public static DateTime timeLimitEndDate;
    public UIPanelOperatingActivities m_panel;
    /// <summary>
    /// Hour of the last fill or request; hourly re-requests after the end compare against it.
    /// </summary>
    int curHour;
    public UILabel m_lbFightCanGetCount;
    public GameObject m_objFightCanGetCount;
    public UIItemExGroup m_group;
    public UIScrollView m_scrollView;
    public static bool bEnd = false;

    public static ActivityFightCompare instance = null;

    public void init()
    {
        instance = this;
    }

    public void UpdatePanel()
    {
        m_group.SetGroupItemCount(OperatingActivitiesAgent.fightCompareDataList.Count);
        bool bCanGetFightReward = false;
        for (int i = 0; i < OperatingActivitiesAgent.fightCompareDataList.Count; ++i)
        {
            m_group.GetItem<ActivityFightCompareItem>(i).updateItem(OperatingActivitiesAgent.fightCompareDataList[i]);
            if (OperatingActivitiesAgent.fightCompareDataList[i].bCanGet)
            {
                bCanGetFightReward = true;
            }
        }

        // The count label is always hidden; only the marker object shows whether anything is
        // claimable.
        m_lbFightCanGetCount.gameObject.SetActive(false);
        m_objFightCanGetCount.gameObject.SetActive(bCanGetFightReward);
        curHour = ServerTimeSynch.GetServerTime().Hour;

        m_scrollView.ResetPosition();

        // Runs the visibility check right after filling, so an ended activity with nothing to
        // claim is hidden at once.
        updatePageShow();
    }

    public void showPage()
    {
        JSONObject jsonContent = new JSONObject();
        Packet packet = new Packet(NetCmd.FIGHT_REWARD, (byte)NetType.BUSI_SERVER, jsonContent);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    public void updateRedPoint()
    {
        m_lbFightCanGetCount.gameObject.SetActive(false);
        m_objFightCanGetCount.gameObject.SetActive(false);
        bool bCanGetFightReward = false;
        for (int i = 0; i < OperatingActivitiesAgent.fightCompareDataList.Count; ++i)
        {
            if (OperatingActivitiesAgent.fightCompareDataList[i].bCanGet)
            {
                m_objFightCanGetCount.gameObject.SetActive(true);
                bCanGetFightReward = true;
                break;
            }
        }

        DateTime now = ServerTimeSynch.GetServerTime();
        // Both conditions are needed: after the end the page stays while a reward can still be
        // claimed.
        if (now > timeLimitEndDate && !bCanGetFightReward)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.FightReward, true);
        }
    }

    public void updateEndTime()
    {
        DateTime now = ServerTimeSynch.GetServerTime();
        if (now > timeLimitEndDate)
        {
            m_lbTimeShow.text = string.Format("00:00:00");
            m_lbTimeDesc.text = StrUtil.GetStr("活动已结束");
            m_lbTimeShow.gameObject.SetActive(false);
            bEnd = true;
            // The request goes out and the hour is stored together, so only one request is sent
            // per hour change.
            if (curHour != now.Hour)
            {
                showPage();
                curHour = now.Hour;

                StartCoroutine(wateUpdate());
            }
        }
        else
        {
            m_lbTimeDesc.text = StrUtil.GetStr("活动剩余时间:");
            m_lbTimeShow.gameObject.SetActive(true);
            TimeSpan offset = timeLimitEndDate - now;
            // For example, 2 days 4 h 5 min 9 s left shows 2 days, 04 h, 05 min and 09 s.
            m_lbTimeShow.text = StrUtil.GetStr("{0}天{1:D2}时{2:D2}分{3:D2}秒", offset.Days, offset.Hours, offset.Minutes, offset.Seconds);
        }
    }

    IEnumerator wateUpdate()
    {
        // Waits three seconds after the hourly request, then re-checks visibility against whatever
        // list is held at that time.
        yield return new WaitForSeconds(3);
        updatePageShow();
    }

    public void updatePageShow()
    {
        DateTime now = ServerTimeSynch.GetServerTime();
        if (now > timeLimitEndDate)
        {
            bool bCanGetFightRw = false;
            for (int i = 0; i < OperatingActivitiesAgent.fightCompareDataList.Count; ++i)
            {
                if (OperatingActivitiesAgent.fightCompareDataList[i].bCanGet)
                {
                    bCanGetFightRw = true;
                    break;
                }
            }

            if (!bCanGetFightRw)
            {
                // Selecting the first page moves the panel off this newly hidden page.
                m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.FightReward, true);
                m_panel.selectFirstPage();
            }
        }
    }
}
