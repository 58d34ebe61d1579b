/*
 * Tracks the claim state of the stamina, level, online-time and seven-day reward activities in one
 * lazily created, scene-persistent singleton, and forwards every change to the activity UI agent.
 * UIActivityUtils builds the panel data once from server data and config arrays, sorting and
 * indexing the bars. The Set*State methods then move each bar between noneGet, cdGet, canGet and
 * hasGet and keep a per-activity count of claimable bars. They also raise or lower each activity's
 * indicator flag, which UpdateMainCityIndictor folds into one main-city flag. The online activity
 * also runs a per-frame countdown that reports HH:MM:SS text through a delegate and switches the
 * current bar to canGet when it expires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PackTool;

public class UIActivityManager : MonoBehaviour
{
    /// <summary>
    /// Receives the countdown text and state: Update calls it about once per second with cdGet,
    /// then once with "00:00:00" and canGet before clearing it.
    /// </summary>
    public delegate void ActivityOnlineTimeUpdateDelegate(string onlineTime, UIActivityGetState getState);
    public ActivityOnlineTimeUpdateDelegate activityOnlineTimeUpdateHandle;
    /// <summary>
    /// All activity state lives here; the Check methods and RefeshPanelData assume its level,
    /// online and seven-day lists have already been built.
    /// </summary>
    public UIActivityPanelData activityPanelData = new UIActivityPanelData();

    /// <summary>
    /// Created on first access of Instance and cleared when the application quits.
    /// </summary>
    static UIActivityManager instance;
    /// <summary>
    /// totalSeconds 总秒数
    /// </summary>
    double totalSeconds;
    /// <summary>
    /// lastSeconds 上一次的秒数
    /// </summary>
    private long lastSeconds;
    /// <summary>
    /// 计时的秒数（表现）
    /// </summary>
    private long secondTime;
    /// <summary>
    /// 计时器开关
    /// </summary>
    private bool isCding;
    /// <summary>
    /// Hours are not wrapped at 24, so 1 day 2 h 3 min 4 s left renders as 26:03:04.
    /// </summary>
    private string onlineTimeFormat = "{0}:{1}:{2}";
    /// <summary>
    /// End time of the running countdown; each tick recomputes the displayed text from it against
    /// server time.
    /// </summary>
    private DateTime onlineEndTime;

    /// <summary>
    /// Drops the countdown listener without creating the singleton if none exists yet.
    /// </summary>
    public static void ResetUpdateHandel()
    {
        if (instance != null)
            instance.activityOnlineTimeUpdateHandle = null;
    }

    /// <summary>
    /// On first access this creates a host GameObject with this component and marks it to survive
    /// scene loads, so the activity state carries across scenes.
    /// </summary>
    public static UIActivityManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject tempObj = new GameObject("UIActivityManager");
                instance = tempObj.AddComponent<UIActivityManager>();
                SceneDestroy.SetDontDestroyOnLoad(tempObj);
            }

            return instance;
        }
    }

    /// <summary>
    /// Clears the static reference at shutdown; a later Instance access would create a new object.
    /// </summary>
    void OnApplicationQuit()
    {
        instance = null;
    }

    /// <summary>
    /// Starts the countdown only if endDateTime is still ahead of server time; otherwise nothing
    /// changes. lastSeconds sits one below the whole seconds left: with 90.4 s left, totalSeconds
    /// is 90.4 and lastSeconds 89, so the first text is sent once totalSeconds drops below 90.
    /// </summary>
    public void SetOnlineCurrentTime(DateTime endDateTime)
    {
        if (ServerTimeSynch.GetServerTime() < endDateTime)
        {
            onlineEndTime = endDateTime;
            TimeSpan ts = endDateTime - ServerTimeSynch.GetServerTime();
            totalSeconds = ts.TotalSeconds;
            lastSeconds = (long)totalSeconds - 1;
            isCding = true;
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// totalSeconds falls by RealTime.deltaTime each frame. Each time its truncated value reaches
    /// lastSeconds, lastSeconds steps down by one and a new text is sent, giving about one callback
    /// per second. Once totalSeconds is negative, the timer stops, the listener gets a final canGet
    /// and is removed, and the current online bar becomes claimable.
    /// </summary>
    void Update()
    {
        if (isCding)
        {
            if (totalSeconds >= 0)
            {
                totalSeconds -= RealTime.deltaTime;
                // The cast truncates toward zero, so values between -1 and 0 still read as 0; the
                // stop branch runs on the first frame after totalSeconds turns negative.
                secondTime = (long)totalSeconds;

                if (secondTime <= lastSeconds)
                {
                    lastSeconds--;
                    // The text comes from server time rather than the local counter; the counter
                    // only paces how often it is refreshed.
                    TimeSpan ts = onlineEndTime - ServerTimeSynch.GetServerTime();

                    int day = ts.Days;
                    int hour = ts.Hours;
                    int min = ts.Minutes;
                    int sec = ts.Seconds;

                    int totalHour = day * 24 + hour;
                    string hourFormat = string.Empty;
                    string minFormat = string.Empty;
                    string secFormat = string.Empty;

                    hourFormat = totalHour < 10 ? ("0" + totalHour.ToString()) : totalHour.ToString();
                    minFormat = min < 10 ? ("0" + min.ToString()) : min.ToString();
                    secFormat = sec < 10 ? ("0" + sec.ToString()) : sec.ToString();

                    string onlineTime = string.Format(onlineTimeFormat, hourFormat, minFormat, secFormat);

                    if (activityOnlineTimeUpdateHandle != null)
                    {
                        activityOnlineTimeUpdateHandle(onlineTime, UIActivityGetState.cdGet);
                    }
                }
            }
            else
            {
                // Clearing the flag first makes the final notification and the state change below
                // run only once.
                isCding = false;
                if (activityOnlineTimeUpdateHandle != null)
                {
                    activityOnlineTimeUpdateHandle("00:00:00", UIActivityGetState.canGet);
                    // The listener is removed after the final message, so a panel must register
                    // again for the next countdown.
                    activityOnlineTimeUpdateHandle = null;
                }

                // Makes the bar at currentOnlineTimeIndex claimable, which raises the online count
                // and possibly the indicator.
                SetOnlineTimeState(activityPanelData.currentOnlineTimeIndex, UIActivityGetState.canGet);
            }
        }
    }

    /// <summary>
    /// Stores the stamina flag, mirrors it on the agent and recomputes the main-city flag;
    /// UpdateMainCityIndictor reads only the level, online and seven-day flags.
    /// </summary>
    public void SetStaminaIndictor(bool isShow)
    {
        activityPanelData.isGetStamina = isShow;
        MainThread.instance.nguiManager.activityAgent.SetStaminaIndictor(isShow);
        UpdateMainCityIndictor();
    }

    /// <summary>
    /// canGet shows the stamina indicator and noneGet or hasGet hides it; any other state, such as
    /// cdGet, leaves it as it is. The state is stored and pushed to the agent in every case.
    /// </summary>
    public void SetStaminaState(UIActivityGetState getState)
    {
        if (getState == UIActivityGetState.canGet)
        {
            SetStaminaIndictor(true);
        }
        else if (getState == UIActivityGetState.noneGet || getState == UIActivityGetState.hasGet)
        {
            SetStaminaIndictor(false);
        }

        activityPanelData.currentStaminaState = getState;
        MainThread.instance.nguiManager.activityAgent.SetStaminaState(getState);
    }

    /// <summary>
    /// Bars whose level the summoner has reached are offered canGet; SetLevelState ignores this for
    /// bars already hasGet, so claimed rewards stay claimed. Other bars reapply their own state,
    /// which hits the same-state guard and only refreshes the agent's indicator.
    /// </summary>
    public void CheckLevelCondition()
    {
        int currentLevel = (int)GameData.instance.summoner.level;

        for (int index = 0, count = activityPanelData.levelData.itemBarDatas.Count; index < count; ++index)
        {
            UIActivityLevelItemBarData activityBarData = activityPanelData.levelData.itemBarDatas[index];
            if (currentLevel >= activityBarData.level)
            {
                SetLevelState(activityBarData.index, UIActivityGetState.canGet);
            }
            else
            {
                SetLevelState(activityBarData.index, activityBarData.getState);
            }
        }
    }

    /// <summary>
    /// For each claimed level in the list, every bar with that level moves to hasGet, which also
    /// opens the reward panel and lowers the claimable count.
    /// </summary>
    public void UpdateLevelCondition(List<int> levels)
    {
        for (int i = 0, imax = levels.Count; i < imax; ++i)
        {
            int lv = levels[i];
            foreach (UIActivityLevelItemBarData barData in activityPanelData.levelData.itemBarDatas)
            {
                if (barData.level == lv)
                {
                    SetLevelState(barData.index, UIActivityGetState.hasGet);
                }
            }
        }
    }

    public void SetLevelProgress()
    {
        MainThread.instance.nguiManager.activityAgent.SetLevelProgress();
    }

    public void SetLevelIndictor(bool isShow)
    {
        activityPanelData.isGetLevel = isShow;
        UpdateMainCityIndictor();
    }

    /// <summary>
    /// index is 1-based and used as a list position, which holds because the bars are sorted by
    /// their 1-based config row index. A bar that is already hasGet, or already in the requested
    /// state, gets only an indicator refresh. Otherwise canGet adds one to the claimable count.
    /// hasGet removes one, floored at 0, and shows the reward.
    /// </summary>
    public void SetLevelState(int index, UIActivityGetState getState)
    {
        if (index < 1 || index > activityPanelData.levelData.itemBarDatas.Count)
        {
            Debuger.LogError("activity level out of bounds:" + index);
            return;
        }

        if (activityPanelData.levelData.itemBarDatas[index - 1].getState == UIActivityGetState.hasGet ||
            activityPanelData.levelData.itemBarDatas[index - 1].getState == getState)
        {
            MainThread.instance.nguiManager.activityAgent.SetLevelIndictor();
            return;
        }

        if (getState == UIActivityGetState.canGet)
        {
            activityPanelData.levelIndictorInfo.count++;
        }
        else if (getState == UIActivityGetState.hasGet)
        {
            activityPanelData.levelIndictorInfo.count--;
            // Year-card holders receive the reward from the bar's year-card id; everyone else
            // receives the normal reward id.
            if (NGUIManager.instance.shopInfoAgent.isChargeYearCard)
            {
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), activityPanelData.levelData.itemBarDatas[index - 1].yearRewardId, false);
            }
            else
            {
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), activityPanelData.levelData.itemBarDatas[index - 1].rewardId, false);
            }
            if (activityPanelData.levelIndictorInfo.count <= 0)
            {
                activityPanelData.levelIndictorInfo.count = 0;
            }
        }

        MainThread.instance.nguiManager.activityAgent.SetLevelIndictor();

        // Only the transitions to 1 and to 0 touch the flag: two bars turning claimable give
        // counts 1 then 2, and only the first sets the flag.
        if (activityPanelData.levelIndictorInfo.count == 1 && !activityPanelData.isGetLevel)
        {
            activityPanelData.levelIndictorInfo.isShow = true;
            SetLevelIndictor(true);
        }
        else if (activityPanelData.levelIndictorInfo.count == 0 && activityPanelData.isGetLevel)
        {
            activityPanelData.levelIndictorInfo.isShow = false;
            SetLevelIndictor(false);
        }

        // The stored state is written last, after the guard, count and flags were judged against
        // the old state.
        activityPanelData.levelData.itemBarDatas[index - 1].getState = getState;
        MainThread.instance.nguiManager.activityAgent.SetLevelState(index, getState);
    }

    /// <summary>
    /// The bar whose id equals currentOnlineTimeIndex becomes canGet if its end time has passed,
    /// otherwise cdGet, which starts the countdown. Bars with lower ids become hasGet, and later
    /// bars reapply their own state.
    /// </summary>
    public void CheckOnlineTimeCondition()
    {
        foreach (UIActivityOnlineItemBarData activityBarData in activityPanelData.onlineData.itemBarDatas)
        {
            if (activityBarData.id == activityPanelData.currentOnlineTimeIndex)
            {
                bool isEnd = CompareIsEndDateTime(activityPanelData.currentOnlineEndTime);

                if (isEnd)
                {
                    SetOnlineTimeState(activityPanelData.currentOnlineTimeIndex, UIActivityGetState.canGet);
                }
                else
                {
                    SetOnlineTimeState(activityPanelData.currentOnlineTimeIndex, UIActivityGetState.cdGet);
                }
            }
            else if (activityBarData.id < activityPanelData.currentOnlineTimeIndex)
            {
                SetOnlineTimeState(activityBarData.id, UIActivityGetState.hasGet);
            }
            else
            {
                SetOnlineTimeState(activityBarData.id, activityBarData.getState);
            }
        }
    }

    /// <summary>
    /// Records the online flag and recomputes the combined main-city flag.
    /// </summary>
    public void SetOnlineTimeIndictor(bool isShow)
    {
        activityPanelData.isGetOnline = isShow;
        UpdateMainCityIndictor();
    }

    /// <summary>
    /// index is 1-based into the list sorted by id. hasGet opens the reward panel, lowers the count
    /// and then handles the bar at currentOnlineTimeIndex: canGet if currentOnlineEndTime has
    /// passed, otherwise cdGet plus a countdown toward that time. cdGet restarts the countdown from
    /// the bar's own onlineEndTime.
    /// </summary>
    public void SetOnlineTimeState(int index, UIActivityGetState getState)
    {
        if (index < 1 || index > activityPanelData.onlineData.itemBarDatas.Count)
        {
            Debuger.LogError("activity onlineTime out of bounds:" + index);
            return;
        }

        if (activityPanelData.onlineData.itemBarDatas[index - 1].getState == UIActivityGetState.hasGet ||
            activityPanelData.onlineData.itemBarDatas[index - 1].getState == getState)
        {
            MainThread.instance.nguiManager.activityAgent.SetOnlineTimeIndictor();
            return;
        }

        if (getState == UIActivityGetState.canGet)
        {
            activityPanelData.onlineIndictorInfo.count++;
        }
        else if (getState == UIActivityGetState.hasGet)
        {
            //当前时间点领取完成
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), activityPanelData.onlineData.itemBarDatas[index - 1].rewardId, false);
            activityPanelData.onlineIndictorInfo.count--;
            // The follow-up reads currentOnlineTimeIndex and currentOnlineEndTime as they stand,
            // so to move on to another bar a caller updates them before marking this one hasGet;
            // -1 skips the follow-up.
            int nextOnlineTimeIndex = activityPanelData.currentOnlineTimeIndex;
            if (nextOnlineTimeIndex != -1)
            {
                bool isEnd = CompareIsEndDateTime(activityPanelData.currentOnlineEndTime);

                if (isEnd)
                {
                    SetOnlineTimeState(nextOnlineTimeIndex, UIActivityGetState.canGet);
                }
                else
                {
                    SetOnlineTimeState(nextOnlineTimeIndex, UIActivityGetState.cdGet);
                    SetOnlineCurrentTime(activityPanelData.currentOnlineEndTime);
                }
            }
        }
        else if (getState == UIActivityGetState.cdGet)
        {
            // The countdown here is driven by the bar's own end time, not currentOnlineEndTime;
            // SetOnlineCurrentTime does nothing if that time has already passed.
            onlineEndTime = activityPanelData.onlineData.itemBarDatas[index - 1].onlineEndTime;
            SetOnlineCurrentTime(onlineEndTime);
        }

        if (activityPanelData.onlineIndictorInfo.count == 1 && !activityPanelData.isGetOnline)
        {
            activityPanelData.onlineIndictorInfo.isShow = true;
            SetOnlineTimeIndictor(true);
        }
        else if (activityPanelData.onlineIndictorInfo.count == 0 && activityPanelData.isGetOnline)
        {
            activityPanelData.onlineIndictorInfo.isShow = false;
            SetOnlineTimeIndictor(false);
        }

        MainThread.instance.nguiManager.activityAgent.SetOnlineTimeIndictor();
        activityPanelData.onlineData.itemBarDatas[index - 1].getState = getState;
        MainThread.instance.nguiManager.activityAgent.SetOnlineTimeState(index, getState);
    }

    /// <summary>
    /// True once server time has reached endTime, including the exact moment.
    /// </summary>
    public bool CompareIsEndDateTime(DateTime endTime)
    {
        var compareHour = ServerTimeSynch.GetServerTime() >= endTime;
        return compareHour;
    }

    /// <summary>
    /// Only plain (non-charge) bars are driven by the current day. Earlier days become hasGet, with
    /// the reward panel shown only if that day was still claimable. The current day becomes canGet,
    /// and later days reapply their own state.
    /// </summary>
    public void Check7DaysCondition()
    {
        foreach (UIActivity7DaysItemBarData activityBarData in activityPanelData.days7Data.itemBarDatas)
        {
            if (!activityBarData.isCharge)
            {
                if (activityBarData.dayIndex < activityPanelData.current7DaysIndex)
                {
                    // Example: with current7DaysIndex 3, a day-1 bar still in canGet is closed
                    // with the reward panel, while a day-2 bar in noneGet moves to hasGet silently
                    // and leaves the count unchanged.
                    Set7DaysState(activityBarData.id, UIActivityGetState.hasGet, activityBarData.getState == UIActivityGetState.canGet);
                }
                else if (activityBarData.dayIndex == activityPanelData.current7DaysIndex)
                {
                    Set7DaysState(activityBarData.id, UIActivityGetState.canGet, true);
                }
                else
                {
                    Set7DaysState(activityBarData.id, activityBarData.getState, true);
                }
            }
        }
    }

    /// <summary>
    /// A null list applies nothing. Each listed day marks its plain bar hasGet with the reward
    /// panel, and the progress display is refreshed once at the end.
    /// </summary>
    public void Update7DaysCondition(List<int> haveDays)
    {
        if (haveDays == null)
        {
            return;
        }

        for (int i = 0, imax = haveDays.Count; i < imax; ++i )
        {
            int day = haveDays[i];
            foreach (UIActivity7DaysItemBarData itemData in activityPanelData.days7Data.itemBarDatas)
            {
                if (!itemData.isCharge && itemData.dayIndex == day)
                {
                    Set7DaysState(itemData.id, UIActivityGetState.hasGet, true);
                }
            }
        }

        MainThread.instance.nguiManager.activityAgent.Set7DaysProgress();
    }

    /// <summary>
    /// Applies a server-reported state to the charge bars of one day. With isShowReward false, a
    /// hasGet is recorded without the reward panel and without lowering the count.
    /// </summary>
    public void Update7DaysChargeInfo(int day, UIActivityGetState state, bool isShowReward = true)
    {
        foreach (UIActivity7DaysItemBarData itemData in activityPanelData.days7Data.itemBarDatas)
        {
            if (itemData.dayIndex == day && itemData.isCharge)
            {
                Set7DaysState(itemData.id, state, isShowReward);
            }
        }
    }

    public void Set7DaysIndictor(bool isShow)
    {
        activityPanelData.isGet7Days = isShow;
        UpdateMainCityIndictor();
    }

    /// <summary>
    /// index is 0-based here because MakeActivity7DaysPanelData renumbers every bar to its list
    /// position. The rules otherwise follow SetLevelState, except that a hasGet with isShowReward
    /// false neither shows the reward nor lowers the count. The agent receives the whole bar object
    /// rather than just the state.
    /// </summary>
    public void Set7DaysState(int index, UIActivityGetState getState, bool isShowReward = true)
    {
        if (index < 0 || index >= activityPanelData.days7Data.itemBarDatas.Count)
        {
            Debuger.LogError("activity 7 days out of bounds:" + index);
            return;
        }

        if (activityPanelData.days7Data.itemBarDatas[index].getState == UIActivityGetState.hasGet ||
           activityPanelData.days7Data.itemBarDatas[index].getState == getState)
        {
            MainThread.instance.nguiManager.activityAgent.Set7DaysIndictor();
            return;
        }

        if (getState == UIActivityGetState.canGet)
        {
            activityPanelData.days7IndictorInfo.count++;
        }
        else if (getState == UIActivityGetState.hasGet && isShowReward)
        {
            //领取完成
            UIActivity7DaysItemBarData itemData = activityPanelData.days7Data.itemBarDatas[index];
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), itemData.rewardId, false);
            activityPanelData.days7IndictorInfo.count--;
            if (activityPanelData.days7IndictorInfo.count <= 0)
            {
                activityPanelData.days7IndictorInfo.count = 0;
            }
        }

        if (activityPanelData.days7IndictorInfo.count == 1 && !activityPanelData.isGet7Days)
        {
            activityPanelData.days7IndictorInfo.isShow = true;
            Set7DaysIndictor(true);
        }
        else if (activityPanelData.days7IndictorInfo.count == 0 && activityPanelData.isGet7Days)
        {
            activityPanelData.days7IndictorInfo.isShow = false;
            Set7DaysIndictor(false);
        }

        MainThread.instance.nguiManager.activityAgent.Set7DaysIndictor();
        activityPanelData.days7Data.itemBarDatas[index].getState = getState;
        MainThread.instance.nguiManager.activityAgent.Set7DaysState(index, activityPanelData.days7Data.itemBarDatas[index]);
    }

    /// <summary>
    /// Sets the main-city flag when any of the level, online or seven-day flags is set, and clears
    /// it when all three are clear.
    /// </summary>
    public void UpdateMainCityIndictor()
    {
        if (activityPanelData.isGetLevel || 
            activityPanelData.isGetOnline || 
            activityPanelData.isGet7Days)
        {
            if (!activityPanelData.isShowMainCityIndictor)
            {
                activityPanelData.isShowMainCityIndictor = true;
            }
        }

        if (!activityPanelData.isGetLevel && !activityPanelData.isGet7Days && !activityPanelData.isGetOnline)
        {
            if (activityPanelData.isShowMainCityIndictor)
            {
                activityPanelData.isShowMainCityIndictor = false;
            }
        }
    }

    /// <summary>
    /// Re-applies stored states in a fixed order: stamina, level, online time, then seven days;
    /// each step needs its panel data list already built.
    /// </summary>
    public void RefeshPanelData()
    {
        SetStaminaState(activityPanelData.currentStaminaState);
        CheckLevelCondition();
        CheckOnlineTimeCondition();
        Check7DaysCondition();
    }

    /// <summary>
    /// Counts claimed plain day bars and ignores charge bars; it reads through the static instance.
    /// </summary>
    public int HasGet7DaysNum()
    {
        int hasGetDaysNum = 0;

        foreach (UIActivity7DaysItemBarData activityBarData in instance.activityPanelData.days7Data.itemBarDatas)
        {
            if (!activityBarData.isCharge && activityBarData.getState == UIActivityGetState.hasGet)
            {
                hasGetDaysNum++;
            }
        }

        return hasGetDaysNum;
    }

    /// <summary>
    /// Bars come in plain/charge pairs, one pair per config row, so seven rows give 14 bars and a
    /// result of 7.
    /// </summary>
    public int Days7Num()
    {
        return instance.activityPanelData.days7Data.itemBarDatas.Count / 2;
    }
}

/// <summary>
/// The isGet* fields are per-activity indicator flags, and isShowMainCityIndictor is derived from
/// them. The current* indices start at 1, matching the 1-based level and online ids.
/// </summary>
public class UIActivityPanelData
{
    public bool isGetStamina;
    public bool isGetLevel;
    public bool isGetOnline;
    public bool isGet7Days;
    public bool isShowMainCityIndictor;
    public bool isAttention = false;
    public int currentStaminaValue;
    public int currentLevelIndex = 1;
    /// <summary>
    /// A value of -1 marks every online bar hasGet when the panel is built, and it stops the
    /// follow-up after a claim.
    /// </summary>
    public int currentOnlineTimeIndex = 1;
    public int current7DaysIndex = 1;

    public UIActivityGetState currentStaminaState;
    public DateTime currentOnlineEndTime;
    public UIActivityGetState currentLevelState;
    public UIActivityGetState currentOnlineTimeState;
    public UIActivityGetState current7DaysState;

    public IndictorInfo levelIndictorInfo = new IndictorInfo();
    public IndictorInfo onlineIndictorInfo = new IndictorInfo();
    public IndictorInfo days7IndictorInfo = new IndictorInfo();
    public IndictorInfo staminaIndictor = new IndictorInfo();

    public UIActivityStaminaPanelData staminaData;
    public UIActivityLevelPanelData levelData;
    public UIActivityOnlinePanelData onlineData;
    public UIActivity7DaysPanelData days7Data;
}

/// <summary>
/// count rises on each move to canGet and falls on a claim; the indicator flag follows its
/// transitions to 1 and 0, and isShow records the last change.
/// </summary>
public class IndictorInfo
{
    public bool isShow;
    public int count;
    public Dictionary<int, UIActivityGetState> dirtyInfo = new Dictionary<int, UIActivityGetState>();
}

public class UIActivityUtils
{
    /// <summary>
    /// Orders level bars ascending by index, returning -1, 0 or 1 for List.Sort. After sorting,
    /// position i holds index i+1, which SetLevelState relies on.
    /// </summary>
    public static int IndexActivityLevel(UIActivityLevelItemBarData barDataA, UIActivityLevelItemBarData barDataB)
    {
        int ret = 0;
        if (barDataA.index > barDataB.index)
        {
            ret = 1;
        }
        else if (barDataA.index < barDataB.index)
        {
            ret = -1;
        }

        return ret;
    }

    /// <summary>
    /// Orders online bars ascending by id. SetOnlineTimeState treats id as a 1-based position, so
    /// config ids need to run 1, 2, 3 without gaps.
    /// </summary>
    public static int IndexActivityOnlineTime(UIActivityOnlineItemBarData barDataA, UIActivityOnlineItemBarData barDataB)
    {
        int ret = 0;
        if (barDataA.id > barDataB.id)
        {
            ret = 1;
        }
        else if (barDataA.id < barDataB.id)
        {
            ret = -1;
        }

        return ret;
    }

    /// <summary>
    /// Orders seven-day bars ascending by day index, returning -1, 0 or 1.
    /// </summary>
    public static int IndexActivity7Days(UIActivity7DaysItemBarData barDataA, UIActivity7DaysItemBarData barDataB)
    {
        int ret = 0;
        if (barDataA.dayIndex > barDataB.dayIndex)
        {
            ret = 1;
        }
        else if (barDataA.dayIndex < barDataB.dayIndex)
        {
            ret = -1;
        }

        return ret;
    }

    /// <summary>
    /// Builds the whole panel model from server data. UIActivityConfig.Init must have run first,
    /// since the level, online and seven-day lists are built from its arrays.
    /// </summary>
    public static UIActivityPanelData MakeActivityPanelData(UIActivityPanelServerData serverData)
    {
        UIActivityPanelData panelData = new UIActivityPanelData()
        {
            currentStaminaState = serverData.staminaState,
            currentStaminaValue = serverData.staminaValue,
            staminaData = UIActivityUtils.MakeActivityStaminaPanelData(),
            levelData = UIActivityUtils.MakeActivityLevelPanelData(serverData.levelGetIndexs),
            onlineData = UIActivityUtils.MakeActivityOnlinePanelData(serverData.currentOnlineTimeIndex, serverData.currentOnlineEndTime),
            currentOnlineTimeIndex = serverData.currentOnlineTimeIndex,
            currentOnlineEndTime = serverData.currentOnlineEndTime,
            days7Data = UIActivityUtils.MakeActivity7DaysPanelData(serverData.days7Type, serverData.current7DaysIndex, serverData.days7GetIndexs, serverData.days7ChargeCondition),
            current7DaysIndex = serverData.current7DaysIndex,
        };

        return panelData;
    }

    /// <summary>
    /// Takes the first two claim time frames from RoleEnergyTable as display strings, so the table
    /// must hold at least two entries.
    /// </summary>
    public static UIActivityStaminaPanelData MakeActivityStaminaPanelData()
    {
        UIActivityStaminaPanelData staminaData = new UIActivityStaminaPanelData()
        {
            partTimeNoOne = RoleEnergyTable.s_claimTimeFrames[0].ToString(),
            partTimeNoTwo = RoleEnergyTable.s_claimTimeFrames[1].ToString(),
            getStaminaValue = RoleEnergyAgent.CLAIM_ENERGY_VALUE,
        };

        return staminaData;
    }

    /// <summary>
    /// Builds one bar per level config row. The item icons come from the reward looked up by
    /// yearCardId, while rewardId is kept for the claim panel. A count of exactly 1 shows no
    /// number, and other counts are formatted by Money.GetGoldShow. Bars whose level appears in
    /// hasGetLevels start as hasGet; a null list means nothing has been claimed.
    /// </summary>
    public static UIActivityLevelPanelData MakeActivityLevelPanelData(List<int> hasGetLevels)
    {
        UIActivityLevelPanelData levelData = new UIActivityLevelPanelData();

        for (int i = 0, imax = UIActivityConfig.levelInfoDatas.Length; i < imax; i++)
        {
            UIActivityLevelItemBarData itemBarData = new UIActivityLevelItemBarData();
            UIActivityLevelInfoData infoData = UIActivityConfig.levelInfoDatas[i];
            itemBarData.index = infoData.index;
            itemBarData.rewardId = infoData.rewardId;
            itemBarData.yearRewardId = infoData.yearCardId;
            itemBarData.levelTitle = infoData.titleInfo;
            itemBarData.level = infoData.level;

            RewardData.Reward rewards = RewardData.GetRewardByID(infoData.yearCardId);
            int itemMaxNum = rewards.itemsList.Count;
            itemBarData.levelItemDatas = new UIActivityLevelItemData[itemMaxNum];
            
            for (int j = 0; j < itemMaxNum; j++)
            {
                RewardData.ItemData rewardItemData = rewards.itemsList[j];
                UIActivityLevelItemData levelItemData = new UIActivityLevelItemData();
                levelItemData.itemFrameBorderName = ItemQualityLoad.GetPropsframeByItemId(rewardItemData.itemId);
                levelItemData.itemIconName = rewardItemData.itemData.icon;
                levelItemData.itemId = rewardItemData.itemId;
                string showNum = Money.GetGoldShow(rewardItemData.itemCnt, 1000000);
                showNum = rewardItemData.itemCnt == 1 ? string.Empty : showNum;
                levelItemData.itemNum = showNum;
                itemBarData.levelItemDatas[j] = levelItemData;
            }

            if (hasGetLevels != null)
            {
                for (int index = 0, count = hasGetLevels.Count; index < count; ++index)
                {
                    int lv = hasGetLevels[index];
                    if (lv == itemBarData.level)
                    {
                        itemBarData.getState = UIActivityGetState.hasGet;
                    }
                }
            }
            levelData.itemBarDatas.Add(itemBarData);
        }

        // Sorting by index makes list position i hold the bar with index i+1.
        levelData.itemBarDatas.Sort(UIActivityUtils.IndexActivityLevel);

        return levelData;
    }

    /// <summary>
    /// index is the server's current online id: bars before it start hasGet, the matching bar
    /// receives endTime, and -1 marks all bars hasGet. E.g. index 3 makes bars 1 and 2 hasGet and
    /// gives bar 3 the countdown end.
    /// </summary>
    public static UIActivityOnlinePanelData MakeActivityOnlinePanelData(int index, DateTime endTime)
    {
        UIActivityOnlinePanelData onlineData = new UIActivityOnlinePanelData();

        for (int i = 0, imax = UIActivityConfig.onlineInfoDatas.Length; i < imax; i++)
        {
            UIActivityOnlineItemBarData itemBarData = new UIActivityOnlineItemBarData();
            UIActivityOnlineInfoData infoData = UIActivityConfig.onlineInfoDatas[i];
            itemBarData.id = infoData.id;
            itemBarData.onlineItemBarTitle = infoData.titleInfo;
            itemBarData.rewardId = infoData.rewardId;
            
            if (index == itemBarData.id)
            {
                itemBarData.onlineEndTime = endTime;
            }

            if (index == -1 || itemBarData.id < index)
            {
                itemBarData.getState = UIActivityGetState.hasGet;
            }

            RewardData.Reward rewards = RewardData.GetRewardByID(infoData.rewardId);
            int itemMaxNum = rewards.itemsList.Count;
            itemBarData.itemDatas = new UIActivityOnlineItemData[itemMaxNum];

            for (int j = 0; j < itemMaxNum; j++)
            {
                RewardData.ItemData rewardItemData = rewards.itemsList[j];
                UIActivityOnlineItemData onlineItemData = new UIActivityOnlineItemData();
                onlineItemData.itemFrameBorderName = ItemQualityLoad.GetPropsframeByItemId(rewardItemData.itemId);
                onlineItemData.itemIconName = rewardItemData.itemData.icon;
                onlineItemData.itemId = rewardItemData.itemId;
                string showNum = Money.GetGoldShow(rewardItemData.itemCnt, 1000000);
                showNum = rewardItemData.itemCnt == 1 ? string.Empty : showNum;
                onlineItemData.itemNum = showNum;
                itemBarData.itemDatas[j] = onlineItemData;
            }

            onlineData.itemBarDatas.Add(itemBarData);
        }

        onlineData.itemBarDatas.Sort(UIActivityUtils.IndexActivityOnlineTime);
        return onlineData;
    }

    /// <summary>
    /// indexType 0 selects the first seven-day tables and 1 the continue tables; any other value
    /// returns null. Each row adds a plain bar and then its charge bar, so the list alternates
    /// plain, charge. Plain bars start noneGet unless their day is in hasGetIndexs. Charge bars
    /// take chargeState[i], so that list needs an entry per row.
    /// </summary>
    public static UIActivity7DaysPanelData MakeActivity7DaysPanelData(int indexType, int index, List<int> hasGetIndexs, List<UIActivityGetState> chargeState)
    {
        UIActivity7DaysInfoData[] infoDatas = null;
        UIActivity7DaysInfoData[] chargeinfoDatas = null;
        switch (indexType)
        {
            case 0:
                infoDatas = UIActivityConfig.first7DaysInfoDatas;
                chargeinfoDatas = UIActivityConfig.firstCharge7DaysInfos;
                break;
            case 1:
                infoDatas = UIActivityConfig.continue7DaysInfoDatas;
                chargeinfoDatas = UIActivityConfig.continueCharge7DaysInfos;
                break;
            default:
                return null;
        }

        UIActivity7DaysPanelData days7Data = new UIActivity7DaysPanelData();

        for (int i = 0, imax = infoDatas.Length; i < imax; i++)
        {
            UIActivity7DaysItemBarData itemBarData = new UIActivity7DaysItemBarData();
            UIActivity7DaysInfoData infoData = infoDatas[i];
            itemBarData.dayIndex = infoData.dayIndex;
            itemBarData.itemTitle = infoData.titleInfo;
            itemBarData.id = infoData.id;
            itemBarData.getState = UIActivityGetState.noneGet;
            itemBarData.rewardId = infoData.rewardId;
            RewardData.Reward rewards = RewardData.GetRewardByID(infoData.rewardId);
            itemBarData.isCharge = false;

            int itemMaxNum = rewards.itemsList.Count;
            itemBarData.itemDatas = new UIActivity7DaysItemData[itemMaxNum];
            for (int j = 0; j < itemMaxNum; j++)
            {
                RewardData.ItemData rewardItemData = rewards.itemsList[j];
                UIActivity7DaysItemData days7ItemData = new UIActivity7DaysItemData();
                days7ItemData.itemFrameBorderName = ItemQualityLoad.GetPropsframeByItemId(rewardItemData.itemId);
                days7ItemData.itemIconName = rewardItemData.itemData.icon;
                days7ItemData.itemId = rewardItemData.itemId;
                string showNum = Money.GetGoldShow(rewardItemData.itemCnt, 1000000);
                showNum = rewardItemData.itemCnt == 1 ? string.Empty : showNum;
                days7ItemData.itemNum = showNum;
                itemBarData.itemDatas[j] = days7ItemData;
            }

            if (hasGetIndexs != null)
            {
                for (int k = 0, count = hasGetIndexs.Count; k < count; ++k)
                {
                    int day = hasGetIndexs[k];
                    if (day == itemBarData.dayIndex)
                    {
                        itemBarData.hasGet = true;
                        itemBarData.getState = UIActivityGetState.hasGet;
                    }
                }
            }
            
            days7Data.itemBarDatas.Add(itemBarData);

            UIActivity7DaysItemBarData chargeItemBarData = new UIActivity7DaysItemBarData();
            UIActivity7DaysInfoData chargeInfodata = chargeinfoDatas[i];
            chargeItemBarData.dayIndex = chargeInfodata.dayIndex;
            chargeItemBarData.itemTitle = chargeInfodata.titleInfo;
            chargeItemBarData.id = chargeInfodata.id;
            chargeItemBarData.getState = chargeState[i];
            // A charge bar reported as canGet gets hasGet = true; every other state clears the
            // flag.
            if (chargeItemBarData.getState == UIActivityGetState.canGet)
            {
                chargeItemBarData.hasGet = true;
            }
            else
            {
                chargeItemBarData.hasGet = false;
            }
            chargeItemBarData.rewardId = chargeInfodata.rewardId;
            RewardData.Reward chargerewards = RewardData.GetRewardByID(chargeInfodata.rewardId);

            int chargeitemMaxNum = chargerewards.itemsList.Count;
            chargeItemBarData.isCharge = true;
            chargeItemBarData.itemDatas = new UIActivity7DaysItemData[chargeitemMaxNum];

            for (int j = 0; j < chargeitemMaxNum; j++)
            {
                RewardData.ItemData rewardItemData = chargerewards.itemsList[j];
                UIActivity7DaysItemData days7ItemData = new UIActivity7DaysItemData();
                days7ItemData.itemFrameBorderName = ItemQualityLoad.GetPropsframeByItemId(rewardItemData.itemId);
                days7ItemData.itemIconName = rewardItemData.itemData.icon;
                days7ItemData.itemId = rewardItemData.itemId;
                string showNum = Money.GetGoldShow(rewardItemData.itemCnt, 1000000);
                showNum = rewardItemData.itemCnt == 1 ? string.Empty : showNum;
                days7ItemData.itemNum = showNum;
                chargeItemBarData.itemDatas[j] = days7ItemData;
            }

            days7Data.itemBarDatas.Add(chargeItemBarData);
        }

        // Ids are overwritten with list positions: row 0 becomes bars 0 and 1, row 1 becomes bars
        // 2 and 3. Set7DaysState indexes by these ids.
        for (int i = 0; i < days7Data.itemBarDatas.Count; i++)
        {
            days7Data.itemBarDatas[i].id = i;
        }

        return days7Data;
    }
}

public class UIActivityStaminaPanelData
{
    public int currentStamina;
    public int getStaminaValue;
    public string partTimeNoOne;
    public string partTimeNoTwo;
}

public class UIActivityLevelPanelData
{
    public List<UIActivityLevelItemBarData> itemBarDatas = new List<UIActivityLevelItemBarData>();
}

public class UIActivityOnlinePanelData
{
    public List<UIActivityOnlineItemBarData> itemBarDatas = new List<UIActivityOnlineItemBarData>();
}

public class UIActivity7DaysPanelData
{
    public List<UIActivity7DaysItemBarData> itemBarDatas = new List<UIActivity7DaysItemBarData>();
}
