/*
 * Opens the manual panel. If a small manual item is owned, the panel gets that item id. Otherwise
 * it gets the store goods data (id, count, price), either from a server reply or by requesting it
 * through StoreItemTempletNetMessage, which the constructor links to this agent. SetData shows the
 * panel when it is closed and re-initialises it when it is already open.
 */
using UnityEngine;
using NetCore;

public class UIManualAgent
{
    public UIManualPanel manualPanel;

    public UIManualAgent()
    {
        Singleton<StoreItemTempletNetMessage>.Instance.InitManualAgent(this);
    }

    public void InitPanel(UIManualPanel panel)
    {
        this.manualPanel = panel;
    }


    public bool IsHave { 
        get 
        {
            StoreItemTempletConfig cfg = StoreItemTempletConfigLoad.GetStoreItemTempletConfigByKey(StoreItemTempletConfigLoad.manualId);
            if (cfg == null)
            {
                return false;
            }
            // True when either the store template's sell item or the small manual item is owned.
            return UIGetItemNum.GetitemNum(cfg.sellItemId) > 0 || UIGetItemNum.GetitemNum(ItemPrototypeLoad.smallManualId) > 0; 
        } 
    }

    public void CheckUse(JSONObject jsonObj = null)
    {
        StoreItemTempletConfig cfg = StoreItemTempletConfigLoad.GetStoreItemTempletConfigByKey(StoreItemTempletConfigLoad.manualId);
        if (cfg == null)
        {
            return;
        }
        // The owned small manual takes priority over store data.
        if (UIGetItemNum.GetitemNum(ItemPrototypeLoad.smallManualId) > 0)
        {
            SetData(ItemPrototypeLoad.smallManualId);
        }
        else
        {
            if (jsonObj != null)
            {
                // A reply carries the goods id, the purchasable count and the price.
                int index = jsonObj.getInt("id");
                int canNum = jsonObj.getInt("nums");
                int price = jsonObj.getInt("price");
                GetManualData(index, canNum, price);
            }
            else
            {
                Singleton<StoreItemTempletNetMessage>.Instance.SendGetOneGoodsData(StoreItemTempletConfigLoad.manualId);
            }
        }
    }


    public void PanelInitialize(JSONObject jsonObj = null)
    {
        StoreItemTempletConfig cfg = StoreItemTempletConfigLoad.GetStoreItemTempletConfigByKey(StoreItemTempletConfigLoad.manualId);
        if (cfg != null)
        {
            //数量等于0，则请求数据，大于0则重置装备
            if (IsHave)
            {
                // With a manual owned it goes through CheckUse; otherwise only the goods data is
                // requested.
                CheckUse(jsonObj);
            }
            else
            {
                Singleton<StoreItemTempletNetMessage>.Instance.SendGetOneGoodsData(StoreItemTempletConfigLoad.manualId);
            }
        }
    }
    /// <summary>
    /// 显示手册面板
    /// </summary>
    public void GetManualData(int index, int canNum, int price)
    {
        // The panel receives either an int item id or this array in the order index, count, price,
        // so InitData must accept both.
        int[] parms = new int[]{index, canNum, price};
        SetData(parms);
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    private void SetData(object data)
    {
        // If the panel was never registered or is inactive, a new one is shown; otherwise the open
        // one is updated in place.
        if (manualPanel == null || !manualPanel.gameObject.activeSelf)
        {
            UIPanelBase.Show<UIManualPanel>(data, false);
        }
        else
        {
            manualPanel.InitData(data);
        }
    }
}
