/*
 * Loads equipment advancement (forward), strengthening and suit tables from CSV into static
 * lookups, and computes attribute multipliers and bonuses from them. Each loader's Init clears and
 * rebuilds its static state, and the getters read only that state, so Init must run first. Several
 * statics come from row order: the forward minimum requirements and the suit minimum count come
 * from the first row, and MaxType and the maximum suit count come from the last. Forward and
 * strengthen ratios compound as a product of (1 + increase) over levels, while suit bonuses add
 * the values for every configured piece count up to the current one. The suit helpers also count
 * an EquipRoleAgent's slot equipment by forward type and level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEquipForwardConfigLoad
{
    /// <summary>
    /// Indexed directly by row id and sized to row count + 1, so every id must lie in 0..row count.
    /// </summary>
    public static EquipForwardConfig[] forwardConfigDic_A = null;
    /// <summary>
    /// Keyed by GetKey(forwardType, forwardLevel); a duplicate type and level pair makes Add throw.
    /// </summary>
    public static Dictionary<long, EquipForwardConfig> forwardConfigDic_B = new Dictionary<long, EquipForwardConfig>();

    /// <summary>
    /// needMinQuality, needMinLevel and needMinStar are taken from the first CSV row only.
    /// </summary>
    public static int needMinQuality;
    public static int needMinLevel;
    public static int needMinStar;
    /// <summary>
    /// Set from the forwardType of the last CSV row.
    /// </summary>
    public static int MaxType;

    private static long GetKey(int x, int y)
    {
        // Packs x into the high 32 bits and adds y into the low bits: (2, 3) becomes 2 << 32 + 3 =
        // 8589934595.
        long key = x;
        key <<= 32;
        key += y;
        return key;
    }

    public static void Init()
    {
        forwardConfigDic_B.Clear();
        Csv.CsvReader csv = new Csv.CsvReader();
        csv.LoadURL("Data/Config/ItemForward.csv", ',', false, true);
        forwardConfigDic_A = new EquipForwardConfig[csv.getYCount() + 1];
        for (int i = 0; i < csv.getYCount(); i++)
        {
            EquipForwardConfig data = new EquipForwardConfig();
            int index = 0;
            data.id = csv.getInt(i, index++);
            data.name = csv.getStr(i, index++);
            data.forwardType = csv.getInt(i, index++);
            data.forwardLevel = csv.getInt(i, index++);
            data.needQuility = csv.getInt(i, index++);
            data.needStar = csv.getInt(i, index++);
            data.needLevel = csv.getInt(i, index++);
            // A comma-separated list of "itemId|count" pairs. Empty pieces from stray commas are
            // skipped, and a malformed pair is logged and skipped while the row still loads.
            string[] costRef = csv.getStr(i, index++).Split(',');
            foreach (string c in costRef)
            {
                if (string.IsNullOrEmpty(c))
                {
                    continue;
                }
                string[] cost = c.Split('|');
                int costNum = 0;
                if (cost.Length < 2 || !int.TryParse(cost[1], out costNum))
                {
                    Debuger.LogError("ItemForward.csv进阶消耗数量配置格式有误 id=" + data.id);
                    continue;
                }
                EquipForwardConfig.ForwardCost forwardCost = new EquipForwardConfig.ForwardCost(cost[0], costNum);
                data.forwardCost.Add(forwardCost);
            }
            // Stored in ten-thousandths: 500 in the table becomes 0.05.
            data.attriUp = (float)csv.getInt(i, index++) / 10000;
            // Same pair format and skipping rules as the cost column.
            string[] backItems = csv.getStr(i, index++).Split(',');
            foreach (string item in backItems)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                string[] itemAndNum = item.Split('|');
                int num = 0;
                if (itemAndNum.Length < 2 || !int.TryParse(itemAndNum[1], out num))
                {
                    Debuger.LogError("ItemForward.csv返还的道具数量配置格式有误 id=" + data.id);
                    continue;
                }
                ItemIdAndNum idAndNum = new ItemIdAndNum(itemAndNum[0], num);
                data.backItemList.Add(idAndNum);
            }
            if (i == 0)
            {
                needMinQuality = data.needQuility;
                needMinLevel = data.needLevel;
                needMinStar = data.needStar;
            }
            if (i == csv.getYCount() - 1)
            {
                MaxType = data.forwardType;
            }
            forwardConfigDic_A[data.id] = data;            
            forwardConfigDic_B.Add(GetKey(data.forwardType, data.forwardLevel), data);
        }
    }

    public static EquipForwardConfig GetByForwardState(int forwardType, int forwardLevel)
    {
        EquipForwardConfig config = null;
        // Returns null when the type and level pair has no row.
        if (forwardConfigDic_B.TryGetValue(GetKey(forwardType, forwardLevel), out config))
        {
            return config;
        }
        return null;
    }

    public static float GetUpRatio(int forwardType, int forwardLevel)
    {
        // Returns 1 for type -1 or when the current level has no row. Otherwise it multiplies (1 +
        // attriUp) over levels 1..forwardLevel: attriUp values of 0.05 and 0.1 give 1.05 * 1.1 =
        // 1.155 at level 2. Level 0 also returns 1, because the loop runs no times.
        float ratio = 1;
        if (forwardType == -1)
        {
            return 1;
        }
        EquipForwardConfig forward = GetByForwardState(forwardType, forwardLevel);
        if (forward == null)
        {
            return 1;
        }
        for (int i = 1; i <= forwardLevel; i++)
        {
            EquipForwardConfig config = GetByForwardState(forwardType, i);            
            ratio *= (1 + config.attriUp);
        }
        return ratio;
    }

}

/// <summary>
/// One advancement row for a single forward type and level.
/// </summary>
public class EquipForwardConfig
{
    public int id;
    //进阶名字
    public string name;
    //进阶类型
    public int forwardType;
    //进阶等级
    public int forwardLevel;
    //需求品质
    public int needQuility;
    //需求星级
    public int needStar;
    //需求等级
    public int needLevel;
    //进阶消耗（道具ID,消耗数量）
    public List<ForwardCost> forwardCost = new List<ForwardCost>();
    //进阶属性增加百分比
    public float attriUp;
    //进阶返还道具
    public List<ItemIdAndNum> backItemList = new List<ItemIdAndNum>();

    public class ForwardCost
    {
        public string costId;
        public int costNum;

        public ForwardCost(string costId, int costNum)
        {
            this.costId = costId;
            this.costNum = costNum;
        }

    }

}

public class UIEquipStrengthenConfigLoad 
{
    /// <summary>
    /// Keyed by "quality|star" from Getkey; a duplicate pair makes Add throw.
    /// </summary>
    public static Dictionary<string, StrengthenConfig> strengthenConfigDic = new Dictionary<string, StrengthenConfig>();

    public static void Init()
    {
        strengthenConfigDic.Clear();
        Csv.CsvReader csv = new Csv.CsvReader();
        csv.LoadURL("Data/Config/itemStrong.csv", ',', false, true);
        for (int i = 0; i < csv.getYCount(); i++)
        {
            int index = 0;
            StrengthenConfig data = new StrengthenConfig();
            data.id = csv.getStr(i, index++);
            data.quality = csv.getInt(i, index++);
            data.star = csv.getInt(i, index++);
            data.limit = csv.getInt(i, index++);
            data.odd = csv.getFloat(i, index++);
            // A cost equip cell that is not an int gives 0.
            if (!int.TryParse(csv.getStr(i, index++),out data.costEquip))
            {
                data.costEquip = 0;
            }
            // An empty cell sets costItem to null instead of an empty list, so readers of costItem
            // must handle null. Malformed pairs are logged and left out.
            string costItemString = csv.getStr(i, index++);
            if (costItemString != string.Empty)
            {
                string[] costItemArray = costItemString.Split(',');
                foreach (string costItemStringOne in costItemArray)
                {
                    StrengthenConfig.CostItem costitem;
                    costitem = new StrengthenConfig.CostItem();
                    string[] keyValuePair = costItemStringOne.Split('|');
                    int itemCount = 0;
                    
                    if (keyValuePair.Length >= 2 && int.TryParse(keyValuePair[1],out itemCount))
                    {
                        costitem.Init(keyValuePair[0], itemCount);
                        data.costItem.Add(costitem);
                    }
                    else
                    {
                        Debuger.LogError("兑换商店表的兑换消耗中的消耗数量配置有误");
                    }                    
                   
                }
            }
            else
            {
                data.costItem = null; 
            }
            
            data.costCurr = csv.getStr(i, index++);
            // Raw comma splits; an empty cell gives a one-element array holding an empty string.
            data.payItem = csv.getStr(i, index++).Split(',');
            data.recycle = csv.getStr(i, index++).Split(',');
            string attribute = csv.getStr(i, index++);
            if (attribute != string.Empty)
            { 
                // Parses the text before the first '%' as a percentage: "5%" gives 0.05.
                data.attriUp = float.Parse(attribute.Split('%')[0])/100f;
            }
            else
            {
                data.attriUp = 0;
            }
            
            // A row with odd equal to 0 is marked as not strengthenable.
            if (data.odd == 0)
            {
                data.isCanStrengh = false;
            }
            else
            {
                data.isCanStrengh = true;
            }
            // A missing or non-numeric value gives 0.
            if(!float.TryParse(csv.getStr(i, index++), out data.attriRateUp))
            {
                data.attriRateUp = 0f;
            }
            strengthenConfigDic.Add(Getkey(data.quality, data.star), data);
        }
    }

    static string Getkey(int quality, int star)
    {
        // Builds keys like "3|2" for quality 3, star 2.
        return string.Format("{0}|{1}",quality,star);
    }

    public static StrengthenConfig GetStrengthByKey(int quality, int star)
    {
        string key = Getkey(quality, star);
        StrengthenConfig config = null;
        if (strengthenConfigDic.TryGetValue(key, out config))
        {
            return config;
        }
        return null;
    }

    public static bool ChangeBuffAttributeByStrength(int quality, int star, ComAttribute value, ComAttribute rate)
    {
        // When a row exists, passes attriRateUp to MultiplyValue on both the value and the rate
        // attributes and returns true. With no row it returns false and calls neither.
        StrengthenConfig config = GetStrengthByKey(quality, star);
        if (config != null)
        {
            value.MultiplyValue(config.attriRateUp);
            rate.MultiplyValue(config.attriRateUp);
            return true;
        }
        return false;
    }

    public static float GetStrengthAttriUpRatio(int quality, int star)
    {
        // Multiplies (1 + attriUp) over stars 0..star-1, leaving out the current star itself. With
        // attriUp values of 0.1 and 0.2, star 2 gives 1.32; star 0 gives 1. A missing star is
        // logged and adds no factor.
        float attriRatio = 1;
        for (int i = 0; i < star; i++)
        {
            string key = Getkey(quality, i);           
            StrengthenConfig strength;
            if (strengthenConfigDic.TryGetValue(key, out strength))
            {
                attriRatio *= (1 + strength.attriUp);
            }           
            else
            {
                Debug.LogError("装备找不到该星级 quality=" + star + " i");
            }
        }
        return attriRatio;
    }
}

public class StrengthenConfig
{
    public string id;
    public int quality;
    public int star;
    public int limit;
    public float odd;
    public int costEquip;
    public string costCurr;
    public string[] payItem;
    public string[] recycle;
    public float attriUp;
    public List<CostItem> costItem = new List<CostItem>();
    public bool isCanStrengh;
    public float attriRateUp;
    public struct CostItem
    {
        public string itemId;
        public int itemNum;
        public void Init(string itemId, int itemNum)
        {
            this.itemId = itemId;
            this.itemNum = itemNum;
        }
    }
}

public class UIEquipSuitConfigLoad 
{
    /// <summary>
    /// Keyed by the SuitStateData struct, which matches by its type, stage and number field values.
    /// </summary>
    public static Dictionary<SuitStateData, EquipSuitConfig> equipSuitConfigDic = new Dictionary<SuitStateData, EquipSuitConfig>();
    /// <summary>
    /// Overwritten on every row, so it ends up as the type of the last row.
    /// </summary>
    public static int maxTypeNum = 0;
    /// <summary>
    /// minSuitNumber comes from the first row and maxSuitNumber from the last, so the bounds depend
    /// on row order.
    /// </summary>
    public static int minSuitNumber = 0;
    public static int maxSuitNumber = 0;
    public static void Init()
    {
        equipSuitConfigDic.Clear();
        Csv.CsvReader csv = new Csv.CsvReader();
        csv.LoadURL("Data/Config/ItemSuit.csv", ',', false, true);
        for (int i = 0; i < csv.getYCount(); i++)
        {
            int index = 0;
            EquipSuitConfig data = new EquipSuitConfig();
            data.id = csv.getInt(i, index++);
            data.type = csv.getInt(i, index++);
            data.stage = csv.getInt(i, index++);
            data.number = csv.getInt(i, index++);
            data.suitState = new SuitStateData(data.type, data.stage, data.number);
            string[] stateId = csv.getStr(i, index++).Split(',');
            foreach (string id in stateId)
            {
                if (string.IsNullOrEmpty(id))
                {
                    continue;
                }
                data.stateIdList.Add(id);
            }
            data.capacityValue = csv.getFloat(i, index++);
            data.capacityRate = csv.getFloat(i, index++);
            equipSuitConfigDic.Add(data.suitState, data);
            maxTypeNum = data.type;
            if (i == 0)
            {
                minSuitNumber = data.number;
            }
            if (i == csv.getYCount() - 1)
            {
                maxSuitNumber = data.number;
            }
        }
    }

    public static EquipSuitConfig Get(int type, int stage, int number)
    {
        EquipSuitConfig config = null;
        SuitStateData suitStateData = new SuitStateData(type, stage, number);
        // Leaves config null when no row matches.
        equipSuitConfigDic.TryGetValue(suitStateData, out config);
        return config;
    }

    public static List<string> GetStateIdList(int type, int stage, int number)
    {
        // Returns null rather than an empty list when no row matches.
        List<string> list = null;
        EquipSuitConfig config = Get(type, stage, number);
        if (config != null)
        {
            list = Get(type, stage, number).stateIdList;
        }
        return list;
    }

    /// <summary>
    /// 默认没穿6件装备，[0]2件套  [1]3件套 [2]4件套 [3]5件套 [4]6件套
    /// </summary>
    /// <param name="type"></param>
    /// <param name="stage"></param>
    /// <returns></returns>
    public static List<List<string>> GetConfigStateIdList(int type, int stage)
    {
        // Adds one list per piece count from minSuitNumber to maxSuitNumber. A count with no row
        // is left out, so list positions move. With min 2 and max 6 all present, index 0 holds the
        // 2-piece ids.
        List<List<string>> configStateIdList = new List<List<string>>();
        for (int i = minSuitNumber; i <= maxSuitNumber; i++)
        {
            List<string> list = GetStateIdList(type, stage, i);
            if (list != null)
            {
                configStateIdList.Add(list);
            }
        }
        return configStateIdList;
    }
    /// <summary>
    /// 传入装备套装数量，获得配置的数量的属性，如3套时，返回121的属性
    /// 为1时， 111; 2时111和121
    /// </summary>
    /// <param name="type"></param>
    /// <param name="stage"></param>
    /// <param name="number"></param>
    /// <returns></returns>
    public static List<List<string>> GetConfigStateIdList(int type, int stage, int number)
    {
        List<List<string>> configStateIdList = new List<List<string>>();
        // Like the overload above, but stops at the given number instead of maxSuitNumber.
        for (int i = minSuitNumber; i <= number; i++)
        {
            List<string> list = GetStateIdList(type, stage, i);
            if (list != null)
            {
                configStateIdList.Add(list);
            }
        }
        return configStateIdList;
    }
    /// <summary>
    /// 获得增加属性的倍数
    /// </summary>
    /// <param name="type"></param>
    /// <param name="stage"></param>
    /// <param name="number"></param>
    /// <returns></returns>
    public static float GetSuitUpCapacityRate(int type, int stage, int number)
    {
        // Returns 0 when the given count has no row. Otherwise it adds the capacityRate of that
        // count and of every lower count down to minSuitNumber, each of which needs a row. With
        // min 2, number 4 and rates 0.1, 0.15 and 0.2, the result is 0.45.
        float rate = 0;
        EquipSuitConfig config = Get(type, stage, number);
        if (config != null)
        {
            rate += config.capacityRate;
            for (int i = number - 1; i >= minSuitNumber; i--)
            {
                EquipSuitConfig config2 = Get(type, stage, i);
                rate += config2.capacityRate;
            }
        }
        return rate;
    }

    public static float GetSuitUpCapacityValue(int type, int stage, int number)
    {
        // Same accumulation as GetSuitUpCapacityRate, applied to capacityValue.
        float value = 0;
        EquipSuitConfig config = Get(type, stage, number);
        if (config != null)
        {
            value += config.capacityValue;
            for (int i = number - 1; i >= minSuitNumber; i--)
            {
                EquipSuitConfig config2 = Get(type, stage, i);
                value += config2.capacityValue;
            }
        }
        return value;
    }

    public static EquipSuitConfig GetOneConfig(EquipRoleAgent equipRoleAgent, int type, int stage)
    {
        EquipSuitConfig config = new EquipSuitConfig();
        //部位号 装备
        Dictionary<int, Equip> equipDic = equipRoleAgent.GetSlotEquips();
        // Counts slot equipment whose forward type and level both match, caps the count at
        // maxSuitNumber, and returns that count's config or null.
        int num = 0;
        foreach (var keyValue in equipDic)
        {
            if (keyValue.Value.forwardType == type && keyValue.Value.forwardLevel == stage)
            {
                num++;
            }
        }
        num = num <= maxSuitNumber ? num : maxSuitNumber;
        config = Get(type, stage, num);
        return config;
    }

    public static List<EquipSuitConfig> GetConfigList(EquipRoleAgent equipRoleAgent)
    {
        List<EquipSuitConfig> list = new List<EquipSuitConfig>();
        //部位号 装备
        Dictionary<int, Equip> equipDic = equipRoleAgent.GetSlotEquips();
        // For each type from 1 to maxTypeNum, groups that type's equipped pieces by forward level.
        for (int i = 1; i <= maxTypeNum; i++)
        {
            Dictionary<int, int> levelList = new Dictionary<int, int>();
            foreach (var keyValue in equipDic)
            {
                if (keyValue.Value.forwardType == -1)
                {
                    continue;
                }
                if (keyValue.Value.forwardType == i)
                {
                    //如果没有这个等级，添加一个，如果有，增加数量
                    if (!levelList.ContainsKey(keyValue.Value.forwardLevel))
                    {
                        levelList.Add(keyValue.Value.forwardLevel, 1);
                    }
                    else
                    {
                        // The count per level stops growing at maxSuitNumber, so it always stays a
                        // configured upper bound.
                        if (levelList[keyValue.Value.forwardLevel] < maxSuitNumber)
                        {
                            levelList[keyValue.Value.forwardLevel]++;
                        }
                    }
                }
            }
            if(levelList.Count > 0)
            {
                foreach(KeyValuePair<int,int> pair in levelList)
                {
                    // Levels with fewer than 2 matching pieces give no suit. Example: three type-1
                    // pieces at level 2 and one at level 3 add only Get(1, 2, 3).
                    if (pair.Value < 2)
                    {
                        continue;
                    }
                    EquipSuitConfig config = Get(i, pair.Key, pair.Value);
                    if (config != null)
                    {
                        list.Add(config);
                    }
                }      
            }                      
        }
        return list;
    }


}

public class EquipSuitConfig
{
    public int id;
    public int type;
    public int stage;
    public int number;
    public SuitStateData suitState; 
    public List<string> stateIdList = new List<string>();
    public float capacityValue;
    public float capacityRate;
}

/// <summary>
/// Value-type key for equipSuitConfigDic; equal field values mean the same key.
/// </summary>
public struct SuitStateData
{
    public int type;
    public int stage;
    public int number;
    public SuitStateData(int type, int stage, int number)
    {
        this.type = type;
        this.stage = stage;
        this.number = number;
    }
}
