/*
 * Loads the item compose table from CSV into a static dictionary that groups rows by type. Each
 * row becomes a UIItemComposeConfig with its target item, count, material list, display rate and
 * remarks. Init must run before Get or any other reader of the dictionary, and each call rebuilds
 * it from scratch. UIItemComposePanel reads the same dictionary directly and may add empty groups
 * to it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 读取ItemCompose.csv表
/// </summary>
public class UIItemComposeConfigLoad
{
    //ItemComposeConfig按type分类的
    public static Dictionary<int, UIItemComposeConfigTypeData> itemComposeConfigTypeDataDic = new Dictionary<int, UIItemComposeConfigTypeData>();

    public static void Init()
    {
        itemComposeConfigTypeDataDic.Clear();

        Csv.CsvReader csvReader = new Csv.CsvReader();
        csvReader.LoadURL("Data/Config/ItemCompose.csv", ',', false, true);

        // Columns are read in a fixed order by incrementing x, so a column inserted or moved in
        // the CSV shifts every field after it.
        for (int y = 0; y < csvReader.getYCount(); y++)
        {
            int x = 0;
            UIItemComposeConfig uiItemComposeConfig = new UIItemComposeConfig();
            //合成表id
            uiItemComposeConfig.id = csvReader.getInt(y, x++);
            //type
            uiItemComposeConfig.type = csvReader.getInt(y, x++);
            //type显示名
            uiItemComposeConfig.typeName = csvReader.getStr(y, x++);
            //合成成功后的道具
            uiItemComposeConfig.targetId = csvReader.getStr(y, x++);
            //合成成功后获得道具的个数
            uiItemComposeConfig.targetNum = csvReader.getInt(y, x++);
            //需要的道具列表
            string[] materialListStr = csvReader.getStr(y, x++).Split(',');
            // The material cell is a comma-separated list of id|count pairs. Empty pieces, such as
            // one after a trailing comma, are skipped. A count that fails to parse is logged and
            // stored as 0.
            foreach (string str in materialListStr)
            {
                if (string.IsNullOrEmpty(str)) 
                    continue;
                string[] idAndNum = str.Split('|');
                string needItemId = idAndNum[0];
                int needItemNum = 0;
                if (!int.TryParse(idAndNum[1], out needItemNum))
                {
                    Debuger.LogError("ItemCompose.csv材料列配置有误，消耗道具数量格式有误");
                }

                uiItemComposeConfig.materialList.Add(new ItemIdAndNum(needItemId, needItemNum));
            }

            //Rate成功概率
            int rate = csvReader.getInt(y, x++);
            // Integer division drops the remainder, so a rate of 5000 shows as 50% and 2550 shows
            // as 25%.
            uiItemComposeConfig.rateShow = rate / 100  + "%";
            //描述
            uiItemComposeConfig.remarks = csvReader.getStr(y, x++);

            //这个面板里面的列表是按type分类的，一个type代表一个列表
            if (itemComposeConfigTypeDataDic.ContainsKey(uiItemComposeConfig.type))
            {
                itemComposeConfigTypeDataDic[uiItemComposeConfig.type].Add(uiItemComposeConfig);
            }
            else
            {
                // A group's display name comes from the first row seen with that type. Later rows
                // of the same type keep their own typeName but do not change the group's name.
                UIItemComposeConfigTypeData uiItemComposeConfigTypeData = new UIItemComposeConfigTypeData(uiItemComposeConfig.type, uiItemComposeConfig.typeName);
                uiItemComposeConfigTypeData.Add(uiItemComposeConfig);
                itemComposeConfigTypeDataDic.Add(uiItemComposeConfigTypeData.type, uiItemComposeConfigTypeData);
            }
        }
    }

    public static UIItemComposeConfigTypeData Get(int type)
    {
        UIItemComposeConfigTypeData uiItemComposeConfigTypeData = null;
        // A missing type logs an error and returns null, so callers must check the result.
        if (!itemComposeConfigTypeDataDic.TryGetValue(type, out uiItemComposeConfigTypeData))
        {
            Debuger.LogError("ItemCompose.csv表不存在类型" + type + "的数据");
        }
        return uiItemComposeConfigTypeData;
    }
}

/// <summary>
/// 读取ItemCompose.csv表的类
/// </summary>
public class UIItemComposeConfig
{
    //配置表id
    public int id;
    //配置表(大)类型一般多个小类型
    public int type;
    //配置所属(大)类型
    public string typeName;
    //合成后结果
    public string targetId;
    //合成后获得个数
    public int targetNum;
    //成功率
    public string rateShow;
    //描述
    public string remarks;
    //材料道具列表 道具id，需要的数量
    public List<ItemIdAndNum> materialList = new List<ItemIdAndNum>();
}

/// <summary>
/// 为了对ItemCompose.csv表进行分类
/// </summary>
public class UIItemComposeConfigTypeData
{
    //对应UIItemComposeConfig的type
    public int type;
    //type对应的名字
    public string name;
    //相同type的UIItemComposeConfig配置类列表
    public List<UIItemComposeConfig> itemComposeConfigList = new List<UIItemComposeConfig>();

    public UIItemComposeConfigTypeData(int type, string name)
    {
        this.type = type;
        this.name = name;
    }

    public void Add(UIItemComposeConfig config)
    {
        itemComposeConfigList.Add(config);
    }
}

/// <summary>
/// 道具Id和数量
/// </summary>
public class ItemIdAndNum
{
    public string itemId;
    public int itemNum;

    public ItemIdAndNum(string itemId, int itemNum)
    {
        this.itemId = itemId;
        this.itemNum = itemNum;
    }
}
