/*
 * Shows one VIP weekly gift entry: the name from its VIP level, item icons from giftShowList, old
 * and new prices, and a bought or buyable state; the buy button sends a purchase request for that
 * VIP level. Refresh only reruns Init with new data.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIShopWeekGiftData : MonoBehaviour 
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

    private ShopWeekGiftData nowShopWeekGiftData;

    private bool isDoneBuy = false; // 一次性礼包是否已经购买过
    public void Refresh(ShopWeekGiftData shopGiftData)
    {
        Init(shopGiftData);
    }

    public void Init(ShopWeekGiftData shopGiftData)
    {
        nowShopWeekGiftData = shopGiftData;

        name.text = StrUtil.GetStr("VIP{0}超值周礼包", shopGiftData.vipLevel);
        SetGiftIconShow();

        priceOldText.text = shopGiftData.oldPrice.ToString();
        priceNewText.text = shopGiftData.nowPrice.ToString();
        // A bought gift hides the note and uses button state 1; otherwise the note shows the VIP
        // level needed and state 0 is used.
        if (shopGiftData.isBuy)
        {
            des.gameObject.SetActive(false);
            buyEx.SetState(1);
            isDoneBuy = true;
        }
        else
        {
            des.text =  StrUtil.GetStr("VIP{0}可购买",shopGiftData.vipLevel);
            des.gameObject.SetActive(true);
            buyEx.SetState(0);
            isDoneBuy = false;
        }

        // Set replaces the previous handler, so repeated Init or Refresh calls bind one click.
        EventDelegate.Set(button_buy.onClick, Buy);
    }

    /// <summary>
    /// 设置礼包item的显示
    /// </summary>
    private void SetGiftIconShow()
    {
        List<VipWeekGiftConfig.GiftShow> giftShowConfigList = nowShopWeekGiftData.giftShowList;

        // Icons are filled in list order; entries past the icon pool are logged and not shown, and
        // pool icons past the list are hidden.
        for (int i = 0; i < giftShowConfigList.Count;i++)
        {
            if (i < giftIconList.Count)
            {
                giftIconList[i].Init(giftShowConfigList[i].showItemId, giftShowConfigList[i].showItemNum);
                giftIconList[i].gameObject.SetActive(true);
            }
            else
            {
                Debuger.LogError("实际礼包ICON数目超过所能展示的显示范围");
            }
        }

        for (int j = giftShowConfigList.Count; j < giftIconList.Count; j++)
        {
            giftIconList[j].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 购买该项礼包
    /// </summary>
    private void Buy()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        Singleton<StoreItemTempletNetMessage>.Instance.SendBuyOneWeekVipGiftGoods(nowShopWeekGiftData.vipLevel);
    }

}
