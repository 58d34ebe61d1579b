/*
 * Loads two config tables into static lookups keyed by the id in column 0: gift bag rows from
 * GiftBag.csv and adventure gift rows from BussinessQiYuReward.csv. Init must run before
 * GetGiftInfo or GetAdventureInfo can find anything. It clears both tables and counters first, so
 * a second call reloads the data rather than adding to it. The counters hold the number of
 * distinct ids loaded, and the agent and panels use them as upper bounds on gift ids.
 */
using System.Collections.Generic;

public class GiftBagInfo
{
    public int m_bagId;
    public string m_name;
    public string m_rewardId;
    public string m_rewardTwo;
    public int m_fistCost;
    public float m_nowCost;
    public string m_iconId;
    public string m_nameIcon;
    public string m_painIcon;
    public string m_priceIcon;
    public string m_shopId;

    /// <summary>
    /// Number of distinct bag ids stored by Init; a row whose id repeats an earlier row is not
    /// counted.
    /// </summary>
    public static int m_allCount = 0;
    public static Dictionary<int, GiftBagInfo> giftBagDic = new Dictionary<int, GiftBagInfo>();

    public static int m_allAdventrue = 0;
    private static Dictionary<int, AdventureInfo> adventureDic = new Dictionary<int, AdventureInfo>();

    public static void Init()
    {
        giftBagDic.Clear();
        m_allCount = 0;
        Csv.CsvReader csv = new Csv.CsvReader();
        csv.LoadURL("Data/Config/GiftBag.csv", ',', false, true);
        int col = 0;
        GiftBagInfo info;
        for (int r = 0; r < csv.getYCount(); r++)
        {
            col = 0;
            info = new GiftBagInfo();
            info.m_bagId = csv.getInt(r, col++);
            info.m_name = csv.getStr(r, col++);
            info.m_rewardId = csv.getStr(r, col++);
            info.m_rewardTwo = csv.getStr(r, col++);
            info.m_fistCost = csv.getInt(r, col++);
            info.m_nowCost = csv.getFloat(r, col++);
            // Columns are read by position. Column 6 here and column 11 below are skipped, so the
            // shop id comes from column 12.
            col++;
            info.m_iconId = csv.getStr(r, col++);
            info.m_nameIcon = csv.getStr(r, col++);
            info.m_painIcon = csv.getStr(r, col++);
            info.m_priceIcon = csv.getStr(r, col++);
            col++;
            info.m_shopId = csv.getStr(r, col++);
            // On a duplicate id the first row wins and later rows are dropped, which keeps
            // m_allCount equal to giftBagDic.Count.
            if (!giftBagDic.ContainsKey(info.m_bagId))
            {
                m_allCount++;
                giftBagDic.Add(info.m_bagId, info);
            }
        }

        adventureDic.Clear();
        m_allAdventrue = 0;
        Csv.CsvReader csvt = new Csv.CsvReader();
        csvt.LoadURL("Data/Config/BussinessQiYuReward.csv", ',', false, true);
        AdventureInfo infoA;
        for (int r = 0; r < csvt.getYCount(); r++)
        {
            col = 0;
            infoA = new AdventureInfo();
            infoA.id = csvt.getInt(r, col++);
            infoA.m_nameA = csvt.getStr(r, col++);
            // Adventure rows skip columns 2 to 5, so cost, reward, icon and the last field come
            // from columns 6 to 9.
            col++;
            col++;
            col++;
            col++;
            infoA.m_cost = csvt.getInt(r, col++);
            infoA.m_reward = csvt.getStr(r, col++);
            infoA.m_icon = csvt.getStr(r, col++);
            infoA.m_pain = csvt.getStr(r, col);
            if (!adventureDic.ContainsKey(infoA.id))
            {
                m_allAdventrue++;
                adventureDic.Add(infoA.id, infoA);
            }
        }
    }

    /// <summary>
    /// Returns null when the id is absent, which includes any call made before Init.
    /// </summary>
    public static GiftBagInfo GetGiftInfo(int id)
    {
        GiftBagInfo info = null;
        if (giftBagDic.TryGetValue(id, out info))
        {
            return info;
        }
        return info;
    }

    public static AdventureInfo GetAdventureInfo(int id)
    {
        AdventureInfo info = null;
        if (adventureDic.TryGetValue(id, out info))
        {
            return info;
        }
        return info;
    }


    public class AdventureInfo
    {
        public int id;
        public string m_nameA;
        public int m_cost;
        public string m_reward;
        public string m_icon;
        public string m_pain;
    }
}
