/*
 * Registers the game's daily timers with ServerTimeSynch and keeps their ids so that all of them
 * can be cancelled together. RegisterAllTimer first cancels the previous set. It then adds timers
 * from configured times, fixed cron strings, the little-dragon begin and end times, energy claim
 * windows, the moba refresh time and the cross-fight windows. BackToLogin also calls ClearAllTimer
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalTimer
{
    /// <summary>
    /// Each returned id goes into timerlist; only ClearAllTimer removes ids.
    /// </summary>
    private static void RegisterDayTimer(int hours, int minute, int seconds, TimerMgr.TimerFun fun, object p = null)
    {
        timerlist.Add(Singleton<ServerTimeSynch>.Instance.register_day_time(hours, minute, seconds, fun, p));
    }
    /// <summary> 把所有需要注册到定时器里去的函数全部放到此函数中 </summary>
    public static void RegisterAllTimer()
    {
        // Cancels the timers of the last run first, since this runs again on each me-data message.
        GlobalTimer.ClearAllTimer();
	    CronTime time = ConfigQitaLoad.shopRefreshTime;
	    RegisterDayTimer(time.hour, time.min, time.sec, NGUIManager.instance.shopInfoAgent.TimerRefresh);

	    time = ConfigQitaLoad.missionRefreshTime;
        RegisterDayTimer(time.hour, time.min, time.sec, NGUIManager.instance.shopInfoAgent.RefreshCard);

        time = StringUtils.ParseCron("0 0 4 * * *");
        RegisterDayTimer(time.hour, time.min, time.sec, NGUIManager.instance.signInAgent.SendMonthDataRequest);

		time = StringUtils.ParseCron("0 0 4 * * *");
		RegisterDayTimer(time.hour, time.min, time.sec, ActivityDoubleReward.getDoubleRewardData);

        //小龙宝儿表示功能的定时器,需要在最开始的时候先重置函数在执行（当前时间在时分秒没有到指定时间）
        //加入开始时间的定时器
        TimeStruck _t_timeStruck = UILittleDragonManager.Instance.m_CronTimeBegin;
        // The begin and end timers are each added only when that time is set (non-null).
        if (_t_timeStruck != null)
        {
            RegisterDayTimer(_t_timeStruck.hours, _t_timeStruck.minutes, _t_timeStruck.seconds, MainThread.instance.nguiManager.littleDragonAgent.IfBeginShowFlag);
        }
        TimeStruck _t_timeStruct_end = UILittleDragonManager.Instance.m_CronTimeEnd;
        if (_t_timeStruct_end != null)
        {
           RegisterDayTimer(_t_timeStruct_end.hours, _t_timeStruct_end.minutes, _t_timeStruct_end.seconds, MainThread.instance.nguiManager.littleDragonAgent.IfEndHideFlag);
        }

        //如果玩家在体力回复上限区间   那么就从5s开始 每帧检查
        RoleEnergyAgent.SetCutEnergyTip(null);
        for (int i = 0; i < RoleEnergyTable.s_claimTimeFrames.Count; i++)
        {
            RegisterDayTimer(RoleEnergyTable.s_claimTimeFrames[i].BeginHour, RoleEnergyTable.s_claimTimeFrames[i].BeginMin, 5, RoleEnergyAgent.SetCutEnergyTip);
            // The end timer fires one minute after the window's end minute. For example, a
            // 12:00–13:30 window gives timers at 12:00:05 and 13:31:05.
            RegisterDayTimer(RoleEnergyTable.s_claimTimeFrames[i].EndHour, RoleEnergyTable.s_claimTimeFrames[i].EndMin + 1, 5, RoleEnergyAgent.SetCutEnergyTip);
        }
        // New moba info is requested only when UIMobaMain is active, the player is in the main
        // city and no room change is in progress.
        RegisterDayTimer(ConfigQitaLoad.mobaRefreshTime.hour, ConfigQitaLoad.mobaRefreshTime.min, ConfigQitaLoad.mobaRefreshTime.sec
         ,(object p) =>
         {
             UIPanelBase throne = MainThread.instance.nguiManager.GetPanel("UIMobaMain");
             if (throne != null && throne.gameObject.activeInHierarchy && MainThread.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing)
             {
                 NGUIManager.instance.mobaAgent.SendGetInfo(true);
             }
             
         });
        //每天定时刷新热门活动
        RegisterDayTimer(0, 0, 3, MainThread.instance.nguiManager.activityAgent.OnRefresh);
		//巅峰竞技状态的显示开起
        for (int i = 0; i < uiCrossFightInfo.claimTimeCross.Count; i++)
        {
            // Each cross-fight window gets two timers: one at its start shows the flag, one at its
            // end hides it, both at second 0.
            RegisterDayTimer(uiCrossFightInfo.claimTimeCross[i].BeginHour, uiCrossFightInfo.claimTimeCross[i].BeginMin, 0, MainThread.instance.nguiManager.crossFightAgent.boolIsToTimeShowFlag);
            RegisterDayTimer(uiCrossFightInfo.claimTimeCross[i].EndHour, uiCrossFightInfo.claimTimeCross[i].EndMin, 0, MainThread.instance.nguiManager.crossFightAgent.HideCrossFlag);
        }
    }

    public static void ClearAllTimer()
    {
        // Each daily timer is cancelled before its id is forgotten.
        for (int i = 0; i < timerlist.Count; i++)
        {
            int timerid = timerlist[i];
            // cannel_timer takes the id by ref, so a local copy is passed and the list stays
            // unchanged until Clear.
            Singleton<ServerTimeSynch>.Instance.cannel_timer(ref timerid);
        }
        timerlist.Clear();
    }

    private static List<int> timerlist = new List<int>();
}
