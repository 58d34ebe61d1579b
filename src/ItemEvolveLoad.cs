/*
 * Loads the item evolve table from CSV into two static maps and answers lookups on them. Load
 * needs the item manager's prototypes, because each row's target id is resolved there to copy its
 * type. itemEvolves keys recipes by target item id. itemEvolves_sp keys them by the first accepted
 * material, and the fragment lookups and GetConsumeSuipianNum use that map.
 */
using System.Collections.Generic;
using Csv;

/// <summary>
/// Csv文件载入
/// </summary>
/// 
public class ItemEvolveLoad
{
    public static Dictionary<string, ItemEvolve> itemEvolves = new Dictionary<string, ItemEvolve>();
    public static Dictionary<string, ItemEvolve> itemEvolves_sp = new Dictionary<string, ItemEvolve>();

    /// <summary>
    /// Keyed by the target item id, not by a material.
    /// </summary>
    public static ItemEvolve GetItemEvolve(string itemId)
    {
        ItemEvolve prototype = null;
        if (itemEvolves.TryGetValue(itemId, out prototype))
        {
            return prototype;
        }
        return null;
    }

    /// <summary>
    /// Scans every recipe and appends those that use itemId as a material; the list passed in is
    /// not cleared first.
    /// </summary>
    public static void GetCanEvolveItemByMaterials(string itemId, List<ItemEvolve> itemEvoleList)
    {
        foreach (KeyValuePair<string, ItemEvolve> item in itemEvolves)
        {
            if (item.Value.materials.ContainsKey(itemId))
            {
                itemEvoleList.Add(item.Value);
            }
        }
    }

    public static List<ItemEvolve> GetCanEvolveItemByMaterials(string itemId)
    {
        List<ItemEvolve> values = new List<ItemEvolve>();
        foreach (KeyValuePair<string, ItemEvolve> item in itemEvolves)
        {
            if (item.Value.materials.ContainsKey(itemId))
            {
                values.Add(item.Value);
            }
        }
        return values;
    }

    public static ItemEvolve GetItemEvoleBySuipianId(string suipianItemId)
    {
        ItemEvolve _itemEvolve = null;
        if (itemEvolves_sp.TryGetValue(suipianItemId, out _itemEvolve))
        {
            return _itemEvolve;
        }

        return null;
    }

    /// <summary>
    /// Returns how many of this fragment its main recipe needs, or 0 when no recipe lists it as the
    /// main fragment.
    /// </summary>
    public static int GetConsumeSuipianNum(string suipianItemId)
    {
        var itemEvolve = ItemEvolveLoad.GetItemEvoleBySuipianId(suipianItemId);
        int num = 0;
        if (itemEvolve != null && itemEvolve.materials.TryGetValue(suipianItemId, out num))
        {
            return num;
        }

        return 0;
    }

    public static void Load()
    {
        itemEvolves.Clear();
        itemEvolves_sp.Clear();

        //道具进化:id,targetid,suipian1,num1,suipian2,num2,suipian3,num3
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/itemEvolve.csv", ',', false, true);

        for (int i = 0; i < reader.getYCount(); i++)
        {
            int colum = 0;
            ItemEvolve _itemEvolve = new ItemEvolve();
            _itemEvolve.id = reader.getStr(i, colum++);
            _itemEvolve.targetItemId = reader.getStr(i, colum++);
            ItemPrototype prototype = AllConfigLoad.instance.itemManager.GetItemPrototype(_itemEvolve.targetItemId);
            if(prototype != null)
            {
                _itemEvolve.type = prototype.type;
            }
            else
            {
                Debuger.LogError("道具进化表出错" + " id=" + _itemEvolve.id + " 道具ID出错" + " id" + _itemEvolve.targetItemId);
                // A row whose target is unknown is skipped entirely and is registered in neither
                // map.
                continue;
            }
            string itemId;
            string emptyItemId = string.Empty;
            for (int j = 0; j < 3; j++)
            {
                itemId = reader.getStr(i, colum++);
                int num = 0;
                var itemCount = reader.getStr(i, colum++);
                // Empty material slots are skipped. An unparsable or non-positive count, or an id
                // already in this row, drops only that pair.
                if (!string.IsNullOrEmpty(itemId))
                {
                    if (!int.TryParse(itemCount, out num) || num <= 0)
                    {
                        Debuger.LogError("item.xls内道具进化表配置出错,第" + j + "个道具数量:" + num);
                        continue;
                    }
                    else if (_itemEvolve.materials.ContainsKey(itemId))
                    {
                        Debuger.LogError("idd:" + itemId);
                        continue;
                    }
                    else
                    {
                        _itemEvolve.materials.Add(itemId, num);
                        // Only slot 0 can become the main fragment key. If that pair was dropped,
                        // the key keeps its initial value, and a later row in the same state logs
                        // a duplicate.
                        if (j == 0)
                        {
                            emptyItemId = itemId;
                        }
                    }
                    
                }
            }
            // On a repeated target id the first row is kept and later ones only log.
            if (itemEvolves.ContainsKey(_itemEvolve.targetItemId) == false)
            {
                itemEvolves.Add(_itemEvolve.targetItemId, _itemEvolve);
            }
            else
            {
                Debuger.LogError("itemEvolve.csv 道具升级表 目标id重复 =" + _itemEvolve.targetItemId);
            }

            //第一个碎片为主合成碎片
            if (itemEvolves_sp.ContainsKey(emptyItemId) == false)
            {
                itemEvolves_sp.Add(emptyItemId, _itemEvolve);
            }
            else
            {
                Debuger.LogError("itemEvolve.csv 道具升级表 碎片ID重复 =" + emptyItemId);
            }
        }
    }

}
