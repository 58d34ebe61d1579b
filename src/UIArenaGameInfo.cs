/*
 * Loads the arena dan table and the weekly reward table from two CSV files into static
 * collections, and answers lookups on them. Init clears both collections and then refills them, so
 * it must run before GetInfoById or RetrunRewardId return data. Dans are kept in a
 * SortedDictionary ordered by SortList, and weekly rows are kept in file order.
 */
using System.Collections.Generic;
using Csv;

public class UIArenaGameInfo
{
    public class DanReward
    {
        public string id;
        public string name;
        public int canFightGrade;
        public string firstRewardId;
        public string everyDayRewardId;
        public string sprId;
        public string littleSprId;
    }

    public class WeekDanReward
    {
        public string id;
        public string danId;
        public int downLimit;
        public int upLimit;
        public string weekReward;
    }

    public static SortedDictionary<string, DanReward> m_danRewardDic = new SortedDictionary<string, DanReward>(new SortList());
    public static List<WeekDanReward> m_weekRewardList = new List<WeekDanReward>();

    #region 排序
    /// <summary>
    /// Compares the keys as integers in descending order, so "10" comes before "9". Every key must
    /// be an integer string, or int.Parse throws.
    /// </summary>
    class SortList : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (int.Parse(x) > int.Parse(y))
                return -1;
            else if (int.Parse(x) < int.Parse(y))
                return 1;
            else
                return 0;
        }
    }
    #endregion

    public static void Init()
    {
        m_danRewardDic.Clear();
        m_weekRewardList.Clear();
        CsvReader reader = new CsvReader();
        {
            reader.LoadURL("Data/Config/RankFighterGrade.csv", ',', false, true);

            int num = 0;
            for (int y = 0; y < reader.getYCount(); y++)
            {
                num = 0;
                DanReward temp = new DanReward();

                temp.id = reader.getStr(y, num++);
                temp.name = reader.getStr(y, num++);
                // Column layout: 0 id, 1 name, 3 canFightGrade, 5 firstRewardId, 10
                // everyDayRewardId, 11 sprId, 12 littleSprId. The num++ lines skip the other
                // columns.
                num++;
                temp.canFightGrade = reader.getInt(y, num++);
                num++;
                temp.firstRewardId = reader.getStr(y, num++);
                num++;
                num++;
                num++;
                num++;
                temp.everyDayRewardId = reader.getStr(y, num++);
                temp.sprId = reader.getStr(y, num++);
                temp.littleSprId = reader.getStr(y, num++);
                // Rows with a blank id are skipped. For a duplicate id, the first row wins.
                if (!string.IsNullOrEmpty(temp.id) && !m_danRewardDic.ContainsKey(temp.id))
                {
                    m_danRewardDic.Add(temp.id, temp);
                }
            }
        }
        {
            reader = new CsvReader();
            reader.LoadURL("Data/Config/RankFightWeek.csv", ',', false, true);

            int num = 0;
            for (int y = 0; y < reader.getYCount(); y++)
            {
                num = 0;
                WeekDanReward temp = new WeekDanReward();

                // Column layout: 0 id, 1 danId, 2 downLimit, 3 upLimit, 4 weekReward.
                temp.id = reader.getStr(y, num++);
                temp.danId = reader.getStr(y, num++);
                temp.downLimit = reader.getInt(y, num++);
                temp.upLimit = reader.getInt(y, num++);
                temp.weekReward = reader.getStr(y, num++);

                if (!m_weekRewardList.Contains(temp))
                {
                    m_weekRewardList.Add(temp);
                }
            }
        }
    }

    /// <summary>
    /// Returns null when the id is unknown.
    /// </summary>
    public static DanReward GetInfoById(string id)
    {
        DanReward temp = null;
        if (m_danRewardDic.TryGetValue(id, out temp))
        {
            return temp;
        }
        return temp;
    }

    /// <summary>
    /// Rows are scanned in file order and the first match wins. A row with equal bounds matches
    /// that exact rank, or any rank when both bounds are -1. A ranged row needs down &lt;= rank
    /// &lt;= up with up not -1. For example, with rows (1,1) and (2,10) for one dan, rank 5 matches
    /// the second row. If nothing matches, an empty string is returned.
    /// </summary>
    public static string RetrunRewardId(string danId, int rank)
    {
        string str = string.Empty;
        for (int i = 0; i < m_weekRewardList.Count; i++)
        {
            if (m_weekRewardList[i].danId == danId)
            {
                int down = m_weekRewardList[i].downLimit;
                int up = m_weekRewardList[i].upLimit;
                if (down == up)
                {
                    if (rank == down || down == -1)
                    {
                        return m_weekRewardList[i].weekReward;
                    }
                }
                else
                {
                    if (rank >= m_weekRewardList[i].downLimit && m_weekRewardList[i].upLimit != -1 && rank <= m_weekRewardList[i].upLimit)
                    {
                        return m_weekRewardList[i].weekReward;
                    }
                }
            }
        }
        return str;
    }
}
