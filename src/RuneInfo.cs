using System;
using System.Collections.Generic;
using Csv;
using UnityEngine;

/// <summary>
/// Rune quality/star table from FuWenQuaStar.csv. Dismantle and upgrade-cost columns hold comma
/// lists of "itemId|count".
/// </summary>
public class RuneInfo
{
    public string m_rune_id;
    public int m_quatiry;
    public int m_start;
    public string[] m_resolve_item;
    public string[] m_necost_item;
    public class RuneResolve
    {
        public string m_proId;
        public int m_num;
    }
    public class UpRune
    {
        public string m_proId;
        public int m_num;
    }
    private static Dictionary<string,RuneInfo> runeInfo = new Dictionary<string,RuneInfo>();
    private static Dictionary<string,RuneResolve> resolvelInfo = new Dictionary<string,RuneResolve>();
    private static Dictionary<string,UpRune> m_up_info = new Dictionary<string,UpRune>();
    public static void Init()
    {
        runeInfo.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/FuWenQuaStar.csv", ',', false, true);
        int x = 0;
        RuneInfo info;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            x = 0;
            info = new RuneInfo();
            info.m_rune_id= reader.getStr(y, x++);
            info.m_quatiry=reader.getInt(y,x++,0);
            info.m_start = reader.getInt(y, x++, 0);
            string resolve = reader.getStr(y, x++);
            char[] maohao = { ',' };
            // A trailing comma is trimmed so it does not produce an empty last entry.
            info.m_resolve_item = resolve.TrimEnd(maohao).Split(new char[] { ',' });
            string necost = reader.getStr(y, x++);
            info.m_necost_item = necost.TrimEnd(maohao).Split(new char[] { ',' });
            if (info.m_rune_id != null && !runeInfo.ContainsKey(info.m_rune_id))
            {
                runeInfo.Add(info.m_rune_id, info);
            }
        }

        
    }
    /// <summary>
    /// Linear search for the first row matching both quality and star. Returns null when none
    /// match.
    /// </summary>
    public static RuneInfo GetByTwoVariable(int ruleQuatiry, int ruleStart)
    {
        foreach (var item in runeInfo)
        {
            if (item.Value.m_quatiry == ruleQuatiry && item.Value.m_start == ruleStart)
            {
                return item.Value;
            }
        }
        return null;
    }
    public static RuneInfo GetInfoById(string id)
    {
        RuneInfo info = null;
        if (id == null)
        {
            return info;
        }
        runeInfo.TryGetValue(id, out info);
        return info;
    }
    /// <summary>
    /// Builds dismantle output for a rune at a given star. Entries are keyed by item id plus index,
    /// e.g. "301|5" at index 0 gives key "3010".
    /// </summary>
    public static Dictionary<string, RuneResolve> ResolveRuneInfo(string propid, int star)
    {
        int quality = ItemQualityLoad.GetQualityIDByItemId(propid);
        RuneInfo starInfo = GetByTwoVariable(quality, star);
        resolvelInfo.Clear();
        // starInfo is null when the table has no matching quality/star row.
        for (int i = 0; i < starInfo.m_resolve_item.Length; i++)
        {
            RuneResolve use_info = new RuneResolve();
            string[] str = starInfo.m_resolve_item[i].Split(new char[] { '|' });
            if (str.Length == 2)
            {
               
                use_info.m_proId = str[0];
                int.TryParse(str[1], out use_info.m_num);
                if (propid != null && !runeInfo.ContainsKey(propid))
                {
                    resolvelInfo.Add(str[0] + i.ToString(), use_info);
                }
            }
            
        }
        return resolvelInfo;
    }
    /// <summary>
    /// Same parsing as ResolveRuneInfo, but of the upgrade-cost column at the rune's current star
    /// taken from the player's data.
    /// </summary>
    public static Dictionary<string, UpRune> UpRuneInfo(string propid)
    {
        RuneNewData m_data = GameData.instance.summoner.runeNewData;
        int quality = ItemQualityLoad.GetQualityIDByItemId(propid);
        int curStar = m_data.RuneStar(propid);
        RuneInfo starInfo = GetByTwoVariable(quality, curStar);
        m_up_info.Clear();
        for (int i = 0; i < starInfo.m_necost_item.Length; i++)
        {
            UpRune up_info = new UpRune();
            string[] str = starInfo.m_necost_item[i].Split(new char[] { '|' });
            if (str.Length == 2)
            {

                up_info.m_proId = str[0];
                int.TryParse(str[1], out up_info.m_num);
                if (propid != null && !runeInfo.ContainsKey(propid))
                {
                    m_up_info.Add(str[0] + i.ToString(), up_info);
                }
            }
        }
        return m_up_info;
    }
}
