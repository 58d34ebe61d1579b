using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers that belong to one GameObject: they tick in its Update, so they stop while it is
/// inactive and end with it.
/// </summary>
public class MonoTimer : MonoBehaviour
{
    TimerMgr mTimerMgr = new TimerMgr();
    List<int> mTimers = new List<int>();

    /// <summary>
    /// The object's MonoTimer, added on first use.
    /// </summary>
    public static MonoTimer Get(GameObject go)
    {
        MonoTimer timer = go.GetComponent<MonoTimer>();
        if (timer == null)
        {
            timer = go.AddComponent<MonoTimer>();
        }
        return timer;
    }

    /// <summary>
    /// seconds until the first call and between calls; num calls in all.
    /// </summary>
    public int register_timer(float seconds, int num, TimerMgr.TimerFun fun, object p = null)
    {
        int id = mTimerMgr.register_timer((long)(seconds * 1000), num, fun, p);
        if (id != TimerMgr.invalid)
        {
            mTimers.Add(id);
        }
        return id;
    }

    public bool cannel_timer(ref int timerid)
    {
        mTimers.Remove(timerid);
        return mTimerMgr.cannel_timer(ref timerid);
    }

    public void StopAllTimer()
    {
        for (int i = 0; i < mTimers.Count; i++)
        {
            int id = mTimers[i];
            mTimerMgr.cannel_timer(ref id);
        }
        mTimers.Clear();
    }

    void Update()
    {
        mTimerMgr.check_timer();
    }

    void OnDestroy()
    {
        StopAllTimer();
    }
}
