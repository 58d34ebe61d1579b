/*
 * Shows a colored countdown label. Each Init form stores a deadline and restarts a coroutine that
 * redraws the label from GetCountDown about once a second. The first time the text reads all
 * zeros, the stored callback runs one second later, and a new Init rearms that one-shot callback.
 * If the object is inactive when Init is called, only the values are stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class UITimeCountDown : MonoBehaviour
{
    public UILabel lastTime;
    bool isInitialize = false;
    public Action fun;
    long nowStartTime;
    DateTime nowStartDateTime;
    string colorString;

    bool isHaveNoActiveFun = false;
    Coroutine timeCoroutine;

    public void Init(long time, Action fun = null, string colorStr = "[7ed259]")
    {
        colorString = colorStr;
        isInitialize = true;
        this.fun = fun;
        nowStartTime = time;
        if (gameObject.activeInHierarchy)
        {
            if (timeCoroutine != null)
            {
                StopCoroutine(timeCoroutine);
            }
            timeCoroutine = StartCoroutine(UpdateTimeByTime());
        }
    }
    public void Init(DateTime dateTime, Action fun, string colorStr = "[7ed259]")
    {
        colorString = colorStr;
        isInitialize = true;
        this.fun = fun;
        nowStartDateTime = dateTime;
        if (gameObject.activeInHierarchy)
        {
            if (timeCoroutine != null)
            {
                StopCoroutine(timeCoroutine);
            }
            timeCoroutine = StartCoroutine(UpdateTimeByDateTime());
        }
    }
    int lastTimeId;
    public void InitOther(DateTime dateTime, TimerMgr.TimerFun func, string colorStr = "[7ed259]")
    {
        colorString = colorStr;
        // The previous timer is cancelled by its id before a new one is registered, so repeated
        // calls keep one timer. 7*24*60*60 is 604800, the number of seconds in a week.
        Singleton<ServerTimeSynch>.Instance.cannel_timer(ref lastTimeId);
        lastTimeId = Singleton<ServerTimeSynch>.Instance.register_timer(dateTime, 7 * 24 * 60 * 60, int.MaxValue, func, null);

        // fun is not changed here, so expiry runs whatever callback an earlier Init left; func
        // goes only to the server-time timer.
        isInitialize = true;
        nowStartDateTime = dateTime;
        if (gameObject.activeInHierarchy)
        {
            if (timeCoroutine != null)
            {
                StopCoroutine(timeCoroutine);
            }
            timeCoroutine = StartCoroutine(UpdateTimeByDateTime());
        }
    }
    IEnumerator UpdateTimeByTime()
    {
        float time = 0f;
        while (true)
        {
            // time starts at 0, so the first redraw happens on the first frame and then about once
            // a second.
            time -= Time.deltaTime;
            if (time <= 0f)
            {
                ShowRefreshTime(nowStartTime);
                time = 1f;
            }
            yield return 0;
        }
    }
    IEnumerator UpdateTimeByDateTime()
    {
        float time = 0f;
        while (true)
        {
            time -= Time.deltaTime;
            if (time <= 0f)
            {
                ShowRefreshTime(nowStartDateTime);
                time = 1f;
            }
            yield return 0;
        }
    }
    void ShowRefreshTime(long time)
    {
        string timeText = GetCountDown.GetTime(time);
        SetRefreshTime(timeText);
    }
    void ShowRefreshTime(DateTime time)
    {
        string timeText = GetCountDown.GetTime(time);
        SetRefreshTime(timeText);
    }
    void SetRefreshTime(string timeText)
    {
        lastTime.text = colorString + timeText;
        // Both the hh:mm:ss form and the localized all-zero form count as expiry. isInitialize
        // makes the callback fire once per Init, even though the label stays at zero every second
        // after.
        if (timeText == "00:00:00" || timeText == StrUtil.GetStr("00时00分00秒"))
        {
            if (isInitialize)
            {
                isInitialize = false;
                Invoke("Refresh", 1f);
            }
        }
    }
    void Refresh()
    {
        if (fun != null)
        {
            fun();
        }
    }
}
