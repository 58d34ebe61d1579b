/*
 * Fills one recharge shop entry from a ShopRechargeData and its PayConfig, and sends an order
 * request when its button is clicked. Init picks the layout by recharge type: Month, Ever and Week
 * show a card layout with a per-type title, note and tag sprite, while Normal and Limit show
 * diamond amounts. Init must run before a click, since it stores the data Recharge reads and binds
 * the button.
 */
using UnityEngine;

public class UIShopRechargeData : MonoBehaviour
{
    public UIItemIcon rmbItemIcon;
    public UILabel rmbNumTextState1;//未购买的金额
    public UILabel rmbNumTextState2;//已经购买的金额
    public UILabel desTite;//描述
    public UILabel des; // 描述
    public UILabel giveZuanShiMonthOrEver;//赠送的钻石
    public UILabel getZuanShi;//月卡/终身钻石数
    public UILabel giveZuanShi;//额外赠送数
    public UISprite tag;

    public UIItemEx contentEx; //月卡/终身钻石数的显示位置:立即获得=1 游戏币=0


    public UIButton button_recharge; // 订单按钮 
    public UIItemEx button_rechargeEx;//购买游戏币&&月卡描述土黄色字体 与 已经购买描述红色土黄色字体的位置
    public UIItemEx iconEx;//游戏币物品ICON所显示的位置:普通物品=0 首充物品=1

    private ShopRechargeData nowShopRechargeData;

    public void Init(ShopRechargeData shopRechargeData)
    {
        nowShopRechargeData = shopRechargeData;
        PayConfig payConfig = shopRechargeData.payConfig;
        rmbItemIcon.Init(payConfig.spriteResourcesId, 0);
        rmbNumTextState1.text = payConfig.GetPriceStr() + "";
        rmbNumTextState2.text = payConfig.GetPriceStr() + "";

        //月卡 && 终身 -> 立即获得 钻石
        if (payConfig.rechargeType == PayConfig.RechargeType.Month || payConfig.rechargeType == PayConfig.RechargeType.Ever || payConfig.rechargeType == PayConfig.RechargeType.Week)
        {
            // Card types put the item icon in state 0 and the diamond amount in the immediate-gain
            // slot (state 1), filled from zuanShiNum.
            iconEx.SetState(0);
            contentEx.SetState(1);
            giveZuanShiMonthOrEver.text = payConfig.zuanShiNum.ToString();
            if (payConfig.rechargeType == PayConfig.RechargeType.Month) // 月卡
            {
                if (shopRechargeData.isRecharge)
                {
                    desTite.text = StrUtil.GetStr("购买月卡福利立即获得");
                    // lastDays fills the {0} placeholder of the remaining-days text.
                    des.text =  StrUtil.GetStr("剩余{0}天",shopRechargeData.lastDays);
                    des.gameObject.SetActive(true);
                }
                else
                {
                    desTite.text = StrUtil.GetStr("购买月卡福利立即获得");
                    des.gameObject.SetActive(false);
                }
                tag.gameObject.SetActive(true);
                UIHelper.SetItemIcon(tag, "ui_yyhd_lingzuan1");

            }
            else if (payConfig.rechargeType == PayConfig.RechargeType.Ever) // 终身
            {
                if (shopRechargeData.isRecharge)
                {
                    desTite.text = StrUtil.GetStr("购买终身福利立即获得");
                    des.text = StrUtil.GetStr("永久有效");
                    des.gameObject.SetActive(true);
                }
                else
                {
                    desTite.text = StrUtil.GetStr("购买终身福利立即获得");
                    des.text =  StrUtil.GetStr("(可与月卡福利叠加)");
                    des.gameObject.SetActive(true);
                }
                tag.gameObject.SetActive(true);
                UIHelper.SetItemIcon(tag, "ui_yyhd_lingzuan2");
            }
            else if(payConfig.rechargeType == PayConfig.RechargeType.Week)
            {
                if(shopRechargeData.isRecharge)
                {
                    desTite.text = StrUtil.GetStr("购买周卡福利立即获得");
                    des.text = StrUtil.GetStr("剩余{0}天", shopRechargeData.lastDays);
                    des.gameObject.SetActive(true);
                }
                else
                {
                    desTite.text = StrUtil.GetStr("购买周卡福利立即获得");
                    // Before a week card is bought, its note comes from ConfigBussness instead of
                    // a fixed localized string.
                    des.text = ConfigBussness.instance.weekDesDetail;
                    des.gameObject.SetActive(true);
                }
                tag.gameObject.SetActive(true);
                UIHelper.SetItemIcon(tag, "ui_yyhd_lingzuan3");
            }
           

            // Button state 1 marks a bought card and 0 an unbought one; the non-card branch below
            // always uses 0.
            if (shopRechargeData.isRecharge) // 已经购买月卡、终身
            {
                button_rechargeEx.SetState(1);
            }
            else
            {
                button_rechargeEx.SetState(0);
            }
        }
        else
        {
            // Only Normal and Limit set the icon and amount labels here; for a type outside the
            // declared values these labels keep whatever an earlier Init left.
            button_rechargeEx.SetState(0);
            // 普通 
            if (payConfig.rechargeType == PayConfig.RechargeType.Normal)
            {
                iconEx.SetState(0);
                getZuanShi.text = payConfig.zuanShiNum.ToString();
                giveZuanShi.text = payConfig.giveZuanShiNum.ToString();
            }
                // 限时
            else if (payConfig.rechargeType == PayConfig.RechargeType.Limit)
            {
                // An unbought limited offer uses the first-charge icon slot (state 1) and shows
                // limitGiveNum as the bonus; once bought it looks like Normal. With zuanShiNum 60,
                // giveZuanShiNum 6 and limitGiveNum 60, it shows 60 and 60 before purchase and 60
                // and 6 after.
                if (shopRechargeData.isRecharge)
                {
                    iconEx.SetState(0);
                    getZuanShi.text = payConfig.zuanShiNum.ToString();
                    giveZuanShi.text = payConfig.giveZuanShiNum.ToString();
                }
                else
                {
                    iconEx.SetState(1);
                    getZuanShi.text = payConfig.zuanShiNum.ToString();
                    giveZuanShi.text = payConfig.limitGiveNum.ToString();
                }
            }
            contentEx.SetState(0);
        }
        // NGUI's EventDelegate.Set replaces earlier handlers, so calling Init again on a reused
        // row binds one click handler, not several.
        EventDelegate.Set(button_recharge.onClick, Recharge);
    }

    // 点击充值按钮

    private void Recharge() // 点击充值
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // The order is requested by the ShopRechargeData id, not by the PayConfig id.
        MainThread.instance.nguiManager.paymentOrderAgent.RequestOrder(nowShopRechargeData.id.ToString(), 0);
    }
}
