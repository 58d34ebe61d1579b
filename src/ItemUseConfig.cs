/*
 * Loads item-use rows from a CSV into a static dictionary keyed by item id and looks them up by
 * id. Init clears and rebuilds the dictionary, so calling it again reloads rather than appends.
 * The third column of each row becomes GetItemData, an item id and a count. GetItemUseConfig
 * returns null for an unknown id, so Init must run before lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 道具使用配置表配置类。
/// </summary>
public class ItemUseConfigLoad
{
	const string url = "Data/Config/itemUse.csv";

    public static Dictionary<string, ItemUseConfig> itemUseConfigDic = new Dictionary<string, ItemUseConfig>();

    public static void Init()
    {
		Csv.CsvReader csv=new Csv.CsvReader();
		csv.LoadURL(url,',',false);

        itemUseConfigDic.Clear();
        for(int i = 0; i < csv.getYCount(); i ++){
            int _id = 0;
            ItemUseConfig instance = new ItemUseConfig();
            instance.itemId = csv.getStr(i, _id++);
			instance.remark = csv.getStr(i, _id++);

			string temp = csv.getStr(i, _id++);
            // Strips the braces and splits on ':'; for example "{a:5}" becomes "a:5", then
            // ["a","5"].
            string temp2 = temp.Replace("{", string.Empty).Replace("}", string.Empty);
            string[] temp3 = temp2.Split(":"[0]);
            string itemId = temp3[0];
            int num = 0;
            if(int.TryParse(temp3[1], out num)){            
                instance.getItemData.Init(itemId, num);           
            }else{
                // On a bad count the row is still added, with getItemData left at its default of a
                // null id and 0.
                Debuger.LogError("itemUse配表错误，使用后获得道具列的道具数量配置有误");
            }
  
			// Add throws on a repeated item id, which stops the load at that row.
			itemUseConfigDic.Add (instance.itemId, instance);
        }
    }

    public static ItemUseConfig GetItemUseConfig(string itemId)
    {
        ItemUseConfig returnInstance = null;
        if(!itemUseConfigDic.TryGetValue(itemId, out returnInstance)){
        }
        return returnInstance;
    }
}
public class ItemUseConfig
{
	public string itemId;
	public string remark;
	public GetItemData getItemData;

    public struct GetItemData
    {
        public string itemId;
        public int itemNum;

        /// <summary>
        /// Works in place because getItemData is a field of a class instance, not a copied local.
        /// </summary>
        public void Init(string itemId, int itemNum)
        {
            this.itemId = itemId;
            this.itemNum = itemNum;
        }
    }
}
