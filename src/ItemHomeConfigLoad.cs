/*
 * Loads itemHome.csv into two lookup tables: one maps a suipian id to its item id, the other maps
 * back. Init must run before either getter. Each getter logs an error and returns null for an id
 * not in its table.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemHomeConfigLoad
{
    public static Dictionary<string, ItemHomeConfig> itemHomeConfigDic_suipian = new Dictionary<string, ItemHomeConfig>();
    public static Dictionary<string, ItemHomeConfig> itemHomeConfigDic_equip = new Dictionary<string, ItemHomeConfig>();
    
    public static void Init()
    {
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/itemHome.csv", ',', false, true);

        // Column 0 holds the suipian id and column 1 the item id. When an id repeats, the first
        // row keeps its entry, so calling Init again adds nothing.
        for (int y = 0; y < reader.getYCount(); ++y)
        {
            int x = 0;
            ItemHomeConfig data = new ItemHomeConfig();
            data.suipianId = reader.getStr(y, x++);
            data.itemId = reader.getStr(y, x++);
            if (!itemHomeConfigDic_suipian.ContainsKey(data.suipianId))
            {
                itemHomeConfigDic_suipian.Add(data.suipianId, data);
            }

            if (!itemHomeConfigDic_equip.ContainsKey(data.itemId))
            {
                itemHomeConfigDic_equip.Add(data.itemId, data);
            }
        }
    }

    public static string GetItemIdBySuipianId(string suipianId)
    {
        ItemHomeConfig data = null;
        if (itemHomeConfigDic_suipian.TryGetValue(suipianId, out data))
        {
            return data.itemId;
        }
        Debuger.LogError("itemHome.csv表不包含碎片ID" + suipianId);
        return null;
    }

    public static string GetSuipianIdByItemId(string itemId)
    {
        ItemHomeConfig data = null;
        if (itemHomeConfigDic_equip.TryGetValue(itemId, out data))
        {
            return data.suipianId;
        }
        Debuger.LogError("itemHome.csv表不包含道具ID" + itemId);
        return null;
    }
}

public class ItemHomeConfig
{
    public string suipianId;
    public string itemId;

    /// <summary>
    /// Sets both ids; the loader above fills the fields directly.
    /// </summary>
    public void Init(string suipianId, string itemId)
    {
        this.suipianId = suipianId;
        this.itemId = itemId;
    }
}
