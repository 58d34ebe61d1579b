/*
 * Loads every row of the store item CSV into StoreItemTempletConfigDic, keyed by the row's id,
 * with one StoreItemTempletConfig per row read column by column. Init must run before
 * GetStoreItemTempletConfigByKey, and it also sets manualId to the id of the last row whose type
 * is 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 道具购买配置
/// </summary>
public class StoreItemTempletConfigLoad
{
    public static Dictionary<int, StoreItemTempletConfig> StoreItemTempletConfigDic = new Dictionary<int, StoreItemTempletConfig>();
    /// <summary>
    /// Init never resets this, so with no type-1 row it keeps its earlier value.
    /// </summary>
    public static int manualId = 1;
	const string url = "Data/Config/StoreItemTemplet.csv";
    public static void Init()
    {
        Csv.CsvReader csv = new Csv.CsvReader();
		csv.LoadURL(url, ',',false);

        StoreItemTempletConfigDic.Clear();
        for(int i=0; i < csv.getYCount(); i ++)
        {
            // Column cursor, moved on after each read, so the columns must keep this order.
            int id = 0;
            StoreItemTempletConfig instance = new StoreItemTempletConfig();
            instance.id = csv.getInt(i, id ++, 0);
            instance.sellItemId = csv.getStr(i, id ++);
            instance.priceType = (StoreItemTempletConfig.PriceType)csv.getInt(i, id++, 0);
            string[] str = csv.getStr(i, id++).Split(',');
            int[] int1 = new int[str.Length];
            for(int n = 0; n < str.Length; n ++){
                // A price that fails to parse is logged and stays 0.
                if(!int.TryParse(str[n], out int1[n])){
                    Debuger.LogError("StoreItemTemplet.csv道具价格列配置有误");
                }
            }
            instance.sellItemPrice = int1;
            instance.butCycle = csv.getStr(i, id ++);
            instance.frontShowTag = csv.getStr(i, id ++);

            // The cell is "itemId*count"; a cell without '*' or with a non-number count throws.
            string[] tempItemContent = csv.getStr(i, id++).Split('*');
            instance.itemContent.Init(tempItemContent[0], int.Parse(tempItemContent[1]));

            instance.CycleBuyNumLimit = csv.getInt(i, id++, 0);
            // Skips three columns: at this point the cursor is 8, so type is read from column 11,
            // and it is -1 when empty.
            id += 3;
            instance.type = csv.getInt(i, id, -1);
            if (instance.type == 1)
            {
                manualId = instance.id;
            }

            // Add throws on a duplicate id.
            StoreItemTempletConfigDic.Add(instance.id, instance);
        }
    }

    public static StoreItemTempletConfig GetStoreItemTempletConfigByKey(int id)
    {
        if(StoreItemTempletConfigDic.ContainsKey(id)){
            return StoreItemTempletConfigDic[id];
        }
        Debuger.LogError("StoreItemTemplet.csv表内不包含id为"+id+"的数据");
        return null;
    }
}
public class StoreItemTempletConfig
{
    public int id;
    public string sellItemId;
    public PriceType priceType;
    public int[] sellItemPrice;         //每次购买体力的价格
    public string butCycle;
    public string frontShowTag;
    public Content itemContent;

    public int CycleBuyNumLimit;

    public int type;

    /// <summary>
    /// 购买时候的货币类型。没有赠送券的表述。
    /// </summary>
    public enum PriceType
    {
        ZuanShi=1,      //钻石
        JinBi = 2,        //金币
    }

    /// <summary>
    /// A struct, so Init updates the field in place only because it is called on the field itself.
    /// </summary>
    public struct Content
    {
        public string itemId;
        public int itemNum;

        public void Init(string itemId, int num)
        {
            this.itemId = itemId;
            this.itemNum = num;
        }
    }
}
