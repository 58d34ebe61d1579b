/*
 * Loads three CSV tables into static collections in Init and offers lookups on them: activity date
 * windows, drop settings per level type, and exchange entries with their costs. Init clears every
 * collection first, so calling it again replaces the data. Before Init, the lookups return null,
 * false or zero. SpringDropAgent uses IsOnOpenDate while the server has not reported, and the
 * exchange UI reads entries and checks costs through ConvertItemData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Csv;
public class SpringDropConfig
{
    /// <summary>
    /// Rows from SpringTimeConfig.csv in file order; rows missing the id, start or end are skipped.
    /// </summary>
    private static List<SpringOpenDate> s_activityDate = new List<SpringOpenDate>();
    /// <summary>
    /// Keyed by level type; on a duplicate, the first row wins and an error is logged.
    /// </summary>
    private static Dictionary<int, LevelTypeDropInfo> s_levelTypeDropInfos = new Dictionary<int, LevelTypeDropInfo>();
    private static Dictionary<int, ConvertItemData> s_convertItemDataMap = new Dictionary<int, ConvertItemData>();

    public class SpringOpenDate
    {
        public string m_id = string.Empty;
        public DateTime m_startDate;
        public DateTime m_endDate;
        public int m_type;
    }

    public class LevelTypeDropInfo
    {
        public int m_levelType;
        /// <summary>
        /// Rates stay at 1 and counts at 0 when a cell is not in the form rate|count.
        /// float.TryParse writes 0 on unparsable text, so a cell of abc|5 gives rate 0.
        /// </summary>
        public float m_bossDropRate = 1f;
        public int m_bossDropCnt;
        public float m_msDropRate = 1f;
        public int m_msDropCnt;
    }

    // 兑换配置 兑换格子的数据
    public class ConvertItemData
    {
        public int m_id;
        public string m_titleContent = string.Empty;
        public int m_convertMaxCnt;
        public string m_rewardId = string.Empty;
        public string m_costInfo = string.Empty;

        public List<CostItem> m_costItems = new List<CostItem>();

        /// <summary>
        /// Returns false when there is no summoner or no cost items, and stops at the first short
        /// item. With costs A|3 and B|2 and a bag of A=5 and B=1, it fails on B.
        /// </summary>
        public bool HasEnoughItems()
        {
            if (GameData.instance.summoner == null || m_costItems.Count == 0)
            {
                return false;
            }
            bool isEnough = true;
            for (int i = 0; i < m_costItems.Count; i++)
            {
                int cnt = GameData.instance.summoner.bag.GetItemByID(m_costItems[i].itemId);
                if (cnt < m_costItems[i].itemCnt)
                {
                    isEnough = false;
                    break;
                }
            }
            return isEnough;
        }
    }

    public class CostItem
    {
        public string itemId;
        public int itemCnt;
    }

    public static bool IsOnOpenDate()
    {
        var date = ServerTimeSynch.GetServerTime();
        for (int i = 0; i < s_activityDate.Count; i++)
        {
            // Only type-1 rows count, and both ends are inclusive, unlike the exclusive server
            // window in SpringDropAgent.IsOpen.
            if(s_activityDate[i].m_type == 1)
            {
                if (date.Ticks >= s_activityDate[i].m_startDate.Ticks && date.Ticks <= s_activityDate[i].m_endDate.Ticks)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static SpringOpenDate RetrunSpringInfo(int type)
    {
        SpringOpenDate openDate = null;
        // Keeps scanning, so the last row of the given type is returned; it returns null if none
        // match.
        for (int i = 0; i < s_activityDate.Count; i++)
        {
            if(s_activityDate[i].m_type == type)
            {
                openDate = s_activityDate[i];
            }
        }
        return openDate;
    }

    public static LevelTypeDropInfo GetDropInfo(int levelType)
    {
        LevelTypeDropInfo info = null;
        if (s_levelTypeDropInfos.TryGetValue(levelType, out info))
        {
            return info;
        }
        return null;
    }

    public static ConvertItemData GetItemData(int id)
    {
        ConvertItemData item = null;
        if (s_convertItemDataMap.TryGetValue(id, out item))
        {
            return item;
        }
        return null;
    }

    public static Dictionary<int, ConvertItemData> GetConvertItemMap()
    {
        // Returns the live dictionary, so changes made by a caller alter the shared config.
        return s_convertItemDataMap;
    }

    public static int ConvertListCnt()
    {
        return s_convertItemDataMap.Count;
    }

    public static void Init()
    {
        s_activityDate.Clear();
        s_levelTypeDropInfos.Clear();
        s_convertItemDataMap.Clear();

        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/SpringTimeConfig.csv", ',', false, true);
        for (int y = 0; y < reader.getYCount(); ++y)
        {
            var x = 0;
            // Columns are id, start date, end date and type. DateTime.Parse throws on malformed
            // text, which aborts Init before the later tables load.
            var id = reader.getStr(y, x++);
            if (string.IsNullOrEmpty(id)) continue;

            var data = new SpringOpenDate();
            data.m_id = id;

            var s = reader.getStr(y, x++);
            if (string.IsNullOrEmpty(s)) continue;
            data.m_startDate = DateTime.Parse(s);

            s = reader.getStr(y, x++);
            if (string.IsNullOrEmpty(s)) continue;
            data.m_endDate = DateTime.Parse(s);

            // A missing type reads as 0, which IsOnOpenDate ignores, though RetrunSpringInfo(0)
            // can still find the row.
            data.m_type = reader.getInt(y, x++, 0);

            s_activityDate.Add(data);
        }

        reader.LoadURL("Data/Config/SpringWordDropConfig.csv", ',', false, true);
        for (int y = 0; y < reader.getYCount(); y++)
        {
            int x = 0;
            int t = reader.getInt(y, x++, 0);
            if (s_levelTypeDropInfos.ContainsKey(t))
            {
                Debuger.LogError("配置出错，已包含相同的关卡类型：" + t);
                continue;
            }
            LevelTypeDropInfo info = new LevelTypeDropInfo();
            info.m_levelType = t;
            // The column after the level type is skipped; the boss and ms cells follow.
            x++;
            string[] strs = reader.getStr(y, x++).Split('|');
            if (strs.Length == 2)
            {
                float.TryParse(strs[0], out info.m_bossDropRate);
                int.TryParse(strs[1], out info.m_bossDropCnt);
                // A count of -1 means no cap: rate 1 and count int.MaxValue. So 0.5|-1 becomes
                // rate 1.
                if (info.m_bossDropCnt == -1)
                {
                    info.m_bossDropCnt = int.MaxValue;
                    info.m_bossDropRate = 1f;
                }
            }
            strs = reader.getStr(y, x++).Split('|');
            if (strs.Length == 2)
            {
                float.TryParse(strs[0], out info.m_msDropRate);
                int.TryParse(strs[1], out info.m_msDropCnt);
                if (info.m_msDropCnt == -1)
                {
                    info.m_msDropCnt = int.MaxValue;
                    info.m_msDropRate = 1f;
                }
            }
            s_levelTypeDropInfos.Add(t, info);
        }

        reader.LoadURL("Data/Config/SpringWordConvertConfig.csv", ',', false, true);
        for (int y = 0; y < reader.getYCount(); y++)
        {
            int x = 0;
            // Columns are id, title, maximum exchanges, reward id and cost info; a missing id
            // reads as 0.
            int t = reader.getInt(y, x++, 0);
            if (s_convertItemDataMap.ContainsKey(t))
            {
                Debuger.LogError("配置出错，已包含相同的春节活动掉落兑换id：" + t);
                continue;
            }
            ConvertItemData data = new ConvertItemData();
            data.m_id = t;
            data.m_titleContent = reader.getStr(y, x++);
            data.m_convertMaxCnt = reader.getInt(y, x++, 0);
            data.m_rewardId = reader.getStr(y, x++);
            data.m_costInfo = reader.getStr(y, x++);

            // Cost info has the form itemId|count,itemId|count, so A|3,B|2 gives two CostItems.
            // Entries without exactly one bar are dropped, and an unparsable count becomes 0.
            string[] costStrs = data.m_costInfo.Split(',');
            for (int i = 0; i < costStrs.Length; i++)
            {
                if(string.IsNullOrEmpty(costStrs[i]))
                {
                    continue;
                }
                string[] temp = costStrs[i].Split('|');
                if (temp.Length == 2)
                {
                    CostItem citem = new CostItem();
                    citem.itemId = temp[0];
                    int.TryParse(temp[1], out citem.itemCnt);
                    data.m_costItems.Add(citem);
                }
            }

            s_convertItemDataMap.Add(t, data);
        }
    }
}
