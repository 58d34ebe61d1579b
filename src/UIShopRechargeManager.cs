/*
 * Shows the recharge list: if the shop agent has no fresh recharge data, Init only sends a
 * request, and the list stays empty until SetRechargeData is called with the result; otherwise it
 * fills the list at once. After a purchase, RefreshOneRechargeData re-inits one active row and
 * shows a success hint.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShopRechargeManager : MonoBehaviour 
{
    public UIItemList itemList; // UI itemList 组件

    public void Init()
    {
        UIShopInfoAgent shopAgent = MainThread.instance.nguiManager.shopInfoAgent;
        if (!shopAgent.isGetNewRechargeData)
        {
            Singleton<StoreItemTempletNetMessage>.Instance.SendGetRechargeGoodsData();
        }
        else
        {
            SetRechargeData(shopAgent.shopRechargeDataList);
        }
    }

    public void SetRechargeData(List<ShopRechargeData> shopRechargeDataList)
    {
        itemList.SetList(shopRechargeDataList);
        itemList.ResetPosition();
    }

    /// <summary>
    /// 一个商品购买成功 刷新数据
    /// </summary>
    public void RefreshOneRechargeData(ShopRechargeData itemData,int i)
    {
        UIShopRechargeData itemUIData = itemList.GetOneActive<UIShopRechargeData>(i);
        itemUIData.Init(itemData);
        MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("充值成功"),0f);
    }
}
