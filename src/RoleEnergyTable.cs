/*
 * Loads energy configuration from two CSV files and answers time-of-day questions about claim
 * windows. Init fills the purchase cost table, overwrites RoleEnergyAgent's defaults and rebuilds
 * the list of ClaimTimeFrame entries. The lookups all read that list, so Init must run before
 * them. Each frame is stored as minutes since midnight and compared by hour and minute only,
 * ignoring the date.
 */
using System;
using System.Collections.Generic;
using Csv;

public class RoleEnergyTable
{
    /// <summary>
    /// One cost per purchase count, read from row i of the buy config; null until Init runs.
    /// </summary>
    private static int[] s_buyEnergyCostArray;

    public static float cutMax = 1000f;
    public static float cutAdd = 0.01f;
    public static float cutDuration = 10f;

    public static List<RoleEnergyTable.ClaimTimeFrame> s_claimTimeFrames = new List<RoleEnergyTable.ClaimTimeFrame>();

    /// <summary>
    /// Out-of-range counts are logged and clamped. For example, with 5 rows a count of 7 uses index
    /// 4, and -1 uses index 0.
    /// </summary>
    public static int GetBuyEnergyCost(int buyTimes)
    {
        int index;
        if (buyTimes < 0)
        {
            Debuger.LogError("体力的购买次数小于0");
            index = 0;
        }
        else if (buyTimes >= RoleEnergyTable.s_buyEnergyCostArray.Length)
        {
            Debuger.LogError("体力的购买次数大于" + RoleEnergyTable.s_buyEnergyCostArray.Length);
            index = RoleEnergyTable.s_buyEnergyCostArray.Length - 1;
        }
        else
        {
            index = buyTimes;
        }
        return RoleEnergyTable.s_buyEnergyCostArray[index];
    }

    public static bool IsClaimTime()
    {
        foreach (RoleEnergyTable.ClaimTimeFrame current in RoleEnergyTable.s_claimTimeFrames)
        {
            if (current.NowIsOnClaimTime())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stamina settings are read by row from column 3; the second parse argument repeats each
    /// field's initial value.
    /// </summary>
    public static void Init()
    {
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/StaminaBuyConfig.csv", ',', false, true);
        RoleEnergyTable.s_buyEnergyCostArray = new int[csvReader.getYCount()];
        for (int i = 0; i < csvReader.getYCount(); i++)
        {
            RoleEnergyTable.s_buyEnergyCostArray[i] = Util.IntParse(csvReader.getStr(i, 1), 1);
        }
        csvReader.LoadURL("Data/Config/StaminaConfig.csv", ',', false, true);
        RoleEnergyAgent.DEFAULT_ENERGY = Util.IntParse(csvReader.getStr(0, 3), 200);
        RoleEnergyAgent.AUTO_RESTORE_ENERGY = Util.IntParse(csvReader.getStr(1, 3), 1);
        RoleEnergyAgent.MAX_RESTORE_ENERGY = Util.IntParse(csvReader.getStr(2, 3), 200);
        RoleEnergyAgent.MAX_BUY_ENERGY = Util.IntParse(csvReader.getStr(3, 3), 10000);
        RoleEnergyAgent.MAX_CLAIM_ENERGY = Util.IntParse(csvReader.getStr(4, 3), 500);
        RoleEnergyAgent.BUY_ENERGY_VALUE = Util.IntParse(csvReader.getStr(5, 3), 100);
        RoleEnergyAgent.RESTORE_CLAMP_TIME = Util.IntParse(csvReader.getStr(6, 3), 360);
        RoleEnergyAgent.CLAIM_ENERGY_VALUE = Util.IntParse(csvReader.getStr(9, 3), 100);
        RoleEnergyTable.cutMax = Util.FloatParse(csvReader.getStr(10, 3), 1000f);
        RoleEnergyTable.cutAdd = Util.FloatParse(csvReader.getStr(11, 3), 0.01f);
        RoleEnergyTable.cutDuration = Util.FloatParse(csvReader.getStr(13, 3), 10f);
        // Cleared first, so running Init again does not duplicate frames.
        RoleEnergyTable.s_claimTimeFrames.Clear();
        // This cell holds comma-separated windows such as "9:00-18:00"; malformed entries are
        // logged and skipped.
        string[] frameTexts = csvReader.getStr(7, 3).Split(new char[]
        {
            ','
        });
        for (int j = 0; j < frameTexts.Length; j++)
        {
            string[] frameEnds = frameTexts[j].Split(new char[]
            {
                '-'
            });
            if (frameEnds.Length == 2)
            {
                string[] beginParts = frameEnds[0].Split(new char[]
                {
                    ':'
                });
                string[] endParts = frameEnds[1].Split(new char[]
                {
                    ':'
                });
                if (beginParts.Length == 2 && endParts.Length == 2)
                {
                    // Argument order is begin hour, end hour, begin minute, end minute, matching
                    // the constructor.
                    RoleEnergyTable.s_claimTimeFrames.Add(new RoleEnergyTable.ClaimTimeFrame(frameTexts[j], Util.IntParse(beginParts[0], 0), Util.IntParse(endParts[0], 0), Util.IntParse(beginParts[1], 0), Util.IntParse(endParts[1], 0)));
                }
                else
                {
                    Debuger.LogError("体力领取时间段格式不正确（例：9:00-18:00）");
                }
            }
            else
            {
                Debuger.LogError("体力领取时间段格式不正确（例：9:00-18:00）");
            }
        }
    }

    public static RoleEnergyTable.ClaimTimeFrame GetCurTimeFrame()
    {
        return RoleEnergyTable.GetCurTimeFrame(ServerTimeSynch.GetServerTime());
    }

    /// <summary>
    /// A time exactly on the minute is moved back one second before matching. So 18:00:00 counts as
    /// 17:59 and falls inside a 9:00-18:00 frame, while 9:00:00 counts as 8:59 and falls outside
    /// it. Returns the first frame in list order that contains the minute.
    /// </summary>
    public static RoleEnergyTable.ClaimTimeFrame GetCurTimeFrame(DateTime date)
    {
        foreach (RoleEnergyTable.ClaimTimeFrame current in RoleEnergyTable.s_claimTimeFrames)
        {
            if (date.Second == 0)
            {
                date -= new TimeSpan(0, 0, 1);
            }
            if (current.Compare(date.Hour, date.Minute) == 0)
            {
                return current;
            }
        }
        return null;
    }

    public static RoleEnergyTable.ClaimTimeFrame GetNextTimeFrame()
    {
        return RoleEnergyTable.GetNextTimeFrame(ServerTimeSynch.GetServerTime());
    }

    /// <summary>
    /// Returns the first frame in list order that starts after the given minute. When none does,
    /// the first frame is returned as the next day's window, which requires a non-empty list.
    /// </summary>
    public static RoleEnergyTable.ClaimTimeFrame GetNextTimeFrame(DateTime date)
    {
        foreach (RoleEnergyTable.ClaimTimeFrame current in RoleEnergyTable.s_claimTimeFrames)
        {
            if (current.Compare(date.Hour, date.Minute) == -1)
            {
                return current;
            }
        }
        return RoleEnergyTable.s_claimTimeFrames[0];
    }

    public static bool IsNoFrameToday()
    {
        return RoleEnergyTable.IsNoFrameToday(ServerTimeSynch.GetServerTime());
    }

    /// <summary>
    /// True once no frame starts later in the day, including while inside the last frame.
    /// </summary>
    public static bool IsNoFrameToday(DateTime date)
    {
        foreach (RoleEnergyTable.ClaimTimeFrame current in RoleEnergyTable.s_claimTimeFrames)
        {
            if (current.Compare(date.Hour, date.Minute) == -1)
            {
                return false;
            }
        }
        return true;
    }

    public class ClaimTimeFrame
    {
        /// <summary>
        /// Minutes since midnight; for example, 9:30 is 570.
        /// </summary>
        private int beginMinute;

        private int endMinute;

        private string timeStr;

        public int BeginHour { get; set; }

        public int BeginMin { get; set; }

        public int EndHour { get; set; }

        public int EndMin { get; set; }

        public ClaimTimeFrame(string timeContent, int bHour, int eHour, int bMinute, int eMinute)
        {
            this.timeStr = timeContent;
            this.InitTimeFrame(bHour, eHour, bMinute, eMinute);
        }

        /// <summary>
        /// A frame whose begin is not before its end is logged but still kept.
        /// </summary>
        private void InitTimeFrame(int bHour, int eHour, int bMinute, int eMinute)
        {
            this.beginMinute = bMinute + bHour * 60;
            this.endMinute = eMinute + eHour * 60;
            this.BeginHour = bHour;
            this.BeginMin = bMinute;
            this.EndHour = eHour;
            this.EndMin = eMinute;
            if (this.beginMinute >= this.endMinute)
            {
                Debuger.LogError("-->>Error : ClaimTimeFrame时间段不正确！");
            }
        }

        /// <summary>
        /// Both ends are exclusive at minute precision: for 9:00-18:00, 9:00 and 18:00 return
        /// false, and 9:01 through 17:59 return true.
        /// </summary>
        public bool NowIsOnClaimTime()
        {
            DateTime serverTime = ServerTimeSynch.GetServerTime();
            int hour = serverTime.Hour;
            int minuteOfDay = serverTime.Minute + hour * 60;
            bool result;
            if (minuteOfDay > this.beginMinute && minuteOfDay < this.endMinute)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns -1 before the frame, 0 from the begin minute up to but not including the end
        /// minute, and 1 after. For example, 18:00 against 9:00-18:00 gives 1.
        /// </summary>
        public int Compare(int hour, int min)
        {
            int minuteOfDay = min + hour * 60;
            int result;
            if (minuteOfDay < this.beginMinute)
            {
                result = -1;
            }
            else if (minuteOfDay >= this.beginMinute && minuteOfDay < this.endMinute)
            {
                result = 0;
            }
            else
            {
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// Returns the config text the frame was parsed from.
        /// </summary>
        public string ToString()
        {
            return this.timeStr;
        }
    }
}
