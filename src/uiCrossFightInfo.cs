/*
 * Static cross-server battle configuration. Init loads daily and weekly rank reward bands,
 * per-purchase costs and open time frames from CSV, along with an open flag. Queries give a reward
 * by rank band, a cost by purchase number, and the current or next time frame relative to server
 * time. Init must run before any query, and GetNextTimeFrame needs at least one frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Csv;

public class uiCrossFightInfo  {

    public class CrossFightDayReward
    {
        public string m_id;
        public int m_downNum;
        public int m_upNum;
        public string m_rewardId;
    }

    public class CrossFightCost
    {
        public int m_buyTime;
        public string m_costIconId;
        public int m_costIconNum;
    }

    //是否跨服战打开
    public static bool isOpenCross = false;
    /// <summary>
    /// Each band covers ranks m_downNum to m_upNum, inclusive. A row with a negative m_upNum serves
    /// unranked players.
    /// </summary>
    public static List<CrossFightDayReward> m_crossDayList = new List<CrossFightDayReward>();
    public static List<CrossFightDayReward> m_crossWeekList = new List<CrossFightDayReward>();
    /// <summary>
    /// Maps purchase number to cost; the first row for each number is kept.
    /// </summary>
    static Dictionary<int, CrossFightCost> m_costDic = new Dictionary<int, CrossFightCost>();
    /// <summary>
    /// Frames are kept in config order, and the lookups return the first match, so that order
    /// matters.
    /// </summary>
    public static List<RoleEnergyTable.ClaimTimeFrame> claimTimeCross = new List<RoleEnergyTable.ClaimTimeFrame>();

    /// <summary>
    /// 读取数据
    /// </summary>
    public static void Init()
    {

        // Clears the reward lists and the cost table before loading, so calling Init again reloads
        // rather than appends.
        m_crossDayList.Clear();
        m_costDic.Clear();
        m_crossWeekList.Clear();
        Csv.CsvReader mCsvReader = new Csv.CsvReader();
        mCsvReader.LoadURL("Data/Config/ShowFightDayReward.csv", ',', false, true);

        int row = 0;
        for (int i = 0; i < mCsvReader.getYCount(); i++)
        {
            row = 0;
            CrossFightDayReward data = new CrossFightDayReward();
            data.m_id = mCsvReader.getStr(i, row++);
            data.m_downNum = mCsvReader.getInt(i, row++, 0);
            data.m_upNum = mCsvReader.getInt(i, row++, 0);
            data.m_rewardId = mCsvReader.getStr(i, row++);
            // Each row is a new object compared by reference, so every row is appended in file
            // order.
            if (!m_crossDayList.Contains(data)) m_crossDayList.Add(data);
        }

        Csv.CsvReader mCsvReader2 = new Csv.CsvReader();
        mCsvReader2.LoadURL("Data/Config/ShowFightWeekReward.csv", ',', false, true);
        for (int i = 0; i < mCsvReader2.getYCount(); i++)
        {
            row = 0;
            CrossFightDayReward data = new CrossFightDayReward();
            data.m_id = mCsvReader2.getStr(i, row++);
            data.m_downNum = mCsvReader2.getInt(i, row++, 0);
            data.m_upNum = mCsvReader2.getInt(i, row++, 0);
            data.m_rewardId = mCsvReader2.getStr(i, row++);
            if (!m_crossWeekList.Contains(data)) m_crossWeekList.Add(data);
        }

        Csv.CsvReader mCsvReader3 = new Csv.CsvReader();
        mCsvReader3.LoadURL("Data/Config/ShowFightBuyNeedItem.csv", ',', false, true);
        for (int i = 0; i < mCsvReader3.getYCount(); i++)
        {
            row = 0;
            CrossFightCost data = new CrossFightCost();
            data.m_buyTime = mCsvReader3.getInt(i, row++, 0);

            string str = mCsvReader3.getStr(i, row++);
            char[] trimChars = new char[] { ',' };
            string[] temp = str.TrimEnd(trimChars).Split(',');

            // Only the first comma-separated cost piece is used. It must be "id|count", such as
            // "5|20", which gives id "5" and count 20. A piece without '|' makes itemData1[1]
            // throw.
            string[] itemData1 = temp[0].Split('|');
            data.m_costIconId = itemData1[0];
            int.TryParse(itemData1[1], out data.m_costIconNum);
            if (!m_costDic.ContainsKey(data.m_buyTime))
                m_costDic.Add(data.m_buyTime, data);
        }

        //跨服战时间
        claimTimeCross.Clear();
        string tmp = string.Empty;
        ConfigLoad mConfigLoad = new ConfigLoad();
        mConfigLoad.Load("Data/Config/ConfigCrossFight.csv");
        mConfigLoad.TryGetStrValue("showFight:pkTime", out tmp, string.Empty);
        // Frames are separated by ';' and each must be "h:m-h:m". For example, "9:30-18:00" is
        // passed as text, 9, 18, 30, 0: the begin and end hours come before the begin and end
        // minutes. An empty setting gives one empty frame, which logs the format error and adds
        // nothing.
        string[] frames = tmp.Split(';');
        for (int i = 0; i < frames.Length; i++)
        {
            string[] ss = frames[i].Split('-');
            if (ss.Length == 2)
            {
                string[] beginTime = ss[0].Split(':');
                string[] endTime = ss[1].Split(':');
                if (beginTime.Length == 2 && endTime.Length == 2)
                {
                    claimTimeCross.Add(new RoleEnergyTable.ClaimTimeFrame(frames[i],
                        Csv.Util.IntParse(beginTime[0], 0), Csv.Util.IntParse(endTime[0], 0),
                        Csv.Util.IntParse(beginTime[1], 0), Csv.Util.IntParse(endTime[1], 0)));
                }
                else
                    Debuger.LogError("时间段格式不正确（例：9:00-18:00）");
            }
            else
                Debuger.LogError("时间段格式不正确（例：9:00-18:00）");
        }

        //是否打开跨服战
        int tmp1 = 0;
        // Any positive value turns the open flag on; zero, negative or missing turns it off.
        mConfigLoad.TryGetIntValue("showFight:firstOpen", out tmp1, 0);
        if (tmp1 > 0) isOpenCross = true;
        else isOpenCross = false;
    }

    public static CrossFightCost GetCostCrossInfo(int id)
    {
        // Returns null when no cost row exists for that purchase number.
        CrossFightCost info = null;
        if (m_costDic.TryGetValue(id, out info))
        {
            return info;
        }
        else return info;
    }

    public static RoleEnergyTable.ClaimTimeFrame GetCurTimeFrame()
    {
        return GetCurTimeFrame(ServerTimeSynch.GetServerTime());
    }

    public static RoleEnergyTable.ClaimTimeFrame GetCurTimeFrame(DateTime date)
    {
        // Returns the first frame whose Compare gives 0 for the hour and minute, or null when none
        // matches.
        foreach (var item in claimTimeCross)
        {
            // 秒数为0时减1秒
            if (date.Second == 0)
                date -= new TimeSpan(0, 0, 1);
            if (item.Compare(date.Hour, date.Minute) == 0)
                return item;
        }

        return null;
    }

    public static RoleEnergyTable.ClaimTimeFrame GetNextTimeFrame()
    {
        return GetNextTimeFrame(ServerTimeSynch.GetServerTime());
    }

    public static RoleEnergyTable.ClaimTimeFrame GetNextTimeFrame(DateTime date)
    {
        foreach (var item in claimTimeCross)
        {
            // Returns the first frame whose Compare gives -1.
            if (item.Compare(date.Hour, date.Minute) == -1)
                return item;
        }

        // When no frame matches, the first frame is returned, which wraps around to the earliest
        // frame. This throws if no frames were loaded.
        return claimTimeCross[0];
    }

    /// <summary>
    /// 获取每日竞技奖励
    /// </summary> 
    public static string ReturnDayReward(int rank)
    {
        string returnStr = string.Empty;
        int getRank = 0;
        // A rank of zero or below becomes -1 and matches the first row with a negative m_upNum. A
        // positive rank matches the first row where m_downNum ≤ rank ≤ m_upNum; for example, rank
        // 5 falls in a 4..10 row. The result is an empty string when nothing matches.
        if (rank <= 0)
        {
            getRank = -1;
        }
        else
        {
            getRank = rank;
        }

        for (int i = 0; i < uiCrossFightInfo.m_crossDayList.Count; i++)
        {
            int downNum = uiCrossFightInfo.m_crossDayList[i].m_downNum;
            int upNum = uiCrossFightInfo.m_crossDayList[i].m_upNum;

            if (getRank < 0)
            {
                if (upNum < 0)
                    return uiCrossFightInfo.m_crossDayList[i].m_rewardId;
            }
            else
            {
                if (getRank >= downNum && getRank <= upNum)
                    return uiCrossFightInfo.m_crossDayList[i].m_rewardId;
            }
        }

        return returnStr;
    }

    /// <summary>
    /// 获取周竞技奖励
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public static string ReturnWeekReward(int rank)
    {

        // Uses the same band rule as ReturnDayReward, applied to the weekly list.
        int getRank = 0;
        if (rank <= 0)
        {
            getRank = -1;
        }
        else
        {
            getRank = rank;
        }
        string returnStr = string.Empty;
        for (int i = 0; i < uiCrossFightInfo.m_crossWeekList.Count; i++)
        {
            int downNum = uiCrossFightInfo.m_crossWeekList[i].m_downNum;
            int upNum = uiCrossFightInfo.m_crossWeekList[i].m_upNum;

            if (getRank < 0)
            {
                if (upNum < 0)
                    return uiCrossFightInfo.m_crossWeekList[i].m_rewardId;
            }
            else
            {
                if (getRank >= downNum && getRank <= upNum)
                    return uiCrossFightInfo.m_crossWeekList[i].m_rewardId;
            }
        }
        return returnStr;
    }
}
