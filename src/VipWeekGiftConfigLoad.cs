/*
 * Loads the VIP weekly gift table into vipWeekGiftConfigDic keyed by VIP level, parsing the third
 * column into the display items for each gift.
 */
using System.Collections.Generic;
using System;
using Csv;

public class VipWeekGiftConfigLoad {

    public static Dictionary<int, VipWeekGiftConfig> vipWeekGiftConfigDic = new Dictionary<int, VipWeekGiftConfig>();

    public static void Init()
    {
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/VipWeekGiftConfig.csv", ',', false, true);
        vipWeekGiftConfigDic.Clear();
        for (int i = 0; i < csvReader.getYCount(); i++)
        {
            int xIndex = 0;
            VipWeekGiftConfig config = new VipWeekGiftConfig();
            config.vipLevel = csvReader.getInt(i, xIndex++, -1);
            config.name = csvReader.getStr(i, xIndex++);
            // Items are separated by ',' and each is id|count: "101|2,102|5" gives 101 with 2 and
            // 102 with 5. Empty pieces are skipped, a count that does not parse is logged and
            // skipped, and a piece without '|' makes the index 1 read throw.
            string[] values = csvReader.getStr(i, xIndex++).Split(',');
            foreach (string str in values)
            {
                if(string.IsNullOrEmpty(str))
                {
                    continue;
                }
                string[] temporyStrList = str.Split('|');
                string itemId = temporyStrList[0];
                int itemNum = 0;
                if(!int.TryParse(temporyStrList[1],out itemNum))
                {
                    Debuger.LogError("vipWeekGiftConfig表中奖励道具id展示列存在道具数量配置有误问题");
                    continue;
                }
                VipWeekGiftConfig.GiftShow giftShow = new VipWeekGiftConfig.GiftShow();
                giftShow.Init(itemId,itemNum);
                config.giftShowList.Add(giftShow);
            }
            config.des = csvReader.getStr(i, xIndex++);
            config.oldPrice = csvReader.getInt(i, xIndex++, 0);
            config.nowPrice = csvReader.getInt(i, xIndex++, 0);
            config.dropRewardId = csvReader.getStr(i, xIndex++);

            // A repeated VIP level makes Add throw ArgumentException.
            vipWeekGiftConfigDic.Add(config.vipLevel, config);
        }
    }
}
