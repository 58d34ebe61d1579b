/*
 * Holds one row of ShopItem.csv: row id, shop id, goods type, goods id and count, the page it sits
 * on, and its list of item and count costs.
 */
using UnityEngine;
using System.Collections.Generic;

//以兑换商店的Id和类型为基准配置唯一
public class UIShopItemConfig
{  
    public int id;                              //该配置表内部Id
    public int type;                            //类型 对应ShopItem表中的shopId列
    public int goodsType;                        //对应ShopItem表中的goodsType列
    public string goodsId;                        //物品Id
    public int goodsNum;                        //物品数量
    public int atShopPage;                      //属于第几张商店的配置，一类商店最大9页可以配置
    public List<Cost> costItemList = new List<Cost>();

    public struct Cost
    {
        public string itemId;                   //消耗指定物品Id
        public int itemNum;                     //消耗指定物品数量

        public void Init(string itemId,int itemNum)
        {
            this.itemId = itemId;
            this.itemNum = itemNum;
        }
    }
}
