/*
 * Holds one cost entry (an item id and a count) and builds lists of them from a delimited string
 * or a JSON array. Add merges counts into an existing list: it raises the count of the first entry
 * with the same id or appends a new entry. So a list built only through Add holds each id once.
 * Lists from Parse can repeat an id, which is why GetNum sums every matching entry instead of
 * stopping at the first.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 消耗材料类
/// </summary>
public class CostMaterial
{
    public string itemId;
    public int num;
    public CostMaterial(string itemId, int num)
    {
        this.itemId = itemId;
        this.num = num;
    }

    //参数data格式为:"物品id|数量,物品id|数量"
    /// <summary>
    /// 解析葫芦坑材料
    /// </summary>
    public static List<CostMaterial> Parse(string data)
    {
        List<CostMaterial> a = new List<CostMaterial>();
        // Null, empty and the literal "-1" all give an empty list, never null.
        if (string.IsNullOrEmpty(data) || data == "-1")
        {
            return a;
        }

        List<string> strList = StringUtils.ParseStrList(data, ',');
        foreach (string str in strList)
        {
            if (string.IsNullOrEmpty(str))
            {
                continue;
            }
            // Only the part after the first '|' is read as the count; anything after a second '|'
            // is ignored.
            string[] array = str.Split('|');
            //array[0]物品id，array1数量
            int num =0;
            // An entry with no '|' is kept with count 0, and only an unparsable count is logged
            // and dropped. For example, "1001|3,1002,1003|x" yields (1001,3) and (1002,0), and
            // logs "1003|x".
            if (array.Length == 0 || (array.Length >= 2 && !int.TryParse(array[1], out num)))
            {
                Debuger.LogError("数据解析出错" + str);
            }
            else
            {
                a.Add(new CostMaterial(array[0], num));
            }
        }
        return a;
    }


    /// <summary>
    /// 解析json消耗材料
    /// </summary>
    public static List<CostMaterial> Parse(JSONArray arr)
    {
        List<CostMaterial> a = new List<CostMaterial>();
        if (arr == null)
        {
            return a;
        }
        for (int i = 0; i < arr.Count(); i++)
        {
            JSONObject jsonObject = arr.getJSONObject(i);
            // Each element must be an object with the keys "id" and "nums".
            a.Add(new CostMaterial(jsonObject.getString("id"), jsonObject.getInt("nums")));
        }
        return a;
    }
    /// <summary>
    /// 增加消耗材料
    /// </summary>
    /// <param name="b">增加的消耗材料</param>
    public static void Add(List<CostMaterial> a, List<CostMaterial> b)
    {
        // Goes entry by entry through the single-item Add, so ids repeated inside b are merged
        // too.
        foreach (CostMaterial current in b)
        {
            Add(a, current.itemId, current.num);
        }
    }
    /// <summary>
    /// 增加消耗材料数量
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="num"></param>
    public static void Add(List<CostMaterial> a, string itemId, int num)
    {
        // Changes the matching entry in place. For example, if a holds (A,2), then Add(a,"A",3)
        // leaves (A,5) and adds no new entry.
        foreach (CostMaterial current in a)
        {
            if (current.itemId == itemId)
            {
                current.num += num;
                return;
            }
        }
        CostMaterial costMaterial = new CostMaterial(itemId, num);
        a.Add(costMaterial);
    }
    /// <summary>
    /// 获取某材料数量
    /// </summary>
    /// <param name="itemId">材料id</param>
    /// <returns></returns>
    public static int GetNum(List<CostMaterial> a, string itemId)
    {
        int num = 0;
        foreach (CostMaterial current in a)
        {
            if (current.itemId == itemId)
            {
                num += current.num;
            }
        }
        return num;
    }
    /// <summary>
    /// 材料是否是装备
    /// </summary>
    public bool IsEquip
    {
        get
        {
            // Looks up the prototype on every read; nothing is cached.
            return ItemPrototypeLoad.GetItemPrototype(itemId).IsEquipType();
        }
    }
}
