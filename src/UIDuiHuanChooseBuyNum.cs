/*
 * Runs the choose-quantity dialog for an exchange. Init binds one shopInfo and an optional
 * callback, and the plus and minus buttons wired in Awake move buyNum through SetBuyNum.
 * SetBuyNumShow recomputes the cost against owned stock. Buy either sends the exchange request or
 * hands the quantity to the callback, then hides the dialog. Only the first cost item of the goods
 * is priced.
 */
using UnityEngine;
using System;

public class UIDuiHuanChooseBuyNum : MonoBehaviour
{
    public UIButton button_addNum;
    public UIButton button_addNumTen;
    public UIButton button_minusNum;
    public UIButton button_minusNumTen;
    public UIItemEx button_addNumEx;
    public UIItemEx button_addNumTenEx;
    public UIItemEx button_minusNumEx;
    public UIItemEx button_minusNumTenEx;

    public UILabel titleText;

    public UILabel buyNumText;
    public UILabel lastCanBuyNumText;
    public UILabel nowHaveNumText;

    public UIClipSprite costRmbShow;
    public UILabel costRmbText;

    public UIButton button_buy;
    public UIButton button_cancel;

    public UIItemEx showEx;


    int buyNum;
    int costRmbNum = 0;

    ShopConvertInfo.shopInfo nowShopInfo;

    System.Action<int> func;

    public void Init( ShopConvertInfo.shopInfo shopInfo, System.Action<int> func = null)
    {
        // Init resets buyNum to 1 on every open; nowShopInfo.costItem must hold at least one
        // entry.
        this.func = func; 
        nowShopInfo = shopInfo;
        UIHelper.AutoSetItemIconByID(costRmbShow,nowShopInfo.costItem[0].itemId);

        titleText.text = StrUtil.GetStr("请选择兑换{0}[ffffff]的数量", MainThread.instance.itemManager.GetItemName(shopInfo.goodsId));
        buyNum = 1;

        // For skins and mounts, the owned count is shown against the count
        // UIDuiHuanItem.GetComposeNum returns.
        bool isItem = (ItemTypeLoad.Get(nowShopInfo.goodsId).id == ItemType.Skin || ItemTypeLoad.Get(nowShopInfo.goodsId).id == ItemType.Mount);
        int nowHaveNum = UIGetItemNum.GetitemNum(nowShopInfo.goodsId);
        int needMaxNum = UIDuiHuanItem.GetComposeNum(ItemPrototypeLoad.GetTypeByItemId(nowShopInfo.goodsId), nowShopInfo.goodsId);


        // A convertLimit of -1 means no per-goods cap. States 3 and 2 show the remaining count,
        // states 3 and 1 show the owned count, and state 0 shows neither.
        if (isItem && nowShopInfo.convertLimit != -1)
        {
            showEx.SetState(3, true, true);
            lastCanBuyNumText.text = StrUtil.GetStr("剩余兑换次数：{0}/{1}", nowShopInfo.canConvertTimes, nowShopInfo.convertLimit);
            nowHaveNumText.text = StrUtil.GetStr("当前拥有数量：{0}/{1}", nowHaveNum, needMaxNum);
        }
        else if (nowShopInfo.convertLimit != -1)
        {
            showEx.SetState(2, true, true);
            lastCanBuyNumText.text = StrUtil.GetStr("剩余兑换次数：{0}/{1}", nowShopInfo.canConvertTimes, nowShopInfo.convertLimit);
        }
        else if (isItem)
        {
            showEx.SetState(1, true, true);
            nowHaveNumText.text = StrUtil.GetStr("当前拥有数量：{0}/{1}", nowHaveNum, needMaxNum);
        }
        else
        {
            showEx.SetState(0, true, true);
        }

        SetBuyNumShow(buyNum);
    }

    void OnDisable()
    {
        // Dropping the callback when the dialog hides keeps an old callback from receiving a later
        // purchase.
        if (func != null)
        {
            func = null;
        }
    }

    bool isCanBuy;
    void Awake()
    {
        EventDelegate.Set(button_cancel.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            gameObject.SetActive(false);
        });
        EventDelegate.Set(button_buy.onClick, Buy);
        EventDelegate.Set(button_addNum.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            SetBuyNum(1);
        });
        EventDelegate.Set(button_addNumTen.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            SetBuyNum(10);
        });
        EventDelegate.Set(button_minusNum.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            SetBuyNum(-1);
        });
        EventDelegate.Set(button_minusNumTen.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            SetBuyNum(-10);
        });
    }

    void SetBuyNum(int num)
    {
        // Example: from 3, +10 with 8 exchanges left gives 8, and -10 gives 1. With convertLimit
        // -1 there is no upper bound.
        buyNum += num;
        if (buyNum < 1)
        {
            buyNum = 1;
        }
        if (nowShopInfo.convertLimit != -1)
        {
            if (buyNum > nowShopInfo.canConvertTimes)
            {
                buyNum = nowShopInfo.canConvertTimes;
            }
        }
        SetBuyNumShow(buyNum);
    }

    void Buy()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // isCanBuy comes from the last SetBuyNumShow, so it reflects stock when the quantity last
        // changed, not at the click.
        if (isCanBuy)
        {
            if (func == null)
            {
                Singleton<DuihuanNetMessage>.Instance.SendShopDuiHuanRequest(nowShopInfo.id, buyNum);
            }
            else
            {
                func(buyNum);
            }
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("{0}数量不足", MainThread.instance.itemManager.GetItemNameNoCorlor(nowShopInfo.costItem[0].itemId)));
        }

        // The dialog closes whether the exchange went ahead or the shortage hint was shown.
        gameObject.SetActive(false);
    }

    void SetBuyNumShow(int buyNum)
    {
        buyNumText.text = buyNum.ToString();
        // Example: 4 units at 50 each cost 200; with 150 owned, the text turns red with the
        // [ff0033] tag and isCanBuy is false.
        costRmbNum = buyNum * nowShopInfo.costItem[0].itemNum;
        int nowHaveRmb = UIGetItemNum.GetitemNum(nowShopInfo.costItem[0].itemId);
        if (costRmbNum <= nowHaveRmb)
        {
            costRmbText.text = "" + costRmbNum;
            isCanBuy = true;
        }
        else
        {
            costRmbText.text = "[ff0033]" + costRmbNum;
            isCanBuy = false;
        }



        // The minus button switches to state 1 once buyNum is 1 or less, since SetBuyNum will not
        // go lower.
        if (buyNum - 1 < 1)
        {
            button_minusNumEx.SetState(1, true, true);
        }
        else
        {
            button_minusNumEx.SetState(0, true, true);
        }
    }

}
