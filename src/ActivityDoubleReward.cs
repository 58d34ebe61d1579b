/*
 * Drives the double-reward activity page. It requests the reward list from the server and fills
 * one ActivityDoubleRewardItem per entry in OperatingActivitiesAgent.doubleRewardDataList. It
 * hides the page once server time leaves the shared startTime–endTime window. The static
 * doubleActivityMap lets IsDoubleRewardLevel and haveActivity answer whether a level currently
 * earns double rewards without a page instance. updateEndTime is meant to be polled: it refreshes
 * item countdowns, re-requests data when the hour changes, and clears the shared list and map on
 * expiry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityDoubleReward : ActivityPageBase
{
    /// <summary>
    /// Bounds of the activity window, shared by the page, its items and getTimeStr; getTimeStr
    /// counts both endpoints as inside the window.
    /// </summary>
    public static DateTime startTime;
    public static DateTime endTime;
    public UIItemExGroup m_group;
    public UIScrollView m_scrollView;
    public static ActivityDoubleReward instance;
    public UIPanelOperatingActivities m_panel;
    public GameObject m_redPoint;

    /// <summary>
    /// Counts UpdatePanel calls since the last ResetOpenCnt; IsHasRedFlag keeps the red point only
    /// while this is below 2.
    /// </summary>
    static int m_hasOpenCnt = 0;

    /// <summary>
    /// Only key presence is read here, through haveActivity; the bool values are never checked.
    /// </summary>
    public static Dictionary<DoubleType, bool> doubleActivityMap = new Dictionary<DoubleType, bool>();

    public static void ResetOpenCnt()
    {
        m_hasOpenCnt = 0;
    }

    public void init()
    {
        instance = this;
    }

    public void updatePageShow()
    {
        DateTime now = ServerTimeSynch.GetServerTime();
        // Hides the page when the window has not started, has passed, or the list is empty. The
        // list and map are cleared too, so haveActivity reports false afterwards.
        if (now < startTime || now > endTime || OperatingActivitiesAgent.doubleRewardDataList.Count <= 0)
        {
            OperatingActivitiesAgent.doubleRewardDataList.Clear();
            doubleActivityMap.Clear();
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.DoubleReward, true);
        }
        else
        {
            if (IsHasRedFlag())
            {
                m_redPoint.gameObject.SetActive(true);
            }
            else
            {
                m_redPoint.gameObject.SetActive(false);
            }
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.DoubleReward, false);
        }
    }

    public static void getDoubleRewardData(object p = null)
    {
        JSONObject jsonContent = new JSONObject();
        Packet packet = new Packet(NetCmd.ACTIVITY_DOUBLE_ACT, (byte)NetType.BUSI_SERVER, jsonContent);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    /// <summary>
    /// Hour of the last data request or panel fill; updateEndTime compares it with the current hour
    /// so it re-requests at most once per hour.
    /// </summary>
    int curHour;
    public void updateEndTime()
    {
        for (int i = 0; i < m_group.m_itemExList.Count; ++i)
        {
            m_group.GetItem<ActivityDoubleRewardItem>(i).updateTime();
        }

        DateTime now = ServerTimeSynch.GetServerTime();
        if (curHour != now.Hour)
        {
            getDoubleRewardData();
            curHour = now.Hour;
        }

        // On expiry the page is hidden and the panel moves to its first page, so the player is not
        // left on a hidden page.
        if (now > endTime || now < startTime)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.DoubleReward, true);
            OperatingActivitiesAgent.doubleRewardDataList.Clear();
            doubleActivityMap.Clear();
            m_panel.selectFirstPage();
        }
    }


    public void UpdatePanel()
    {
        m_group.SetGroupItemCount(OperatingActivitiesAgent.doubleRewardDataList.Count);
        for (int i = 0; i < OperatingActivitiesAgent.doubleRewardDataList.Count; ++i)
        {
            m_group.GetItem<ActivityDoubleRewardItem>(i).updateItem(OperatingActivitiesAgent.doubleRewardDataList[i]);
        }

        // Incremented before the red-flag check, so the first fill still shows the red point
        // (count 1 < 2) and the second fill hides it (count 2).
        m_hasOpenCnt++;
        if (IsHasRedFlag())
        {
            m_redPoint.gameObject.SetActive(true);
        }
        else
        {
            m_redPoint.gameObject.SetActive(false);
        }

        m_scrollView.ResetPosition();
        // Starts the hourly comparison from the fill time, so the next updateEndTime poll does not
        // re-request at once.
        curHour = ServerTimeSynch.GetServerTime().Hour;
    }

    public bool IsHasRedFlag()
    {
        if (OperatingActivitiesAgent.doubleRewardDataList.Count > 0 && m_hasOpenCnt < 2)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool IsDoubleRewardLevel(MapLevelInfo levelInfo)
    {
        DoubleType actType = DoubleType.NONE;
		// The adventure-back flag wins over the level type and maps to SEEK. A level type not
		// listed leaves NONE, which counts only if the map holds a NONE key.
		if(NGUIManager.instance.adventureAgent.isAdventureBack)
		{
			actType = DoubleType.SEEK;
		}else if (levelInfo.levelType == MapLevelInfo.LevelType.Play_Jinbi)
        {
            actType = DoubleType.ROBGOLD;
        }
        else if (levelInfo.levelType == MapLevelInfo.LevelType.FriendTeam)
        {
            actType = DoubleType.TEAM;
        }
        else if (levelInfo.levelType == MapLevelInfo.LevelType.Play_XiaoLong)
        {
            actType = DoubleType.FLAGON;
        }
        else if (levelInfo.levelType == MapLevelInfo.LevelType.SeekAdventure)
        {
            actType = DoubleType.SEEK;
        }
        else if (levelInfo.levelType == MapLevelInfo.LevelType.Fuwen)
        {
            actType = DoubleType.ROBRUNE;
        }
        else if (levelInfo.levelType == MapLevelInfo.LevelType.ChaoShenZhiLu)
        {
            actType = DoubleType.GOLDROAL;
        }
        return ActivityDoubleReward.haveActivity(actType);
    }

    public static bool haveActivity(DoubleType actType)
    {
        return doubleActivityMap.ContainsKey(actType);
    }

    public static string getTimeStr()
    {
        DateTime now = ServerTimeSynch.GetServerTime();
        if (now <= endTime && now >= startTime)
        {
            string str = StrUtil.GetStr("剩余：");
            // Shows the two largest units. For example, 1 day 3 h left gives days plus "03" hours;
            // 0 days 2 h 5 min gives "02" hours and "05" minutes; under an hour gives minutes and
            // seconds.
            TimeSpan offset = endTime - now;
            if (offset.Days > 0)
            {
                str += StrUtil.GetStr("{0}天{1:D2}时", offset.Days, offset.Hours);
            }
            else if (offset.Hours > 0)
            {
                str += StrUtil.GetStr("{0:D2}时{1:D2}分", offset.Hours, offset.Minutes);
            }
            else
            {
                str += StrUtil.GetStr("{0:D2}分{1:D2}秒", offset.Minutes, offset.Seconds);
            }
            return str;
        }
        return StrUtil.GetStr("活动结束");
    }
}
