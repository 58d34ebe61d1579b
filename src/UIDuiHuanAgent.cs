/*
 * Holds exchange shop state between DuihuanNetMessage and UIDuiHuanPanel, and the constructor
 * registers the agent with the message singleton. GetOneShopConvertInfo turns a shop reply into a
 * ShopConvertInfo and shows it. Refresh patches one goods entry after an exchange and reports the
 * new counts through the refs callback. ShopConvertInfo parses each goods entry from the reply and
 * fills the rest from local shop item config.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
public class UIDuiHuanAgent
{
    public UIDuiHuanPanel duihuanPanel;

    public ShopConvertInfo nowInfo;

    public System.Action<string, string, int> refs;

    public Dictionary<int, ShopConvertInfo> shopConvertInfoDic = new Dictionary<int, ShopConvertInfo>();

    public System.Action composeSoulRefs;

    public Screening screenData;

    public UIDuiHuanAgent()
    {
        Singleton<DuihuanNetMessage>.Instance.InitAgent(this);
    }
    public void SetScreenData(Screening data)
    {
        screenData = data;
    }
    public void ClearScreenData()
    {
        screenData = null;
    }
    public void InitPanel(UIDuiHuanPanel panel)
    {
        duihuanPanel = panel;
    }
    public void SetComposeSoulRefsCallBack(System.Action callBack)
    {
        composeSoulRefs = callBack;
    }
    public void Refresh(int goodsId, int canConvertTimesForGoods, int convertLimitForGoods, int convertTimesForShop, int convertLimitForShop)
    {
        // Refresh needs nowInfo set by GetOneShopConvertInfo and refs set by InitRefs. goodsId
        // must also be a key of shopInfoList, or the indexer throws.
        nowInfo.shopInfoList[goodsId].canConvertTimes = canConvertTimesForGoods;
        nowInfo.shopInfoList[goodsId].convertLimit = convertLimitForGoods;
        string textShop = convertTimesForShop + "/" + convertLimitForShop;
        // Example: Refresh(1001, 2, 5, 7, 20) calls refs("7/20", "2/5", 1001). The shop text
        // counts exchanges made, and the goods text counts those remaining.
        string textGoods = canConvertTimesForGoods + "/" + convertLimitForGoods;
        refs(textShop, textGoods, goodsId);
    }

    public void InitRefs(System.Action<string, string, int> refs)
    {
        this.refs = refs;
    }

    public void GetOneShopConvertInfo(JSONObject jsonObj)
    {
        int type = jsonObj.getInt("type");              //商店类型
        int convertTimes = jsonObj.getInt("convertTimes");      //商店累计兑换次数
        int convertLimit = jsonObj.getInt("convertLimit");      //商店兑换限制
        // A missing endDate becomes 0 instead of being read as a long.
        long lastDate = jsonObj.getString("endDate") == null ? 0 : jsonObj.getLong("endDate");     //上次刷新时间
        int refTime = jsonObj.getInt("refTime");           //商店累计刷新次数
        JSONArray array = jsonObj.getJSONArray("convertGoods");
        nowInfo = new ShopConvertInfo(type, convertTimes, convertLimit, lastDate, refTime, array);
        duihuanPanel.ShowShopPanel(nowInfo);
    }

    /// <summary>
    /// A filter over item ids, stored by SetScreenData and removed by ClearScreenData.
    /// </summary>
    public delegate bool Screening(string id);
}

public class ShopConvertInfo : System.ICloneable
{
    public class shopInfo
    {
        public int id;                      //商品配置ID
        public string goodsId;              //对应的物品ID
        public int goodsNum;                 //物品数量
        public List<UIShopItemConfig.Cost> costItem;
        public int canConvertTimes;          //商品剩余兑换次数
        public int convertLimit;            //商品兑换限制
        public int atShopPage;

        public shopInfo()
        {
        }
        /// <summary>
        /// id is assigned before SetData, so it stays set even when the local config lookup fails.
        /// The two counts come from the server, not from config.
        /// </summary>
        public void Init(int id, int canConvertTimes, int convertLimit)
        {
            this.id = id;
            SetData(id);
            this.canConvertTimes = canConvertTimes;
            this.convertLimit = convertLimit;
        }
        void SetData(int id)
        {
            UIShopItemConfig info = UIShopItemConfigLoad.GetShopItemConfigById(id);
            if (info != null)
            {
                goodsId = info.goodsId;
                goodsNum = info.goodsNum;
                costItem = info.costItemList;
                atShopPage = info.atShopPage;
            }
            else
            {
                Debug.Log("服务器下发商品ID数据与本地数据不符");
            }
        }
    }


    public int type;
    public int convertTimes;
    public int convertLimit;
    public long lastDate;                                 //上次刷新时间
    public int refTime;
    public System.Collections.Generic.Dictionary<int, shopInfo> shopInfoList = new System.Collections.Generic.Dictionary<int, shopInfo>();

    public ShopConvertInfo(int type, int convertTimes, int convertLimit, long lastDate, int refTime, JSONArray array)
    {
        this.type = type;
        this.convertTimes = convertTimes;
        this.convertLimit = convertLimit;
        this.lastDate = lastDate;
        this.refTime = refTime;
        nowArray = array;
        for (int i = 0; i < array.Count(); i++)
        {
            // Each entry is "id:remaining:limit" and needs at least three parts; a part that fails
            // to parse is logged and taken as 0. Example: "1001:2:5" gives key 1001, 2 remaining
            // and limit 5.
            string[] strArr = array.getString(i).Split(':');
            shopInfo info = new shopInfo();
            int key = 0;
            if (!int.TryParse(strArr[0], out key))
            {
                Debuger.LogError("s1:" + strArr[0]);
            }
            int canConvertTimes = 0;
            if (!int.TryParse(strArr[1], out canConvertTimes))
            {
                Debuger.LogError("s2:" + strArr[1]);
            }
            int canConvertLimit = 0;
            if (!int.TryParse(strArr[2], out canConvertLimit))
            {
                Debuger.LogError("s3:" + strArr[2]);
            }
            info.Init(key, canConvertTimes, canConvertLimit);
            // A repeated id makes Add throw.
            shopInfoList.Add(key, info);
        }
    }

    public JSONArray nowArray;

    /// <summary>
    /// Clone re-parses nowArray, so the copy holds the counts from the server reply, not ones
    /// changed later through UIDuiHuanAgent.Refresh.
    /// </summary>
    public object Clone()
    {
        return new ShopConvertInfo(type, convertTimes, convertLimit, lastDate, refTime, nowArray);
    }
}
