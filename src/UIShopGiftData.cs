/*
 * Fills one VIP gift row from a ShopGiftData. The title and note come from the VIP level, the
 * reward icons from the content id, and the buy button state from whether the gift was bought.
 * Refresh simply runs Init again, and the buy button sends the VIP level to the server.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShopGiftData : MonoBehaviour
{
    public UIItemIcon itemIconShow;
    public UILabel name;
    public UILabel priceOldText;
    public UILabel priceNewText;
    public UILabel des;
    public UIButton button_buy;
    public UIButton button_showGiftItem;

    public UIItemEx buyEx;

    public UIShopGiftShow shopGiftShow;
    public List<UIItemIcon> giftIconList;

    private ShopGiftData nowShopGiftData;

    private bool isDoneBuy;

    public void Refresh(ShopGiftData shopGiftData)
    {
        Init(shopGiftData);
    }

    public void Init(ShopGiftData shopGiftData)
	{
        //赋值
        nowShopGiftData = shopGiftData;
        //显示
        name.text = StrUtil.GetStr("VIP{0}尊享礼包", shopGiftData.vipLevel);

        //a显示
        SetGiftIconShow();
        
        priceOldText.text = shopGiftData.oldPrice.ToString();
        priceNewText.text = shopGiftData.nowPrice.ToString();

        //显示的按钮状态
        if (shopGiftData.isBuy)
        {
            des.gameObject.SetActive(false);
            buyEx.SetState(1);
            isDoneBuy = true;
        }
        else
        {
            des.text = StrUtil.GetStr("VIP{0}可购买", shopGiftData.vipLevel);
            des.gameObject.SetActive(true);
            buyEx.SetState(0);
            isDoneBuy = false;
        }

        // EventDelegate.Set replaces the previous handler, so repeated Init or Refresh calls do
        // not stack Buy handlers.
        EventDelegate.Set(button_buy.onClick, Buy);
	}

    private void SetGiftIconShow()
    {
        RewardData.Reward reward = RewardData.GetRewardAutoFillByID(nowShopGiftData.shopContentId);
        for (int i = 0; i < reward.itemsList.Count; i++)
        {
            // Only as many rewards as giftIconList holds are shown; each extra one logs an error
            // and is skipped.
            if (i < giftIconList.Count)
            {
                giftIconList[i].Init(reward.itemsList[i].itemId, reward.itemsList[i].itemCnt, false, false, ItemTipsType.ItemSmallTips);
                giftIconList[i].gameObject.SetActive(true);
            }
            else
            {
                Debuger.LogError("实际礼包ICON数目超过所能展示的显示范围");
            }
        }
        // Icons past the reward count are hidden: 3 rewards with 5 icons hide the last 2.
        for (int i = reward.itemsList.Count; i < giftIconList.Count; i++)
        {
            giftIconList[i].gameObject.SetActive(false);
        }
    }

    //购买方法
    private void Buy()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        StoreItemTempletNetMessage.Instance.SendBuyOneVipGiftGoods(nowShopGiftData.vipLevel);
    }
}
