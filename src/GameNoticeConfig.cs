/*
 * Loads scheduled game notice definitions from a CSV into a static array indexed by notice id,
 * then schedules or cancels weekly timers that push each notice to the hint panel. Init must run
 * before GetById, BeginReg or EndReg. Each row's weekly slots become nested Week objects. Those
 * objects also hold the timer handle and the esctime value, which BeginReg, OnTimer and EndReg
 * share. GetFullContent fills a notice's template from pipe-separated parameters, swapping ids for
 * display names. isTimein tests whether a time falls inside any of the notice's weekly windows.
 */
using System;
using UnityEngine;

public class GameNoticeConfig
{
    /// <summary>
    /// Holds 11. BeginReg gates notice 11 on the guild battle module, but it compares with the
    /// literal 11, not this constant.
    /// </summary>
    public const int guild_war_begin_id = 11;
    public int id;
    public string m_content;
    public int m_durationTime;
    public int m_intervalTime;
    /// <summary>
    /// Null when the schedule column is empty. A single entry stays null when its text fails
    /// Week.Init.
    /// </summary>
    public Week[] weeks;
    /// <summary>
    /// Indexed directly by notice id, so ids with no row stay null. The array stays null until Init
    /// runs.
    /// </summary>
    private static GameNoticeConfig[] dataList;

    public GameNoticeConfig()
    {
    }

    public static GameNoticeConfig GetById(int id)
    {
        // Ids at or past the array length return null. For example, 5 rows give 6 slots, so id 6
        // returns null.
        if ((dataList != null) && (dataList.Length > id))
        {
            return dataList[id];
        }
        return null;
    }

    public static void Init()
    {
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/GameNoticeItems.csv", ',', false, true);
        // Sized as the row count plus one, so ids from 0 up to the row count can be stored
        // directly at their own index.
        dataList = new GameNoticeConfig[reader.getYCount() + 1];
        for (int i = 0; i < reader.getYCount(); i++)
        {
            int index = 0;
            int noticeId = reader.getInt(i, index++, 0);
            // A repeated id keeps the first row and logs the repeat. The later row is dropped
            // entirely.
            if (dataList[noticeId] != null)
            {
                Debuger.ErrorLog("GameNoticeItems id:{0} repeat!", new object[] { noticeId });
            }
            else
            {
                GameNoticeConfig config = new GameNoticeConfig();
                config.id = noticeId;
                config.m_content = reader.getStr(i, index++);
                config.m_durationTime = reader.getInt(i, index++, 0);
                config.m_intervalTime = reader.getInt(i, index++, 0);
                // One column between the interval and the weekly schedule is skipped unread.
                index++;
                // Schedule text is a list of slots separated by '|'. Each slot is comma-separated
                // fields, as parsed by Week.Init.
                string str = reader.getStr(i, index++);
                if (!string.IsNullOrEmpty(str))
                {
                    string[] strArray = str.Split(new char[] { '|' });
                    config.weeks = new Week[strArray.Length];
                    for (int j = 0; j < strArray.Length; j++)
                    {
                        Week week = new Week();
                        // A bad slot only logs an error. Its array entry stays null, and later
                        // loops skip it.
                        if (!week.Init(strArray[j]))
                        {
                            Debuger.ErrorLog("GameNoticeItems.csv {0} error!", new object[] { str });
                        }
                        else
                        {
                            config.weeks[j] = week;
                        }
                    }
                }
                dataList[noticeId] = config;
            }
        }
    }

    /// <summary>
    /// Timer callback, where p is the Week whose timer fired. The end time is server time plus
    /// m_durationTime minus the esctime written by the registration call. For example, a duration
    /// of 600 with esctime 120 gives an end 480 seconds from now.
    /// </summary>
    private void OnTimer(object p)
    {
        GameNoticeConfig.Week week = p as GameNoticeConfig.Week;
        DateTime time = ServerTimeSynch.GetServerTime();
        DateTime endime = time.AddSeconds((double)(this.m_durationTime - week.esctime));
        NGUIManager.instance.hintPanel.SetLocalNotice(this.m_content, this.m_intervalTime, endime);
    }

    /// <summary>
    /// Does nothing if Init has not run. Each non-null slot whose timerid is 0 gets a weekly timer,
    /// so repeated calls do not register a slot twice. Notice 11 is registered only once the guild
    /// battle module condition is reached. The registration writes esctime through its out
    /// parameter and hands the Week back to OnTimer.
    /// </summary>
    public static void BeginReg()
    {
        if (dataList != null)
        {
            for (int i = 0; i < dataList.Length; i++)
            {
                if ((dataList[i] != null) && (dataList[i].weeks != null))
                {
                    if ((dataList[i].id != 11) || SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.GuildBattle))
                    {
                        for (int j = 0; j < dataList[i].weeks.Length; j++)
                        {
                            Week week = dataList[i].weeks[j];
                            if ((week != null) && (week.timerid == 0))
                            {
                                week.timerid = Singleton<ServerTimeSynch>.Instance.register_week_time_duration(week.day, week.hour, week.minute, 0, dataList[i].m_durationTime, out week.esctime, new TimerMgr.TimerFun(dataList[i].OnTimer), week);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// dataList must be loaded before calling. Every slot with a nonzero timerid has esctime reset
    /// to 0 and its timer cancelled, so a later BeginReg starts from a clean slot.
    /// </summary>
    public static void EndReg()
    {
        for (int i = 0; i < dataList.Length; i++)
        {
            if ((dataList[i] != null) && (dataList[i].weeks != null))
            {
                for (int j = 0; j < dataList[i].weeks.Length; j++)
                {
                    Week week = dataList[i].weeks[j];
                    if ((week != null) && (week.timerid != 0))
                    {
                        week.esctime = 0;
                        // timerid is passed by reference so the cancel call can update the stored
                        // handle.
                        Singleton<ServerTimeSynch>.Instance.cannel_timer(ref week.timerid);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits param on '|' into format arguments, swaps certain positions for display names
    /// depending on the notice id, then fills m_content's placeholders. Any exception is logged and
    /// an empty string returned, including a template that needs more arguments than were supplied.
    /// GameNoticeData treats the empty result as failure.
    /// </summary>
    public string GetFullContent(string param)
    {
        string content = string.Empty;
        try
        {
            // Position 0 is never replaced. For example, id 1 with param "abc|1001" yields the
            // args "abc" and the name of item 1001.
            object[] args = param.Split(new char[] { '|' });
            switch (this.id)
            {
                // For these ids, position 1 is an item id, replaced by the item's name when the
                // prototype is found.
                case 1:
                case 2:
                case 7:
                case 8:
                case 12:
                    if (args.Length >= 2)
                    {
                        string itemId = (string)args[1];
                        ItemPrototype itemPrototype = ItemPrototypeLoad.GetItemPrototype(itemId);
                        if (itemPrototype != null)
                        {
                            args[1] = itemPrototype.name;
                        }
                    }
                    break;

                case 9:
                    if (args.Length >= 3)
                    {
                        string id = (string)args[1];
                        RolePrototype rolePrototype = RolePrototype.Get(id);
                        if (rolePrototype != null)
                        {
                            args[1] = rolePrototype.name;
                        }
                        string strongTotalId = (string)args[2];
                        int result = -1;
                        // On a parse failure TryParse sets result to 0, so non-numeric text looks
                        // up info 0 rather than -1.
                        int.TryParse(strongTotalId, out result);
                        ItemStrongTotalLoad.StrongTotleInfo info = ItemStrongTotalLoad.GetInfo(result);
                        if (info != null)
                        {
                            args[2] = info.swingsName;
                        }
                    }
                    break;

                case 10:
                    if (args.Length >= 4)
                    {
                        string name = (string)args[1];
                        // When position 1 equals the first literal, it becomes that literal's
                        // localized text. Any other value becomes the second literal's localized
                        // text.
                        if (name == "普通关卡")
                        {
                            args[1] = StrUtil.GetStr("普通关卡");
                        }
                        else
                        {
                            args[1] = StrUtil.GetStr("精英关卡");
                        }
                        string levelId = (string)args[2];
                        MapLevelInfo levelInfo = MapLevelInfo.Get(levelId);
                        if (levelInfo != null)
                        {
                            args[2] = levelInfo.levelName;
                        }
                        string itemId = (string)args[3];
                        ItemPrototype itemPrototype = ItemPrototypeLoad.GetItemPrototype(itemId);
                        if (itemPrototype != null)
                        {
                            args[3] = itemPrototype.name;
                        }
                    }
                    break;
            }
            content = string.Format(this.m_content, args);
        }
        catch (Exception exception)
        {
            Debuger.LogError(string.Format("游戏公告内容字符串参数个数不匹配：{0}, {1}\r\nException:{2}", this.id, this.m_content, exception));
        }
        return content;
    }

    /// <summary>
    /// Returns true if dt lies in any slot's window, both ends inclusive. A window runs from the
    /// slot's time, as computed by WeekDay.GetWeekTimer for dt, to serSec minutes after it. For
    /// example, a slot at 20:00 with serSec 30 covers 20:00 to 20:30.
    /// </summary>
    public bool isTimein(DateTime dt)
    {
        if (this.weeks != null)
        {
            for (int i = 0; i < this.weeks.Length; i++)
            {
                if (this.weeks[i] != null)
                {
                    Week week = this.weeks[i];
                    DateTime time = WeekDay.GetWeekTimer(dt, week.day, week.hour, week.minute, 0);
                    if (time <= dt)
                    {
                        time = time.AddMinutes((double)week.serSec);
                        if (dt <= time)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public class Week
    {
        public byte day;
        public int esctime;
        public byte hour;
        public byte minute;
        public byte serSec;
        public int timerid;

        public Week()
        {
        }

        /// <summary>
        /// Expects "day,hour,minute,serSec". Empty text or fewer than four fields returns false,
        /// and extra fields are ignored. Each value goes to IntParse with 0 as the fallback, then
        /// is cast to byte, so values above 255 wrap.
        /// </summary>
        public bool Init(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            string[] strArray = text.Split(new char[] { ',' });
            if (strArray.Length < 4)
            {
                return false;
            }
            this.day = (byte)Csv.Util.IntParse(strArray[0], 0);
            this.hour = (byte)Csv.Util.IntParse(strArray[1], 0);
            this.minute = (byte)Csv.Util.IntParse(strArray[2], 0);
            this.serSec = (byte)Csv.Util.IntParse(strArray[3], 0);
            return true;
        }
    }
}
