/*
 * Keeps a local estimate of server time and runs timers against it. The server's reply to module
 * 1, command 1 sets an offset from the local clock. BeginServerSync asks for that reply at once
 * and then every 600 seconds, and adds a per-frame update that fires due timers in m_timerMgr,
 * whose clock is ServerTime. Until the first reply the offset is zero, so ServerTime equals local
 * time.
 */
using System;
using System.Net.Sockets;
using CE;
using UnityEngine;
using Runner;

public class ServerTimeSynch : Singleton<ServerTimeSynch>
{
  public static DateTime loginTime;  
  public static bool isFirst = true;
  public bool isDone { get; protected set; }

  TimerMgr m_timerMgr;
  DateTime mServerTime;
  TimeSpan mTimeSpan;
  int mTimerid;

  PackTool.TimerFrame.Frame mTimeCheck;

  public ServerTimeSynch()
  {
    NetCore.NetDispatcher.RegisterMessage(1, (byte)1, SynchServerTime);
    m_timerMgr = new TimerMgr(GetCurrentTime);

    if (isFirst)
    { 
      // Only the first instance records loginTime. It is taken before any sync, so it is the local
      // clock at that moment.
      loginTime = ServerTime();
      isFirst = false;
    }
    mTimerid = 0;
    isDone = false;
  }

  /// <summary>
  /// 开始服务器时间同步
  /// </summary>
  public void BeginServerSync()
  {
    // The guards keep one timer and one update hook across repeated calls.
    if (mTimerid == 0)
    {
      mTimerid = PackTool.TimerMgrObj.Instance.register_timer(600f, int.MaxValue, TimerUpdate);
      TimerUpdate(null);
    }

    if (mTimeCheck == null)
    {
      mTimeCheck = PackTool.TimerMgrObj.Instance.AddUpdate(Update);
    }
  }

  void TimerUpdate(object p)
  {
    Packet packet = new Packet(1, 1, null);
    MainThread.instance.net.SocketSend(packet);
  }

  /// <summary>
  /// 关闭服务器时间同步
  /// </summary>
  public void EndServerSync()
  {
    if (mTimerid != 0)
    {
      PackTool.TimerMgrObj.Instance.cannel_timer(ref mTimerid);
      mTimerid = 0;
    }
  }

  public static DateTime GetServerTime()
  {
    return Instance.ServerTime();
  }

  DateTime ServerTime()
  {
    return DateTime.Now + mTimeSpan;
  }

  void SynchServerTime(Packet packet)
  {
    isDone = true;
    long times = packet.jsonObj.getLong("content");
    // content is milliseconds since the Unix epoch and is turned into local time; the offset is
    // then server time minus local now.
    mServerTime = new DateTime(1970, 1, 1);
    mServerTime = mServerTime.AddMilliseconds(times);
    mServerTime = TimeZone.CurrentTimeZone.ToLocalTime(mServerTime);
    mTimeSpan = mServerTime - DateTime.Now;
  }

  long GetCurrentTime()
  {
    return ServerTime().Ticks;
  }

  static long SecTo(float sec)
  {
    // DateTime.MinValue has 0 ticks, so this converts seconds to 100-ns ticks, e.g. 1.5 s gives
    // 15,000,000.
    DateTime temp = DateTime.MinValue;
    return temp.AddSeconds(sec).Ticks;
  }

  /// <summary>
  /// interval:秒
  /// num: 循环次数
  /// return : 失败:0， 成功: timerid
  /// </summary>
  public int register_timer(float interval, int num, TimerMgr.TimerFun fun, object p = null)
  {
    return m_timerMgr.register_timer(SecTo(interval), num, fun, p);
  }
  public int register_timer(DateTime data, float sec, int num, TimerMgr.TimerFun fun, object p = null)
  {
    return m_timerMgr.register_timer(data.Ticks, SecTo(sec), num, fun, p);
  }
  public int register_day_time(int hours, int minute, int seconds, TimerMgr.TimerFun fun, object p = null)
  {
    DateTime dt = ServerTime();
    DateTime t = new DateTime(dt.Year, dt.Month, dt.Day, hours, minute, seconds);
    //dt 已过
    if (t <= dt)
    {
      t = t.AddDays(1);
    }
    return register_timer(t, 3600f * 24, int.MaxValue, fun, p);
  }
  public int register_week_time(int day, int hours, int minute, int seconds, TimerMgr.TimerFun fun, object p = null)
  {
    DateTime dt = ServerTime();
    DateTime t = WeekDay.GetWeekTimer(dt, day, hours, minute, seconds);
    //dt 已过
    if (t < dt)
    {
      t = t.AddDays(7);
    }
    return register_timer(t, 3600 * 24 * 7, int.MaxValue, fun, p);
  }

  /// <summary>
  /// If this week's start has passed by less than duration_secs, the start is kept and esctime
  /// holds the seconds gone since it. For example, a start 100 s ago with a 300 s duration gives
  /// esctime 100. Otherwise the start moves a week ahead and esctime stays 0.
  /// </summary>
  public int register_week_time_duration(int day, int hours, int minute, int seconds, int duration_secs, out int esctime, TimerMgr.TimerFun fun, object p = null) {
    DateTime dt = ServerTime();
    DateTime t = WeekDay.GetWeekTimer(dt, day, hours, minute, seconds);
    TimeSpan t1 = t - dt;
    esctime = 0;

    var d = t1.Ticks;
    if (d < 0) {
      // Seconds past are truncated to whole seconds before being compared with duration_secs.
      var sec = -(int)t1.TotalSeconds;
      if (sec < duration_secs) {
        esctime = sec;
      } else {
        t = t.AddDays(7);
      }
    }

    return register_timer(t, 3600 * 24 * 7, int.MaxValue, fun, p);
  }

  /// <summary>
  /// 取消
  /// </summary>
  public bool cannel_timer(ref int timerid)
  {
    return m_timerMgr.cannel_timer(ref timerid);
  }

  private bool Update(object p)
  {
    if (m_timerMgr != null)
    {
      m_timerMgr.check_timer();
    }
    return true;
  }
}
