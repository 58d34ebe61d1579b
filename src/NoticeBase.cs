/*
 * Shared timing state for repeating notices. After a play ends, SetNoticeEndTime starts a
 * real-time wait. IsTimeNotice reports true once the interval has elapsed. IsEndDate retires
 * notices that have no interval or whose end has passed on server time.
 */
using System;
using UnityEngine;

public abstract class NoticeBase
{
    public string m_content;
    protected DateTime m_endDate;
    protected int m_interval;
    protected bool m_isPlayingNotice = true;
    protected float m_lastNoticeEndTime;

    protected NoticeBase()
    {
    }

    public bool IsOnce()
    {
        return ((this.m_interval <= 0) ? true : false);
    }

    public void SetNoticeEndTime()
    {
        this.m_isPlayingNotice = false;
        this.m_lastNoticeEndTime = Time.realtimeSinceStartup;
    }

    public bool IsTimeNotice()
    {
        // Fires once per wait. For example, with interval 60 and a play ending at 100 s, this
        // returns true after 160 s, then false until SetNoticeEndTime runs again.
        if (!this.m_isPlayingNotice && (Time.realtimeSinceStartup > (this.m_lastNoticeEndTime + this.m_interval)))
        {
            this.m_isPlayingNotice = true;
            return true;
        }
        return false;
    }

    public bool IsEndDate()
    {
        return (((this.m_interval <= 0) || (ServerTimeSynch.GetServerTime() >= this.m_endDate)) ? true : false);
    }
}
