/*
 * Loads Shop.csv into the static shopConfigDic, keyed by the first column's value. The dictionary
 * is cleared first, so Init can be run again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Csv;

public class UIShopConfigLoad
{
    public static Dictionary<int, UIShopConfig> shopConfigDic = new Dictionary<int, UIShopConfig>();

    public static void Init()
    {
        shopConfigDic.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/Shop/Shop.csv", ',', false, true);
        for (int j = 0; j < reader.getYCount(); j++)
        {
            int x = 0;
            UIShopConfig shopConfig = new UIShopConfig();
            // The same first column fills both type and shopCode.
            shopConfig.type = reader.getInt(j, x++, 0);
            shopConfig.shopCode = (ShopCode) shopConfig.type;
            shopConfig.beizhu = reader.getStr(j, x++);
            shopConfig.num = reader.getInt(j, x++, 0);
            shopConfig.itemIds = reader.getStr(j, x++).Split(',');
            // One column is skipped here, so ExchangeTimes comes from the sixth column (index 5).
            x++;
            shopConfig.ExchangeTimes = reader.getStr(j, x++);
            shopConfig.shopType = (UIShopConfig.ShopType) reader.getInt(j, x++, 0);
            string refreshFirstConsumeStr = reader.getStr(j, x++);
            if (refreshFirstConsumeStr != string.Empty)
            {
                // A cost cell reads as itemId|count, for example "X|20" gives itemId X and 20. A
                // non-numeric count logs an error and leaves 0. A cell with no '|' has no
                // strArr[1].
                string[] strArr = refreshFirstConsumeStr.Split('|');
                string itemId = strArr[0];
                int itemNum = 0;
                if (!int.TryParse(strArr[1], out itemNum))
                {
                    Debuger.LogError("ShopConvert表的刷新优先消耗列配置错误");
                }
                shopConfig.refreshFirstConsumeData.Init(itemId, itemNum);
            }
            else
            {
                // An empty cell marks the cost None.
                shopConfig.refreshFirstConsumeData.Init();
            }

            string refreshSecondConsumeStr = reader.getStr(j, x++);
            if (refreshSecondConsumeStr != string.Empty)
            {
                string[] strArr = refreshSecondConsumeStr.Split('|');
                string itemId = strArr[0];
                int itemNum = 0;
                if (!int.TryParse(strArr[1], out itemNum))
                {
                    Debuger.LogError("ShopConvert表的刷新消耗列配置错误");
                }
                shopConfig.refreshSecondConsumeData.Init(itemId, itemNum);
            }
            else
            {
                shopConfig.refreshSecondConsumeData.Init();
            }

            // Dictionary.Add throws on a repeated type, so each type may appear only once in the
            // table.
            shopConfigDic.Add(shopConfig.type, shopConfig);
        }
    }
}
