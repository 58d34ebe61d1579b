/*
 * A notice filled either from a server JSON message or directly through SetNotice. Both paths
 * start in the playing state and record the last-end time as now. The JSON endDate is converted
 * with UIHelper.JavaTicks2DateTime.
 */
using System;
using UnityEngine;

public class ServerNoticeData : NoticeBase
{
    private long m_endTime;

    public ServerNoticeData()
    {
    }

    public bool PraseNotice(JSONObject jObj)
    {
        this.m_content = jObj.getString("content");
        this.m_interval = jObj.getInt("playInterval");
        this.m_endTime = jObj.getLong("endDate");
        this.m_endDate = UIHelper.JavaTicks2DateTime(this.m_endTime);
        this.m_isPlayingNotice = true;
        this.m_lastNoticeEndTime = Time.realtimeSinceStartup;
        return true;
    }

    public void SetNotice(string content, int interval, DateTime endDate)
    {
        this.m_content = content;
        this.m_interval = interval;
        this.m_endDate = endDate;
        this.m_isPlayingNotice = true;
        this.m_lastNoticeEndTime = Time.realtimeSinceStartup;
    }
}
