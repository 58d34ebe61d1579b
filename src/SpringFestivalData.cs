/*
 * Holds the client copy of the activity: a list of rings, each with its sub-tasks, plus start and
 * end times and a red-flag value. Init rebuilds the list from the full server reply, and InitPush
 * updates only the times and the flag. Both end by showing or hiding the main-city flag. The Chage
 * methods patch one ring or sub-task found by id, and IsCanGetMission reads those states to decide
 * whether a ring can be claimed. States are plain integers that the agent and the panels
 * interpret.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpringFestivalData
{
    /// <summary>
    /// Stays at the DateTime default until InitPush runs. Until then IsShowIcon(bool) hides the
    /// icon unless isShowIcon is true.
    /// </summary>
    public DateTime m_timeEnd;
    public DateTime m_starTime;

    /// <summary>
    /// Set from the push's red value. Besides driving the flag, it keeps the icon visible after
    /// m_timeEnd has passed.
    /// </summary>
    public bool isShowIcon;
    private bool showIcon;

    public class springMission
    {
        public string m_id;
        public int state;
        public bool isEnd;
        public List<springOneMisson> listOne = new List<springOneMisson>();
    }

    public class springOneMisson
    {
        public string m_id;
        public int state;
        public string m_progress;
    }

    public List<springMission> m_springMissionList = new List<springMission>();

    public void Init(JSONArray json)
    {
        // Clearing first makes each Init a full replace. Ring order then follows the reply's array
        // order, which the panel uses as its ring index.
        m_springMissionList.Clear();
        for (int i = 0; i < json.Count(); i++)
        {
            JSONObject obj = json.getJSONObject(i);
            springMission spring = new springMission();
            spring.m_id = obj.getString("taskId");
            spring.isEnd = obj.getBoolean("isEnd");
            spring.state = obj.getInt("springTaskState");
            JSONArray arry = obj.getJSONArray("sigleTaskInfos");

            for (int j = 0; j < arry.Count(); j++)
            {
                springOneMisson one = new springOneMisson();
                JSONObject x = arry.getJSONObject(j);

                one.m_id = x.getString("sigleTaskId");
                one.m_progress = x.getString("schedule");
                one.state = x.getInt("state");
                if (!spring.listOne.Contains(one))
                {
                    spring.listOne.Add(one);
                }
            }

            if (!m_springMissionList.Contains(spring))
            {
                m_springMissionList.Add(spring);
            }
        }

        // Only the flag is refreshed here; the times and isShowIcon come from InitPush.
        IsShowFlag();
    }

    public void InitPush(JSONObject obj)
    {
        long m_endTime = obj.getLong("time");
        isShowIcon = obj.getBoolean("red");
        // Both times arrive as Java-style tick values and are converted with UIHelper.
        m_timeEnd = UIHelper.JavaTicks2DateTime(m_endTime);
        m_starTime = UIHelper.JavaTicks2DateTime(obj.getLong("startTime"));

        IsShowFlag();
    }

    /// <summary>
    /// Hides the icon when the end has passed without the red flag, or before the start. For
    /// example, with isShowIcon true and the time past m_timeEnd but after m_starTime, it still
    /// returns true.
    /// </summary>
    public bool IsShowIcon(bool isFirst)
    {
        DateTime timeNow = ServerTimeSynch.GetServerTime();

        if (!isShowIcon && timeNow >= m_timeEnd)
        {
            return false;
        }

        if(timeNow<m_starTime)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sets showIcon by the end-time rule only, without checking the start time. Both branches then
    /// ask the main city to re-check the icon.
    /// </summary>
    public void IsShowIcon()
    {
        DateTime timeNow = ServerTimeSynch.GetServerTime();

        if (!isShowIcon && timeNow >= m_timeEnd)
        {
            showIcon = false;
            MainThread.instance.nguiManager.mainCityAgent.CheckShow(SystemManager.SystemEnum.ChunJieLinkBag);
        }
        else
        {
            showIcon = true;
            MainThread.instance.nguiManager.mainCityAgent.CheckShow(SystemManager.SystemEnum.ChunJieLinkBag);
        }
    }

    public void IsShowFlag()
    {
        if (isShowIcon)
        {
            MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.ChunJieLinkBag);
        }
        else
        {
            MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.ChunJieLinkBag);
        }
    }

    /// <summary>
    /// Returns the first ring whose id matches, or null when none does.
    /// </summary>
    public springMission ReturnMissionInfo(string id)
    {
        springMission mission = null;
        for (int i = 0; i < m_springMissionList.Count; i++)
        {
            if (m_springMissionList[i].m_id == id)
            {
                mission = m_springMissionList[i];
                break;
            }
        }
        return mission;
    }

    /// <summary>
    /// Updates every ring with this id; an unknown id changes nothing.
    /// </summary>
    public void ChageMissionState(string id,int state)
    {
        for (int i = 0; i < m_springMissionList.Count;i++)
        {
            if (m_springMissionList[i].m_id == id)
            {
                m_springMissionList[i].state = state;
            }
        }
    }

    /// <summary>
    /// Sets the state of each matching sub-task in each matching ring. Progress is overwritten only
    /// when a non-empty string is passed, so the default null keeps the old progress.
    /// </summary>
    public void ChageOneMissionState(string huan,string id, int state, string progree = null)
    {
        for (int i = 0; i < m_springMissionList.Count; i++)
        {
            if (m_springMissionList[i].m_id == huan)
            {
                for (int j = 0; j < m_springMissionList[i].listOne.Count; j++)
                {
                    if (m_springMissionList[i].listOne[j].m_id == id)
                    {
                        m_springMissionList[i].listOne[j].state = state;

                        if (!string.IsNullOrEmpty(progree))
                        {
                            m_springMissionList[i].listOne[j].m_progress = progree;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same lookup as ChageOneMissionState but changes only the progress.
    /// </summary>
    public void ChageOneMissionProgess(string huan, string id,  string progree = null)
    {
        for (int i = 0; i < m_springMissionList.Count; i++)
        {
            if (m_springMissionList[i].m_id == huan)
            {
                for (int j = 0; j < m_springMissionList[i].listOne.Count; j++)
                {
                    if (m_springMissionList[i].listOne[j].m_id == id )
                    {
                        if (!string.IsNullOrEmpty(progree))
                        {
                            m_springMissionList[i].listOne[j].m_progress = progree;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when every sub-task is at state 2, and also true for a ring with no sub-tasks.
    /// </summary>
    public bool IsCanGetMission(string id)
    {
        springMission mission =  ReturnMissionInfo(id);

        for (int i = 0; i < mission.listOne.Count; i++)
        {
            if (mission.listOne[i].state != 2)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Scans rings in order and stops at the first one in state 2 or the first sub-task in state 1.
    /// </summary>
    private bool HaveJobGet()
    {
        for(int i=0;i<m_springMissionList.Count;i++)
        {
            if (m_springMissionList[i].state == 2)
            {
                return true;
            }

            for (int j = 0; j < m_springMissionList[i].listOne.Count; j++)
			{
                if (m_springMissionList[i].listOne[j].state == 1)
                {
                    return true;
                }
			}
        }

        return false;
    }
}
