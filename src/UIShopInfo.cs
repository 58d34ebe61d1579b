/*
 * Runs the main shop panel. It registers with the shop agent, wires the recharge, welfare, item
 * and VIP-power buttons, and switches contentEx between the recharge (0), gift (1) and item (2)
 * managers, calling Init on each at every switch. UpdatePanel picks the tab from its parameter and
 * then redraws the VIP header from the agent's vipShopShow. When the panel is disabled, the static
 * func callback runs once and is cleared.
 */
using UnityEngine;
using System;

public class UIShopInfo : UIPanelBase
{
    public UIShopInfoAgent shopInfoAgent;

    public UILabel vipLevel;
    public UILabel vipUpProgressNum;
    public UILabel vipNextNeedRmb;
    public UILabel vipNextLevel;

    public UISprite vipUpProgressBar;
    public UISprite levelNumShow1;
    public UISprite levelNumShow2;

    #region 关于VIP权益界面的显示
    public UIButton button_showVipPower;
    #endregion

    //充值按钮
    public UIButton button_recharge;
    //福利按钮
    public UIButton button_welfare;
    //福利红点
    public GameObject fuliRedTag;
    //道具按钮
    public UIButton button_item;

    #region 道具ICON的展示

    public UIItemIcon[] itemIconList;

    #endregion

    #region 道具按钮展示 和 内容部分展示

    //切换方式
    public UIItemEx contentEx;

    public UIShopItemManager shopItemManager;
    public UIShopGiftManager shopGiftManager;
    public UIShopRechargeManager shopRechargeManager;

    //exShowVip
    //exShowVip XY
    public UIItemEx VipShowEx;
    public UIItemEx vipNextEx;

    public GameObject vipGiftRedPoint;

    /// <summary>
    /// 关闭界面时调用func
    /// </summary>
    public static Action func;
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        isLayerOne = false;
        shopInfoAgent = mainThread.nguiManager.shopInfoAgent;
        shopInfoAgent.InitShopInfoPanel(this);

        EventDelegate.Set(button_recharge.onClick, ToRechargeData);
        EventDelegate.Set(button_welfare.onClick, ToGiftData);
        
        EventDelegate.Set(button_item.onClick, ToItemData);

        EventDelegate.Set(button_showVipPower.onClick, ShowVipPower);
    }

    public override void UpdatePanel(object parms)
    {
        if (parms != null)
        {
            // An int or the string "0", "1" or "2" picks the tab; any other value changes no tab,
            // while a null parameter falls back to the item tab.
            if (parms is int)
            {
                int tabIndex = (int)parms;
                switch (tabIndex)
                {
                    case 0:
                        ToRechargeData();
                        break;
                    case 1:
                        ToGiftData();
                        break;
                    case 2:
                        ToItemData();
                        break;
                    default:
                        break;
                }
            }
            else if (parms is string && !"openVip".Equals(parms))
            {
                string tabIndex = (string)parms;
                switch (tabIndex)
                {
                    case "0":
                        ToRechargeData();
                        break;
                    case "1":
                        ToGiftData();
                        break;
                    case "2":
                        ToItemData();
                        break;
                    default:
                        break;
                }
            }
            else if ("openVip".Equals(parms))
            {
                // "openVip" opens the item tab and then the VIP power panel on top of it.
                ToItemData();
                UIPanelBase.Show<UIShopVipPowerShow>(4, false);
            }
        }
        else
        {
            ToItemData();
        }

        // The VIP header is redrawn on every update, whichever tab was chosen.
        SetVipData();
    }

    protected override void OnDispose()
    {
        shopInfoAgent.InitShopInfoPanel(null);
        base.OnDispose();
    }

    /// <summary>
    /// panel回收
    /// </summary>
    public override void ClosePanel()
    {
        base.ClosePanel();
    }
    /// <summary>
    /// 界面关闭时会调用的func
    /// </summary>
    
    private void OnDisable()
    {
        // Clearing after the call means each assigned callback runs on one disable only.
        if(func != null)
        {
            func();
            func = null;
        }
    }
    #endregion

    #region Vip等级坐下显示
    public void SetVipData()
    {
        VipShopShow shopShow = shopInfoAgent.vipShopShow;

        // Without vipShopShow data from the agent, the header keeps its previous values.
        if (shopShow != null)
        {
            vipLevel.text = shopShow.vipLevel.ToString();

            // Levels 0 to 9 use one digit sprite; higher levels use the first two characters of
            // the number, so 12 sets ui_shangdian_1 and ui_shangdian_2.
            if (shopShow.vipLevel < 10)
            {
                VipShowEx.SetState(0);
                UIHelper.SetUISpriteAtlas(levelNumShow1, "ui_shangdian_" + shopShow.vipLevel.ToString());
            }
            else
            {
                VipShowEx.SetState(1);
                UIHelper.SetUISpriteAtlas(levelNumShow1, "ui_shangdian_" + shopShow.vipLevel.ToString()[0]);
                UIHelper.SetUISpriteAtlas(levelNumShow2, "ui_shangdian_" + shopShow.vipLevel.ToString()[1]);
            }

            vipUpProgressNum.text = shopShow.vipExp + "/" + shopShow.vipAllExp;

            // The fill is the float ratio of current to required VIP exp: 30 of 120 gives 0.25.
            vipUpProgressBar.fillAmount = (float)shopShow.vipExp / (float)shopShow.vipAllExp;

            // The next-level target shows only below the last configured level: with 16 config
            // entries, level 14 shows VIP15, and level 15 switches vipNextEx to state 1.
            if (shopShow.vipLevel < VipPowerConfigLoad.vipPowerConfigDic.Count - 1)
            {
                vipNextEx.SetState(0);
                vipNextNeedRmb.text = shopShow.needStone.ToString();
                vipNextLevel.text = "VIP" + (shopShow.vipLevel + 1);
                Debug.Log("00000000000000");
            }
            else
            {
                vipNextEx.SetState(1);
                Debug.Log("11111111111111");
            }
        }
    }
    #endregion

    #region 按鈕触发功能

    public void ToRechargeData()
    {
        // Every tab switch plays the click sound, including switches made from UpdatePanel.
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        contentEx.SetState(0);
        shopRechargeManager.Init();
    }

    void ToGiftData()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        contentEx.SetState(1);
        shopGiftManager.Init();
    }

    void ToItemData()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        contentEx.SetState(2);
        shopItemManager.Init();
    }

    private void ShowVipPower()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // While the gift data is not yet fetched, the code sets 2 and requests the data instead of
        // opening the VIP power panel.
        if (shopInfoAgent.isGetNewGiftDataInVipShow)
        {
            //显示
            UIPanelBase.Show<UIShopVipPowerShow>();
        }
        else
        {
            UIShopInfoAgent.getGiftDataCode = 2;
            StoreItemTempletNetMessage.Instance.SendGetVipGiftGoodsData();
        }
    }
    #endregion
}
