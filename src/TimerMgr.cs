/*
 * Millisecond timer scheduler with pooled Timer objects. Registered timers go into a list and an
 * id map. Each check_timer call sorts the list by due time when it has changed, removes up to 10
 * due timers, runs their callbacks, then either reschedules or releases each one. Cancelling
 * removes a timer from both collections at once. Time comes from the injected delegate, or from
 * unscaled game time in milliseconds by default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PackTool;

public class TimerMgr
{
    /// <summary>
    /// Id 0 is never handed out and means "no timer".
    /// </summary>
    public const int invalid = 0;

    public class Timer
    {
        public int id = 0;
        public long lastTime = 0;
        public long intervalTime = 0;
        /// <summary>
        /// A timer is marked cancelled when released, so a copy still held in the batch is skipped.
        /// </summary>
        public bool bCannel = false;
        /// <summary>
        /// Remaining runs; it is decremented before each callback and the timer is rescheduled only
        /// while it stays above 0, so any value of 1 or less fires once.
        /// </summary>
        public int num = 0;
        public TimerFun fun = null;
        public object p = null;
        public void Release()
        {
            id = 0;
            lastTime = 0;
            intervalTime = 0;
            num = 0;
            fun = null;
            p = null;
        }
    }

    public delegate long GetCurrentTime();
    private GetCurrentTime mCurrentTime = null;

    List<Timer> m_timerList = new List<Timer>();
    Dictionary<int, Timer> m_timerMap = new Dictionary<int, Timer>();

    int m_timerid = 0;
    bool m_bDirty = false;

    public TimerMgr(GetCurrentTime time = null)
    {
        if (time == null)
        {
            mCurrentTime = GetDefaultCurrentTime;
        }
        else
        {
            mCurrentTime = time;
        }
    }

    private static long GetDefaultCurrentTime()
    {
        // Unscaled time, so timers are not affected by Time.timeScale.
        return (long)(Time.unscaledTime * 1000);
    }

    public delegate void TimerFun(object p);
    public int register_timer(long intervalTime, int num, TimerFun fun, object p)
    {
        // The first call comes one interval from now.
        return register_timer(mCurrentTime() + intervalTime, intervalTime, num, fun, p);
    }
    public int register_timer(long starttime, long intervalTime, int num, TimerFun fun, object p)
    {
        if (fun == null) return invalid;

        var timer = Buff<Timer>.instance.Get();
        timer.intervalTime = intervalTime;
        timer.lastTime = starttime;
        timer.num = num;
        timer.fun = fun;
        timer.p = p;
        timer.bCannel = false;
        // If the counter wraps, 0 is skipped so it stays reserved for invalid.
        if (++m_timerid == 0) m_timerid++;
        timer.id = m_timerid;
        addTimer(timer);
        return timer.id;
    }

    /// <summary>
    /// Clears the caller's id through ref, so a second cancel with the same variable returns false.
    /// </summary>
    public bool cannel_timer(ref int timerid)
    {
        if (timerid == invalid) return false;
        Timer temp = null;
        if (!m_timerMap.TryGetValue(timerid, out temp)) return false;

        RelaseTimer(temp);
        m_timerMap.Remove(timerid);
        // Removed from the list right away, so a cancelled timer is not collected by check_timer.
        m_timerList.Remove(temp);

        timerid = invalid;
        return true;
    }

    private void RelaseTimer(Timer timer)
    {
        timer.bCannel = true;
        timer.fun = null;
        timer.p = null;
        timer.Release();
        Buff<Timer>.instance.Free(timer);
    }

    public void Release()
    {
        foreach (var pair in m_timerMap)
        {
            RelaseTimer(pair.Value);
        }
        m_timerMap.Clear();
        m_timerList.Clear();
    }

    /// <summary>
    /// Fixed batch of 10: at most ten callbacks run per check, and other due timers wait for the
    /// next call.
    /// </summary>
    Timer[] checkList = new Timer[10];
    int temp_start_index = 0;
    int temp_count = 0;
    long temp_cur_time = 0;
    Timer temp_timer;
    public void check_timer()
    {
        temp_start_index = 0;
        temp_count = m_timerList.Count;
        if (temp_count == 0) return;

        temp_cur_time = mCurrentTime();
        // Sorted by due time, descending, so the earliest timers are at the end and can be removed
        // cheaply.
        maybeSort();
        while (temp_count != 0)
        {
            --temp_count;
            temp_timer = m_timerList[temp_count];
            // The list is sorted, so the first timer that is not yet due ends the scan.
            if (temp_cur_time >= temp_timer.lastTime)
            {
                checkList[temp_start_index] = temp_timer;
                m_timerList.RemoveAt(temp_count);
                if (++temp_start_index >= 10) break;
            }
            else
            {
                break;
            }
        }

        // Callbacks run only after the scan, so timers they register or cancel do not disturb it.
        for (int i = 0; i < temp_start_index; ++i)
        {
            temp_timer = checkList[i];
            checkList[i] = null;

            // Catches a timer cancelled by an earlier callback in this batch; the map removal
            // keeps it from being freed twice.
            if (temp_timer.bCannel)
            {
                if (m_timerMap.Remove(temp_timer.id))
                    RelaseTimer(temp_timer);                
            }
            else
            {
                int curId = temp_timer.id;
                try
                {
                    --temp_timer.num;
                    if (temp_timer.fun == null)
                    {
                        Debuger.LogError("timer.fun == null");
                    }
                    else
                    {
                        temp_timer.fun(temp_timer.p);
                    }                    
                }
                catch (Exception ex)
                {
                    // An exception is logged and the rest of the batch still runs; the throwing
                    // timer is still rescheduled or released.
                    Debuger.LogException(ex);
                }

                // A timer cancelled inside its own callback was already released and may have been
                // reused by a new timer. Its id then differs, so it is neither re-added nor freed twice.
                if (temp_timer.id == curId && temp_timer.num > 0 && !temp_timer.bCannel)
                {
                    // Next due time is counted from this check, not from the last due time:
                    // interval 100, due 1000 and checked at 1030 gives 1130.
                    temp_timer.lastTime = temp_cur_time + temp_timer.intervalTime;
                    m_timerList.Add(temp_timer);
                    m_bDirty = true;
                }
                else
                {
                    if (temp_timer.id == curId && m_timerMap.Remove(temp_timer.id))
                        RelaseTimer(temp_timer);
                }
            }
        }
    }

    void addTimer(Timer timer)
    {
        m_bDirty = true;
        m_timerList.Add(timer);
        if (m_timerMap.ContainsKey(timer.id))
        {
            // A repeated id is only logged; the timer stays in the list but the map keeps the
            // older entry.
            Logger.LogError("timerid:{0} repeat!", timer.id);
        }
        else
        {
            m_timerMap.Add(timer.id, timer);
        }
    }

    void maybeSort()
    {
        if (m_bDirty)
        {
            m_bDirty = false;
            m_timerList.Sort(ComparisonTimer);
        }
    }

    /// <summary>
    /// Never returns 0; timers with equal due times compare as 1 either way.
    /// </summary>
    static int ComparisonTimer(Timer lt, Timer rt)
    {
        if (lt.lastTime > rt.lastTime) return -1;
        return 1;
    }
}
