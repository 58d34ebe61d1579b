/*
 * Works as a one-shot loading mask. Begin adds a LoadingMgr reference and registers a single
 * timer. Whichever happens first, OnEnd or the timer, releases the reference exactly once through
 * isEnd. The timeout callback runs only on the timer path, and only once.
 */
using System;
using PackTool;


public class MaskOper
{
    bool isEnd;
    int timerid;
    Action timerout;

    public void OnEnd()
    {
        if (isEnd)
            return;
        isEnd = true;
        Singleton<LoadingMgr>.Instance.SubRef();
        // A timerid of 0 means there is no timer to cancel, because OnTimerOut clears it when the
        // timer fires.
        if (timerid != 0)
            SingletonMonoBehaviour<PackTool.TimerMgrObj>.Instance.cannel_timer(ref timerid);
    }

    public static MaskOper Begin(float maxtimer, Action ontimerout)
    {
        Singleton<LoadingMgr>.Instance.AddRef();
        MaskOper res = new MaskOper();
        res.isEnd = false;
        res.timerid = SingletonMonoBehaviour<PackTool.TimerMgrObj>.Instance.register_timer(maxtimer, 1, res.OnTimerOut);
        res.timerout = ontimerout;
        return res;
    }

    void OnTimerOut(object p)
    {
        if (isEnd)
            return;
        isEnd = true;
        Singleton<LoadingMgr>.Instance.SubRef();
        timerid = 0;
        if (timerout != null)
        {
            timerout();
            timerout = null;
        }
    }


}
