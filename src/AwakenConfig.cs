/*
 * Loads equipment awakening settings from three CSV tables into static dictionaries, then answers
 * lookups and cost totals from them. Each loader's Init clears its dictionary and re-reads its
 * table row by row, so Init must run before any getter. The up-level cost methods read both the
 * level-cost table and the quality table, so both of those Init calls must have run first. Each
 * level step costs the level table's base item count times the quality's upLevelRatio, truncated
 * to int, and the totals add up those truncated steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the global awakening limits. AwakenLevelLimit is indexed by how many awakened attributes
/// an equip already has, giving the equip level needed for the next one (see IsPromptAwaken in
/// UIEquipAwakenAgent).
/// </summary>
public class UIEquipAwakenConfigValue 
{
    //允许的最高品质
    public int AwakenQualityLimit;
    //穿戴等级限制
    public int[] AwakenLevelLimit;

    /// <summary>
    /// Item id and count spent on one awakening; IsPromptAwaken compares costItemNum with the
    /// number of that item the player holds.
    /// </summary>
    public WakeCost awakeCost;

    public struct WakeCost
    {
        public string costItemId;
        public int costItemNum;

        public WakeCost(string id, int num)
        {
            costItemId = id;
            costItemNum = num;
        }
    }
    //连续激活消耗
    public int continuousAwakenNum;
    //连续激活后的最终品质结束
    public int continuousAwakenEndQuality;
    //同一属性可激活的数量
    public int qualityNumLimit;
    //召唤师可激活同属性数量
    public int summonerEquipNumMax;
}

public class UIEquipAwakenQualityDataConfigLoad 
{
    /// <summary>
    /// Keyed by quality. Dictionary.Add throws if two rows share a quality.
    /// </summary>
    public static Dictionary<int, UIEquipAwakenQualityDataConfig> awakenAttriConfigDic = new Dictionary<int, UIEquipAwakenQualityDataConfig>();
    /// <summary>
    /// Overwritten on every row, so after Init it holds the return item id from the last row read.
    /// </summary>
    public static string costItemId;

    public static void Init()
    {
        
        awakenAttriConfigDic.Clear();
        Csv.CsvReader csv = new Csv.CsvReader();
        csv.LoadURL("Data/Config/ItemWakeQuaConfig.csv", ',', false, true);
        for (int i = 0; i < csv.getYCount(); i++)
        {
            // Column cursor. Reads use inde++, and the bare inde++ and inde+=2 skip unused
            // columns, so quality is column 0, maxLevel column 2, the return item column 5, the
            // recovery list column 6 and the ratio column 7.
            int inde = 0;
            UIEquipAwakenQualityDataConfig data = new UIEquipAwakenQualityDataConfig();
            data.quality = csv.getInt(i, inde++);
            inde++;
            //最高等级
            data.maxLevel = csv.getInt(i, inde++);
            inde+=2;
            //升级返还列
            string[] backCost = csv.getStr(i, inde++).Split('|');
            string itemId = backCost[0];
            costItemId = itemId;
            int num = 0;
            if (int.TryParse(backCost[1],out num))
            {
                data.backCost = new UIEquipAwakenQualityDataConfig.BackCost(itemId, num);
            }
            //返还升级消耗列
            string[] equipBackCost = csv.getStr(i, inde++).Split(',');
            foreach (string bc in equipBackCost)
            {
                string[] costs = bc.Split('|');
                string eItemId = costs[0];
                int eNum = 0;
                if (!int.TryParse(costs[1], out eNum))
                {
                    continue;
                }
                data.equipRecoveryCost.Add(new ItemIdAndNum(eItemId, eNum));
            }
            //道具属性系数
            data.upLevelRatio = csv.getFloat(i, inde++);
            awakenAttriConfigDic.Add(data.quality, data);
        }


    }

    public static int GetAwakenQualityMaxLevel(int quality)
    {
        // Returns 0 for an unknown quality. The cost methods loop while i < maxLevel, so 0 makes
        // them do no steps.
        int maxLevel = 0;
        
        if (awakenAttriConfigDic.ContainsKey(quality))
        {
            maxLevel = awakenAttriConfigDic[quality].maxLevel;
        }
        return maxLevel;
    }

    public static UIEquipAwakenQualityDataConfig Get(int quality)
    { 
        // Returns null when the quality has no row.
        if(awakenAttriConfigDic.ContainsKey(quality))
        {
            return awakenAttriConfigDic[quality];
        }
        return null;
    }

    public static ItemIdAndNum GetOneRecoveryCost(int quality,string itemId)
    {
        // Returns the first recovery entry with a matching item id, or null when the quality or
        // the item is absent.
        UIEquipAwakenQualityDataConfig config = Get(quality);
        if (config != null )
        {
            var list = config.equipRecoveryCost;
            foreach (var recoveryCost in list)
            {
                if (recoveryCost.itemId == itemId)
                {
                    return recoveryCost;
                }
            }
        }
        return null;
    }

}


public class UIEquipAwakenQualityDataConfig
{
    //装备品质
    public int quality;
    //最高等级
    public int maxLevel;
    //升级返还基础道具：道具ID，数量（唯一）
    public BackCost backCost;
    //升级返还属性道具
    public List<ItemIdAndNum> equipRecoveryCost = new List<ItemIdAndNum>();
    //道具属性系数
    public float upLevelRatio;
    public struct BackCost
    {
        public string backItemId;
        public int backItemNum;

        public BackCost(string itemId, int itemNum)
        {
            backItemId = itemId;
            backItemNum = itemNum;
        }
    }
}

public class UIEquipAwakenTypeConfigLoad
{
    /// <summary>
    /// Keyed by type id; duplicate ids make Add throw.
    /// </summary>
    public static Dictionary<int, UIEquipAwakenTypeConfig> awakenTypeConfigDic = new Dictionary<int, UIEquipAwakenTypeConfig>();

    public static void Init()
    {
        awakenTypeConfigDic.Clear();
        Csv.CsvReader csv = new Csv.CsvReader();
        csv.LoadURL("Data/Config/ItemWakeTypeConfig.csv", ',', false, true);
        for (int i = 0; i < csv.getYCount(); i++)
        {
            int inde = 0;
            UIEquipAwakenTypeConfig data = new UIEquipAwakenTypeConfig();
            data.id = csv.getInt(i, inde++);
            data.remarksName = csv.getStr(i, inde++);
            awakenTypeConfigDic.Add(data.id, data);
        }

    }

    public static string GetAwakenTypeName(int id)
    {
        // An unknown id yields an empty string rather than null.
        string remarksName = string.Empty;
        if (awakenTypeConfigDic.ContainsKey(id))
        {
            remarksName = awakenTypeConfigDic[id].remarksName;
        }
        return remarksName;
    }
}



public class UIEquipAwakenTypeConfig
{
    public int id;
    public string remarksName;
}

public class UIEquipAwakenUpLevelConfigLoad 
{
    //装备升级消耗配置
    public static Dictionary<int, UIEquipAwakenUpLevelConfig> awakenUpLevelConfigDic = new Dictionary<int, UIEquipAwakenUpLevelConfig>();

    public static void Init()
    {
        awakenUpLevelConfigDic.Clear();
        Csv.CsvReader csv = new Csv.CsvReader();
        csv.LoadURL("Data/Config/ItemWakeLevelCost.csv", ',', false, true);
        for (int i = 0; i < csv.getYCount(); i++)
        {
            int inde = 0;
            UIEquipAwakenUpLevelConfig data = new UIEquipAwakenUpLevelConfig();
            //装备等级
            data.level = csv.getInt(i, inde++);
            data.remarks = csv.getStr(i, inde++);
            //每级基础消耗道具
            string[] cost = csv.getStr(i, inde++).Split('|');
            string itemId = cost[0];
            int itemNum = 0;
            // A bad count is only logged; the row is still stored with itemNum 0.
            if (!int.TryParse(cost[1],out itemNum))
            {
                Debuger.LogError("ItemWakeLevelCost.csv消耗基础道具列配置有误，消耗数量必须为整数");
            }
            data.costItem = new UIEquipAwakenUpLevelConfig.CostItem(itemId, itemNum);
            awakenUpLevelConfigDic.Add(data.level, data);
        }
    }

    public static UIEquipAwakenUpLevelConfig GetCostItem(int level)
    {
        UIEquipAwakenUpLevelConfig config = null;
        // Logs and returns null for a missing level. The cost methods below use the result
        // directly, so every level they walk must be in the table.
        if (!awakenUpLevelConfigDic.TryGetValue(level,out config))
        {
            Debuger.LogError("ItemWakeUpQuaCost.csv不包含等级为:" + level + "的升级消耗数据");
        }
        return config;
    }

    /// <summary>
    /// 目标等级需要的消耗
    /// </summary>
    /// <param name="toLevel"></param>
    /// <returns></returns>
    public static int GetToLevelCostNum(int quality, int toLevel)
    {
        // Sums the steps for levels 1 to toLevel-1. Example: base counts 10 and 15 with ratio 1.5
        // give 15 + 22 (22.5 truncated) = 37 for toLevel 3; toLevel 1 gives 0.
        int sum = 0;
        for (int i = 1; i < toLevel; i++)
        {
            float cost = GetCostItem(i).costItem.itemNum * UIEquipAwakenQualityDataConfigLoad.Get(quality).upLevelRatio;
            sum += (int)cost;
        }
        return sum;

    }

    /// <summary>
    /// 已有的道具升到最高等后还剩的道具数量
    /// </summary>
    /// <returns></returns>
    public static int GetCostMaxNum(int quality, int haveNum = -1)
    {
        // Walks the steps from level 1 toward the quality's max level and adds each step while
        // haveNum still covers the running total; it stops at the first step it can't afford. With
        // haveNum -1 it returns the full cost to max level. It returns the amount used: steps of
        // 15 and 22 with haveNum 30 give 15.
        int cost = 0;
        int maxLevel = UIEquipAwakenQualityDataConfigLoad.GetAwakenQualityMaxLevel(quality);
        for (int i = 1; i < maxLevel; i++)
        {
            float itemCost = GetCostItem(i).costItem.itemNum * UIEquipAwakenQualityDataConfigLoad.Get(quality).upLevelRatio;
            int needCost = cost + (int)itemCost;
            if (haveNum == -1||haveNum >= needCost)
            {
                cost = needCost;
            }
            else
            {
                break;
            }
        }
        return cost;
    }

    /// <summary>
    /// 已有的道具升到尽量高但不能大于(ref)需要的道具数量
    /// </summary>
    /// <returns></returns>
    public static int[] GetCostMaxData(int quality, int haveNum,int beginLevel)
    {
        // Same greedy walk as GetCostMaxNum, but it starts at beginLevel and also returns the
        // level reached as {cost, upToLevel}. Example: step costs of 22 at level 2 and 30 at level
        // 3, maxLevel 4, haveNum 40 give {22, 3}. If beginLevel is at or above maxLevel, it
        // returns {0, beginLevel}.
        int cost = 0;
        int maxLevel = UIEquipAwakenQualityDataConfigLoad.GetAwakenQualityMaxLevel(quality);       
        int upToLevel = beginLevel;
        for (int i = beginLevel; i < maxLevel; i++)
        {
            float itemCost = GetCostItem(i).costItem.itemNum * UIEquipAwakenQualityDataConfigLoad.Get(quality).upLevelRatio;
            int needCost = cost + (int)itemCost;
            if (haveNum == -1 || haveNum >= needCost)
            {
                cost = needCost;
            }
            else
            {
                break;
            }
            
            // Advances only after a step was paid for, so upToLevel is beginLevel plus the number
            // of affordable steps.
            upToLevel++;
            
        }       
        return new int[] { cost, upToLevel};
    }

}


public class UIEquipAwakenUpLevelConfig
{
    //装备等级
    public int level;
    //装备注释（双语ID或者中文注释）
    public string remarks;
    //每级基础消耗道具
    public CostItem costItem;

    public struct CostItem
    {
        public string itemId;
        public int itemNum;

        public CostItem(string itemId, int itemNum)
        {
            this.itemId = itemId;
            this.itemNum = itemNum;
        }
    }
}
