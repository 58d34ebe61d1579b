/*
 * Loads RoomBuyCount.csv into a static map from buy count to its row of buyCount, addCount and
 * zuanshi, and looks rows up by count; Init must run before Get.
 */
using System.Collections.Generic;
using UnityEngine;
using Csv;

public class RoomBuyCountConfig
{
    /// <summary>
    /// 关卡购买次数配置表-缓存
    /// </summary>
    public static Dictionary<int, RoomBuyCountConfig> cfgs = new Dictionary<int, RoomBuyCountConfig>();

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
        cfgs.Clear();

        CsvReader data = new CsvReader();
        data.LoadURL("Data/Config/RoomBuyCount.csv", ',', false, true);    
        int j = 0;
        for(int i = 0 ; i < data.getYCount(); i++)
        {
            j = 0;
            var m = new RoomBuyCountConfig();
            m.buyCount = data.getInt(i, j++);
            m.addCount = data.getInt(i, j++);
            m.zuanshi = data.getInt(i, j++);
            // Uses the indexer rather than Add, so a repeated buy count keeps the later row.
            cfgs[m.buyCount] = m;
        }
    }

    /// <summary>
    /// 取得购买次数配置
    /// </summary>
    /// <param name="count">购买次数</param>
    /// <returns></returns>
    public static RoomBuyCountConfig Get(int count)
    {
        // A count missing from the table throws KeyNotFoundException.
        return cfgs[count];
    }

    public int buyCount;
    public int addCount;
    public int zuanshi;
}
