/*
 * Loads rune chain definitions and activation costs from two CSV files into static tables, and
 * looks chains up by id, by size and star, or by size and quality. Init must run before any
 * lookup, because it clears and refills the tables. A chain row is kept only when its id is
 * non-empty and not seen before. Kept rows are also grouped by size in m_numDic, and their
 * distinct sizes are listed in m_numList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRuneChainInfo
{
    /// <summary>
    /// One row of the activation cost table: chain id, rune count, quality and the raw cost
    /// entries.
    /// </summary>
    public class CostInfo
    {
        public class CostNum
        {
            public string id;
            public int num;
        }

        public string id;  //符文链ID
        public int num;   //符文个数类型
        public string quality;   //品种
        public string[] cost;   //消耗道具
        public CostNum m_CClass;
    }

    public string m_id;
    public int m_num;
    public int m_star;
    public string m_quality;
    public string[] m_cost;
    public string m_stateId;
    public float m_fightPercent;

    /// <summary>
    /// Chains keyed by id; the first row with a given id wins.
    /// </summary>
    public static Dictionary<string, UIRuneChainInfo> m_chainDic = new Dictionary<string, UIRuneChainInfo>();
    public static Dictionary<int, List<UIRuneChainInfo>> m_numDic = new Dictionary<int, List<UIRuneChainInfo>>();
    /// <summary>
    /// Distinct chain sizes in the order they first appear in the file; UIRuneAllChain builds one
    /// entry per value.
    /// </summary>
    public static List<int> m_numList = new  List<int>();
    static Dictionary<string, CostInfo> m_chainCostDic = new Dictionary<string, CostInfo>();

    /// <summary>
    /// Chain rows are read as id, size, star, quality, state id and fight percent, and missing
    /// numbers default to 0.
    /// </summary>
    public static void Init()
    {
        m_chainDic.Clear();
        m_numDic.Clear();
        m_numList.Clear();

        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/FuWenChain.csv", ',', false, true);

        int index = 0;
        for (var i = 0; i < reader.getYCount(); i++)
        {
            index = 0;

            UIRuneChainInfo info = new UIRuneChainInfo();

            info.m_id = reader.getStr(i, index++);
            info.m_num = reader.getInt(i, index++, 0);
            info.m_star = reader.getInt(i, index++, 0);
            info.m_quality = reader.getStr(i, index++);
            info.m_stateId = reader.getStr(i, index++);
            info.m_fightPercent = reader.getFloat(i, index++, 0f);

            if (!string.IsNullOrEmpty(info.m_id) && !m_chainDic.ContainsKey(info.m_id))
            {
                m_chainDic.Add(info.m_id, info);
                AddToDic(info);
            }
        }

        Csv.CsvReader readerCost = new Csv.CsvReader();
        readerCost.LoadURL("Data/Config/FuWenChainActiv.csv", ',', false, true);

        m_chainCostDic.Clear();
        for (var i = 0; i < readerCost.getYCount(); i++)
        {
            CostInfo tempCostInfo = new CostInfo();
            CostInfo.CostNum tempCost = new CostInfo.CostNum();
            index = 0;

            tempCostInfo.id = readerCost.getStr(i, index++);
            tempCostInfo.num = readerCost.getInt(i, index++, 0);
            tempCostInfo.quality = readerCost.getStr(i, index++);
            string allCost = readerCost.getStr(i, index++);
            // The cost column is a comma-separated list with an optional trailing comma; each
            // entry is an item id and a count joined by '|'.
            tempCostInfo.cost = allCost.TrimEnd(',').Split(',');

            for(int j = 0; j < tempCostInfo.cost.Length; j++)
            {
                string[] itemAndCount = tempCostInfo.cost[j].Split('|');
                tempCost.id = itemAndCount[0];
                int.TryParse(itemAndCount[1], out tempCost.num);
            }
            tempCostInfo.m_CClass = tempCost;

            // Cost rows follow the same rule as chain rows, so empty or repeated ids are skipped.
            if (!string.IsNullOrEmpty(tempCostInfo.id) && !m_chainCostDic.ContainsKey(tempCostInfo.id))
            {
                m_chainCostDic.Add(tempCostInfo.id, tempCostInfo);
            }
        }
    }

    /// <summary>
    /// Adds the size to m_numList once and appends the chain to that size's list, creating the list
    /// on first use.
    /// </summary>
    static void AddToDic(UIRuneChainInfo info)
    {
        List<UIRuneChainInfo> chainList = new List<UIRuneChainInfo>();

        if (!m_numList.Contains(info.m_num))
        {
            m_numList.Add(info.m_num);
        }

        if (!m_numDic.ContainsKey(info.m_num))
        {
            m_numDic.Add(info.m_num, chainList);
        }

        m_numDic[info.m_num].Add(info);
    }

    /// <summary>
    /// Returns the first chain with this size and star in dictionary enumeration order, or null
    /// when none matches.
    /// </summary>
    public static UIRuneChainInfo GetInfo(int num, int star)
    {
        UIRuneChainInfo runeChainInfo = null;
        foreach (KeyValuePair<string, UIRuneChainInfo> pair in m_chainDic)
        {
            if (pair.Value.m_num == num && pair.Value.m_star == star)
            {
                runeChainInfo = pair.Value;
                return runeChainInfo;
            }
        }
        return runeChainInfo;
    }

    public static UIRuneChainInfo GetInfoWithId(string id)
    {
        UIRuneChainInfo info = null;

        if (m_chainDic.TryGetValue(id, out info))
        {
            return info;
        }
        return info;
    }

    /// <summary>
    /// Matches by size and exact quality string, and returns null when no row matches.
    /// </summary>
    public static CostInfo GetCostInfo(int num, string quity)
    {
        CostInfo costInfo = null;
        foreach (KeyValuePair<string, CostInfo> pair in m_chainCostDic)
        {
            if (pair.Value.num == num && pair.Value.quality == quity)
            {
                costInfo = pair.Value;
                return costInfo;
            }
        }
        return costInfo;
    }

    /// <summary>
    /// An unknown size returns null rather than an empty list, because TryGetValue sets the out
    /// variable to null when the key is missing.
    /// </summary>
    public static List<UIRuneChainInfo> GetListInfo(int num)
    {
        List<UIRuneChainInfo> runeChainInfo = new List<UIRuneChainInfo>();
        if (m_numDic.TryGetValue(num, out runeChainInfo))
        { return runeChainInfo; }
        return runeChainInfo;
    }
}
