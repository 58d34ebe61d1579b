/*
 * Loads per-level upgrade rows, each a level and a price id, into an array indexed by level. Each
 * ItemUpgrade fetches its Money from ItemManager.GetPrice on the first request and caches it.
 * ItemManager.InitItemPrice must therefore have run by then. GetPriceGoldByLevel adds up the gold
 * cost of each step between two levels.
 */
using System.Collections.Generic;

public class ItemUpgrade
{
    public int level = 1;
    public string priceid;
    public Money price;
    public Dictionary<string, int> materials = new Dictionary<string, int>();
    /// <summary>
    ///    
    /// 返回时是检查是否够材料升级.
    /// </summary>
    public bool IsCanUpgrade(Dictionary<string,SummonerBag.BagInfo> roleItems, out string lackItemid)
    {
        // Returns false at the first material, in dictionary order, that is missing or short, and
        // leaves its id in lackItemid. An empty materials map returns true.
        lackItemid = string.Empty;
       
        foreach(var tmp in materials)
        {
            if (!roleItems.ContainsKey(tmp.Key) || roleItems[tmp.Key].count < tmp.Value)
            {
                lackItemid = tmp.Key;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 升级到下一等级需要多少钱
    /// </summary>
    public Money GetUpgradeMoney()
    {
       
        // Only a non-null price is cached; a failed lookup is retried and logged again on the next
        // call.
        if (price == null)
        {
            price = MainThread.instance.itemManager.GetPrice(priceid);
        }
        return price;
    }
}

public class ItemUpgradeLoad
{
    static ItemUpgrade[] itemUpgrades = null;

    public static ItemUpgrade Get(int level)
    {
        // Returns null before Load runs and for levels outside the array.
        if (itemUpgrades == null || level >= itemUpgrades.Length || level < 0)
        {
            return null;
        }
        return itemUpgrades[level];
    }

    public static void Load()
    {
        Csv.CsvReader rd = new Csv.CsvReader();
        rd.LoadURL("Data/Config/itemLevel.csv");
        // Sized to the row count plus one and indexed directly by level, so a level above the row
        // count makes Load throw.
        itemUpgrades = new ItemUpgrade[rd.getYCount() + 1];
        for (int y = 0; y < rd.getYCount(); y++)
        {
            ItemUpgrade info = new ItemUpgrade();
            int i = 0;
            info.level = rd.getInt(y, i++);
            info.priceid = rd.getStr(y, i++);
           
            // The first row for a level is kept and later duplicates are only logged.
            if (itemUpgrades[info.level] == null)
            {
                itemUpgrades[info.level] = info;
            }
            else
            {
                Debuger.LogError("装备等级重复 level=" + info.level);
            }
        }
    }

    /// <summary>
    /// 装备等级升级需要的钱
    /// </summary>
    public static Money GetPriceByLevel(int level)
    {
        ItemUpgrade info = ItemUpgradeLoad.Get(level);
        if (info != null)
        {
            return info.GetUpgradeMoney();
        }
        else
        {
            Debuger.LogError("不存在等级:" + level);
        }
        return null;
    }
    
    /// <summary>
    /// 获取从当前到目标所需要的金币
    /// </summary>
    /// <param name="level">当前等级</param>
    /// <param name="targetLevel">目标等级</param>
    public static int GetPriceGoldByLevel(int level, int targetLevel)
    {
        // Both levels must be positive and smaller than the array length. The loop adds row i for
        // each i from level up to targetLevel − 1, so going from 3 to 6 adds rows 3, 4 and 5. A
        // targetLevel at or below level returns 0 with no log.
        if(itemUpgrades != null&&itemUpgrades.Length > level && itemUpgrades.Length > targetLevel&& level > 0 && targetLevel > 0)
        {
            int price = 0;
            for (int i = level; i < targetLevel; i++)
            {
                // GetById(0) reads the amount InitItemPrice stored under id 0, which comes from
                // the third column of the price row.
                price += itemUpgrades[i].GetUpgradeMoney().GetById(0);
            }
            return price;
        }
        Debuger.ErrorLog("等级传入有误!level:{0} targetLevel:{1}", level, targetLevel);
        return 0;
    }
}
