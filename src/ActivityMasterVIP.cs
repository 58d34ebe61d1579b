/*
 * Builds the VIP-gift page for the fixed level held in needVip: init looks up that level's gift
 * config, expands its reward id into rewardData, and lists the items through ItemListTemplate
 * callbacks. The go-shop button toggles the icon effects before opening the VIP shop view and
 * passes the same toggle as its callback. The badge methods read the shop's gift list at index
 * needVip and OperatingActivitiesAgent.bOpenMasterVip to decide whether to show the count badge.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityMasterVIP : ActivityPageBase
{
    public ItemListTemplate rewardList;
    public UILabel m_lblPresentName;
    public RewardData.Reward rewardData;
    public UIButton m_btnGoShop;
    public UILabel m_lblInvestmentCanGetCount;
    public GameObject m_objInvestmentCanGetCount;

    /// <summary>
    /// Used both as the key into vipGiftConfigDic and as the index into shopGiftDataList, so both
    /// must be laid out by VIP level.
    /// </summary>
    private int needVip= 4;
    public void init()
    {
        VipGiftConfig tempConfig;
        // If no config exists for this level, rewardData stays null and canShowNextRewardItem
        // returns false, so no items are listed.
        if (VipGiftConfigLoad.vipGiftConfigDic.TryGetValue(needVip, out tempConfig))
        {
            rewardData = RewardData.GetRewardAutoFillByID(tempConfig.rewardId);
            if (rewardList != null)
            {
                rewardList.init(canShowNextRewardItem, setRechargeRewardItem);
                rewardList.updateItem();
            }
        }
        if (m_btnGoShop != null)
        {
            EventDelegate.Set(m_btnGoShop.onClick, onClickGoShop);
        }
    }
    public void updatePointShow()
    {
        List<ShopGiftData> list = MainThread.instance.nguiManager.shopInfoAgent.shopGiftDataList;
        // The Count > needVip test keeps the index valid; the badge object shows only while this
        // level's gift is unbought and the page has not been opened.
        if (list.Count > needVip && !list[needVip].isBuy&& !OperatingActivitiesAgent.bOpenMasterVip)
        {
            m_lblInvestmentCanGetCount.gameObject.SetActive(false);
            m_objInvestmentCanGetCount.gameObject.SetActive(true);
        }
    }
    void onClickGoShop()
    {
        ShowOrHideFx();
        UIShopVipPowerShow.Open(needVip, ShowOrHideFx);
    }
    /// <summary>
    /// Flips each icon's effect on or off. Since onClickGoShop calls it once and passes it to the
    /// shop view as a callback, the effects are hidden while that view is open and come back when
    /// the callback runs.
    /// </summary>
    void ShowOrHideFx()
    {
        for (int i = 0; i < rewardList.getGameObjectCount(); i++)
        {
            GameObject go = rewardList.getGameObject(i);
            UIItemIcon item = go.GetComponent<UIItemIcon>();
            if (item != null)
            {
                item.effectEx.gameObject.SetActive(!item.effectEx.gameObject.activeSelf);
            }
        }
    }
    bool canShowNextRewardItem()
    {
        if (rewardData == null)
        {
            return false;

        }
        return rewardList.currentItemIndex < rewardData.itemsList.Count;
    }

    void setRechargeRewardItem(GameObject go)
    {
        // Reads the item one below currentItemIndex, which pairs with the bound in
        // canShowNextRewardItem.
        int index = rewardList.currentItemIndex - 1;
        UIItemIcon item = go.GetComponent<UIItemIcon>();
        if (item != null)
        {
            item.Init(rewardData.itemsList[index].itemId, rewardData.itemsList[index].itemCnt, false, false, ItemTipsType.ItemSmallTips);
        }
    }

    /// <summary>
    /// On the first visit, while the gift is unbought, sets bOpenMasterVip and hides the badge
    /// object, so updatePointShow stops showing it.
    /// </summary>
    public void updatePage()
    {
        List<ShopGiftData> giftList = MainThread.instance.nguiManager.shopInfoAgent.shopGiftDataList;
        if (giftList.Count > needVip&&!giftList[needVip].isBuy && !OperatingActivitiesAgent.bOpenMasterVip)
        {
            OperatingActivitiesAgent.bOpenMasterVip = true;
             m_objInvestmentCanGetCount.gameObject.SetActive(false);
        }
    }
}
