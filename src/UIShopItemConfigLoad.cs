/*
 * Loads ShopItem.csv into a private static dictionary keyed by row id and serves lookups by id. A
 * missing id logs an error and returns null. Init clears the dictionary first and must run before
 * any lookup finds data.
 */
using UnityEngine;
using System.Collections.Generic;

using Csv;

public class UIShopItemConfigLoad
{
    #region 成员变量
    private static Dictionary<int, UIShopItemConfig> shopItemConfigList = new Dictionary<int, UIShopItemConfig>();
    #endregion

    #region 方法
    public static UIShopItemConfig GetShopItemConfigById(int id)
    {
        if (shopItemConfigList.ContainsKey(id))
        {
            return shopItemConfigList[id];
        }
        else
        {
            Debuger.LogError("ShopItem.csv不存在id为" + id + "数据");
            return null;
        }
    }

    public static void Init()
    {
        shopItemConfigList.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/Shop/ShopItem.csv", ',', false, true);
        for (int j = 0; j < reader.getYCount(); j++)
        {
            int x = 0;
            UIShopItemConfig shopItemConfig = new UIShopItemConfig();

            shopItemConfig.id = reader.getInt(j, x++, 0);
            shopItemConfig.type = reader.getInt(j, x++, 0);
            shopItemConfig.goodsType = reader.getInt(j, x++, 0);
            shopItemConfig.goodsId = reader.getStr(j, x++);
            shopItemConfig.goodsNum = reader.getInt(j, x++, 0);
            // The cost cell is a comma-separated list of itemId|count pairs with empty pieces
            // skipped. For example, "A|2,B|5" gives two costs. int.Parse throws on a non-numeric
            // count.
            string[] costStr = reader.getStr(j, x++).Split(',');//解析兑换消耗指定物品
            shopItemConfig.costItemList.Capacity = costStr.Length;
            for (int k = 0; k < costStr.Length; k++)
            {
                if (string.IsNullOrEmpty(costStr[k]))
                {
                    continue;
                }
                string[] str = costStr[k].Split('|');
                UIShopItemConfig.Cost cost = new UIShopItemConfig.Cost();
                cost.Init(str[0], int.Parse(str[1]));
                shopItemConfig.costItemList.Add(cost);
            }

            x += 3; // 跳过三列备注 然后继续读取数据

            // After six reads and the skip, x is 9, so atShopPage comes from the tenth column.
            shopItemConfig.atShopPage = reader.getInt(j, x++, 0);

            // On a repeated id the first row is kept and later rows are only logged.
            if (!shopItemConfigList.ContainsKey(shopItemConfig.id))
            {
                shopItemConfigList.Add(shopItemConfig.id, shopItemConfig);
            }
            else
            {
                Debuger.LogError("ShopItem.csv配表ID:" + shopItemConfig.id + "重复");
            }
        }
    }
    #endregion
}
