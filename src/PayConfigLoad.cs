/*
 * Turns each row of the pay table into a PayConfig held in payConfigDic under its id, and offers
 * lookup by id plus a price string with a currency symbol. Init clears and refills the dictionary;
 * GetPayConfig returns null for an id that is not loaded, including before Init runs.
 */
using System.Collections.Generic;
using Csv;
using UnityEngine;
public class PayConfigLoad
{
    public static Dictionary<int, PayConfig> payConfigDic = new Dictionary<int, PayConfig>();

    public static PayConfig GetPayConfig(int id)
    {
        PayConfig config = null;
        if (payConfigDic.TryGetValue(id, out config))
        {
            return config;
        }
        return null;
    }

    public static void Init()
    {
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/pay.csv", ',', false, true);
        payConfigDic.Clear();
        for (int i = 0; i < csvReader.getYCount(); i++)
        {
            // Columns are read by position: 0 id, 1 name, 2 sprite, 3 and 4 texts, 5 price, 6
            // diamonds, 7 bonus diamonds, 8 days, 9 daily amount, 13 currency name, 14 limit flag,
            // 15 recharge type, 16 refresh cycle and 21 sort order; columns 10 to 12 and 17 to 20
            // are skipped by the jumps below.
            int xIndex = 0;
            PayConfig config = new PayConfig();
            config.id = csvReader.getInt(i, xIndex++, 0);
            config.name = csvReader.getStr(i, xIndex++);
            config.spriteResourcesId = csvReader.getStr(i, xIndex++);
            config.des_1 = csvReader.getStr(i, xIndex++);
            config.des_2 = csvReader.getStr(i, xIndex++);
            config.cost_rmb = csvReader.getFloat(i, xIndex++, 0);
            config.zuanShiNum = csvReader.getInt(i, xIndex++, 0);
            config.giveZuanShiNum = csvReader.getInt(i, xIndex++, 0);
            config.canGetDayNum = csvReader.getInt(i, xIndex++, 0);
            config.getDailyNum = csvReader.getInt(i, xIndex++, 0);
            xIndex += 3;
            config.currencyTypeName = csvReader.getStr(i, xIndex++);


            // Only exact "CNY" or "USD" match; any other text, such as "usd" or an empty cell,
            // becomes CNY while currencyTypeName keeps the raw text.
            switch (config.currencyTypeName)
            {
                case "CNY": config.currencyType = PayConfig.CurrencyType.CNY; break;
                case "USD": config.currencyType = PayConfig.CurrencyType.USD; break;

                default: config.currencyType = PayConfig.CurrencyType.CNY; break;
            }


            // One column feeds two fields: 30 gives isLimitBuy true and limitGiveNum 30, while 0
            // gives false and 0.
            int isLimitBuy = csvReader.getInt(i, xIndex++, 0);
            config.isLimitBuy = (isLimitBuy == 0 ? false : true);
            config.limitGiveNum = isLimitBuy;

            // The number is cast straight to the enum, so it must be one of the values declared in
            // RechargeType; other numbers cast without error but match none of the type checks in
            // UIShopRechargeData.
            config.rechargeType = (PayConfig.RechargeType)csvReader.getInt(i, xIndex++, 0);
            config.refreshCycle = csvReader.getInt(i, xIndex++, 0);

            xIndex += 4;
            config.sortOrder = csvReader.getInt(i, xIndex++, i);
            // A repeated id makes Add throw ArgumentException and stops loading the remaining
            // rows.
            payConfigDic.Add(config.id, config);
        }
    }
}

public class PayConfig
{
    /// <summary>
    /// 充值条目ID
    /// </summary>
    public int id;

    /// <summary>
    /// 充值条目名
    /// </summary>
    public string name;

    /// <summary>
    /// 图片资源ID
    /// </summary>
    public string spriteResourcesId;

    /// <summary>
    /// 描述1
    /// </summary>
    public string des_1;

    /// <summary>
    /// 描述2
    /// </summary>
    public string des_2;

    /// <summary>
    /// 花费人民币数量
    /// </summary>
    public float cost_rmb;
    /// <summary>
    /// 得到钻石数量
    /// </summary>
    public int zuanShiNum;

    /// <summary>
    /// 额外赠送钻石数量
    /// </summary>
    public int giveZuanShiNum;

    /// <summary>
    /// 总可获取天数
    /// </summary>
    public int canGetDayNum;
    /// <summary>
    /// 每日可获取数量
    /// </summary>
    public int getDailyNum;

    /// <summary>
    /// 货币类型
    /// </summary>
    public CurrencyType currencyType;

    /// <summary>
    /// 货币类型名称
    /// </summary>
    public string currencyTypeName = string.Empty;

    /// <summary>
    /// 是否限时购
    /// </summary>
    public bool isLimitBuy;

    /// <summary>
    /// limit限时购额外赠送数
    /// </summary>
    public int limitGiveNum;


    /// <summary>
    /// 排序次序
    /// </summary>
    public int sortOrder;

    /// <summary>
    /// 充值条目类型
    /// </summary>
    public RechargeType rechargeType;

    /// <summary>
    /// 重置周期
    /// </summary>
    public int refreshCycle;

    /// <summary>
    /// 获取游戏中格式化字符串
    /// </summary>
    /// <returns></returns>
    public string GetPriceStr()
    {
        // The float is formatted with the current culture and then prefixed: 6 with CNY gives
        // "￥6", 0.99 with USD gives "$0.99".
        string priceStr = cost_rmb.ToString();
        switch (currencyType)
        {
            case CurrencyType.CNY: priceStr = string.Format("￥{0}", priceStr); break;
            case CurrencyType.USD: priceStr = string.Format("${0}", priceStr); break;
        }
        return priceStr;
    }

    public enum CurrencyType
    {
        CNY,
        USD,
    }

    /// <summary>
    /// The explicit numbers matter because rechargeType is cast from the table's integer: 1 Month,
    /// 2 Ever, 3 Limit, 4 Normal, 5 Week.
    /// </summary>
    public enum RechargeType
    {
        Week = 5,
        Normal = 4,
        Limit = 3,
        Month = 1,
        Ever = 2


    }
}
