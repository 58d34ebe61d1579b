/*
 * Drives a quantity picker for buying one shop item. Init stores the item, picks the currency,
 * builds the remaining tier prices for type 2 items and shows quantity 1. The step buttons wired
 * in Awake change buyNum through SetBuyNum, which clamps it and calls SetBuyNumShow. That call
 * refreshes the count, the limit text, the total cost (red when the balance is short) and the
 * state of the +1 and -1 buttons. Buy sends the chosen count to the server and hides the panel.
 */
using UnityEngine;

public class UIShopBuyChooseNum : MonoBehaviour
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

    public UIClipSprite costRmbShow;
    public UILabel costRmbText;

    public UIButton button_buy;
    public UIButton button_cancel;

    private int buyNum;

    private int costRmbNum;

    ShopItemData nowShopItemData;

    string[] showPrices;

    /// <summary>
    /// Static, so every instance shares it; Init sets it, and SetBuyNumShow uses it as the key for
    /// the balance lookup.
    /// </summary>
    public static int moneyType = 0;  //0 金币   1 钻石

    public void Init(ShopItemData shopItemData)
	{
        nowShopItemData = shopItemData;
        //金钱类型
        if (nowShopItemData.priceShowItemId == Money.RmbItemId)
        {
            moneyType = 1;
        }
        else
        {
            moneyType = 0;
        }
        //显示金额图标
        UIHelper.AutoSetItemIconByID(costRmbShow, shopItemData.priceShowItemId, true, false);
        //设置标题显示
        titleText.text = StrUtil.GetStr("请选择购买{0}的数量", shopItemData.showName);

        if (nowShopItemData.type == 2)
        {
            showPrices = null;
            // For type 2 items, showPrices keeps only the tiers not yet bought: prices 10, 20, 40
            // with haveBuyNum 1 give 20, 40. Once every tier is bought it holds only the last
            // price.
            if (nowShopItemData.prices.Length > nowShopItemData.haveBuyNum)
            {
                showPrices = new string[nowShopItemData.prices.Length - nowShopItemData.haveBuyNum];
                for (int i = nowShopItemData.haveBuyNum; i < nowShopItemData.prices.Length; i++)
                {
                    showPrices[i - nowShopItemData.haveBuyNum] = nowShopItemData.prices[i];
                }
            }
            else
            {
                showPrices = new string[1];
                showPrices[0] = nowShopItemData.prices[nowShopItemData.prices.Length - 1];
            }
        }
        //设置个数显示
        buyNum = 1;
        SetBuyNumShow(1);
	}

	private void Awake() 
	{
        // EventDelegate.Set replaces any earlier handler, so each button runs a single handler.
        EventDelegate.Set(button_cancel.onClick, delegate()
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            gameObject.SetActive(false);
        });
        EventDelegate.Set(button_buy.onClick, Buy);
        EventDelegate.Set(button_addNum.onClick, delegate()
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            SetBuyNum(1);
        });
        EventDelegate.Set(button_addNumTen.onClick, delegate()
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            SetBuyNum(10);
        });
        EventDelegate.Set(button_minusNum.onClick, delegate()
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            SetBuyNum(-1);
        });
        EventDelegate.Set(button_minusNumTen.onClick, delegate()
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            SetBuyNum(-10);
        });
	}

    private void SetBuyNum(int num)
    {
        buyNum += num;
        // Keeps buyNum between 1 and limitNum, where limitNum -1 means no upper limit; at 5 with a
        // limit of 8, the +10 button gives 8.
        if (buyNum < 1)
        {
            buyNum = 1;
        }
        else if (nowShopItemData.limitNum != -1 && buyNum > nowShopItemData.limitNum)
        {
            buyNum = nowShopItemData.limitNum;
        }

        SetBuyNumShow(buyNum);
    }

    //显示和处理buyNum调用的方法
    private void SetBuyNumShow(int buyNum)
    {
        //显示个数
        buyNumText.text = buyNum.ToString();
        //显示剩余个数
        if (nowShopItemData.limitNum != -1)
        {
            // The text shows the configured limit itself, not the limit minus the chosen quantity.
            lastCanBuyNumText.text = StrUtil.GetStr("剩余可购买{0}个", nowShopItemData.limitNum.ToString());
        }
        else
        {
            lastCanBuyNumText.text = StrUtil.GetStr("该商品不限制购买次数");
        }

        //显示钻石
        if (nowShopItemData.type == 1)//Normal
        {
            // Type 1 cost is unit price times quantity; for types other than 1 and 2, costRmbNum
            // keeps its previous value.
            costRmbNum = buyNum * nowShopItemData.priceShowNum;
        }
        else if (nowShopItemData.type == 2)//Unlock
        {
            if (nowShopItemData.prices.Length > nowShopItemData.haveBuyNum)
            {
                costRmbNum = 0;
                // Each unit past the remaining tiers is charged at the last tier price: showPrices
                // 20, 40 with quantity 4 give 20 + 40 + 40 + 40 = 140.
                for (int i = 0; i < buyNum; i++)
                {
                    if (i < nowShopItemData.prices.Length - nowShopItemData.haveBuyNum)
                    {
                        // Price strings must parse as integers, since int.Parse throws on anything
                        // else.
                        costRmbNum += int.Parse(showPrices[i]);
                    }
                    else
                    {
                        costRmbNum += int.Parse(showPrices[showPrices.Length - 1]);
                    }
                }
            }
            else
            {
                costRmbNum = buyNum * (int.Parse(showPrices[showPrices.Length - 1]));
            }
        }
        //钻石数是否够
        if (costRmbNum <= GameData.instance.summoner.money.GetById(moneyType))
        {
            costRmbText.text = "" + costRmbNum;
        }
        else
        {
            // The [ff0033] prefix is an NGUI colour tag that shows the total in red when it
            // exceeds the balance in the chosen currency.
            costRmbText.text = "[ff0033]"+costRmbNum;
        }

        //调整buyNum的按钮状态
        if (buyNum - 1 < 1)
        {
            // State 1 marks the -1 button unavailable at quantity 1, and the +1 button below is
            // set the same way once one more would pass limitNum.
            button_minusNumEx.SetState(1);
        }
        else
        {
            button_minusNumEx.SetState(0);
        }

        if (nowShopItemData.limitNum != -1)
        {
            if (buyNum + 1 > nowShopItemData.limitNum)
            {
                button_addNumEx.SetState(1);
            }
            else
            {
                button_addNumEx.SetState(0);
            }
        }
        else
        {
            button_addNumEx.SetState(0);
        }
    }

    //购买确定的按钮 方法
    private void Buy()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // Sends the item id, type and quantity with no callback, and hides the panel at once
        // without waiting for a reply.
        StoreItemTempletNetMessage.Instance.SendBuyOneItemGoods(nowShopItemData.id, nowShopItemData.type, buyNum, null);
        gameObject.SetActive(false);
    }
}
