/*
 * Loads the VIP gift table into vipGiftConfigDic keyed by VIP level, reading level, name, sprite,
 * text, old price, new price and reward id in column order. Init clears and refills it, and the
 * VIP panel looks entries up by page level.
 */
using System.Collections.Generic;
using Csv;

public class VipGiftConfigLoad {

    public static Dictionary<int, VipGiftConfig> vipGiftConfigDic = new Dictionary<int, VipGiftConfig>();

    public static void Init()
    {
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/VipGiftConfig.csv", ',', false, true);
        vipGiftConfigDic.Clear();
        for (int i = 0; i < csvReader.getYCount(); i++)
        {
            int xIndex = 0;
            VipGiftConfig config = new VipGiftConfig();
            config.vipLevel = csvReader.getInt(i, xIndex++, -1);
            config.name = csvReader.getStr(i, xIndex++);
            config.giftSpriteResourceId = csvReader.getStr(i, xIndex++);
            config.des = csvReader.getStr(i, xIndex++);
            config.oldPrice = csvReader.getInt(i, xIndex++, 0);
            config.nowPrice = csvReader.getInt(i, xIndex++, 0);
            config.rewardId = csvReader.getStr(i, xIndex++);


            // A repeated VIP level makes Add throw ArgumentException, which stops loading the
            // remaining rows.
            vipGiftConfigDic.Add(config.vipLevel, config);
        }
    }
}

public class VipGiftConfig
{
    public int vipLevel;
    public string name;
    public string giftSpriteResourceId;
    public string des;
    public int oldPrice;
    public int nowPrice;
    public string rewardId; // 奖励ID
}
