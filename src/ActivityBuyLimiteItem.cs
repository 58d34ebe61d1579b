/*
 * One offer row in the limited-buy list. updateItem wires the buttons on first use, then shows
 * prices, remaining purchases and the name. A buy click compares the player's balance with the
 * offer price and either offers the payment panel or sends a purchase packet carrying the offer
 * id. The show button opens the gift contents preview.
 */
using UnityEngine;

public class ActivityBuyLimiteItem : MonoBehaviour
{


    public UILabel m_lbItemName;
    public UILabel m_lbOldPrice;
    public UILabel m_lbCurPrice;
    public UILabel m_lbBuyTimes;
    public UIItemEx m_btnBuy;
    public UIButton m_btnShow;

    BuyLimiteItem m_buyItemInfo;
    /// <summary>
    /// Guards init so the click handlers are attached only on the first updateItem call.
    /// </summary>
    bool bInit = false;
    public void init()
    {
        if(bInit)
        {
            return;
        }
        bInit = true;

        EventDelegate.Add(m_btnShow.onClick, onClickShow);
        
        m_btnBuy.AddClick(this.onClickBuy);
    }
    public void onClickBuy(UIItemEx ie)
    {
        int price = m_buyItemInfo.curPrice;
        // The balance from GetById(1) is compared with curPrice; an exact balance counts as
        // enough.
        int money = GameData.instance.summoner.money.GetById(1);

        if(money < price)
        {
            NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("钻石不足，是否前往充值？"),
                UIPanelHint.ComfirmType.OKAndCancel,
                ()=>
                {
                    // Here the payment panel receives the activities panel name, unlike the NONE
                    // passed from ActivitiesPresentItem.
                    MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.PANEL_OPERATINGACTIVITIES, null);
                },
                null, StrUtil.GetStr("前往"), StrUtil.GetStr("取消"));
        }
        else
        {
            JSONObject json = new JSONObject();
            json.put("id",m_buyItemInfo.id);
            Packet pkt = new Packet(12, 46, json);
            if (MainThread.instance != null)
            {
                MainThread.instance.net.SocketSend(pkt);
            }
        }


    }
    
    public void onClickShow()
    {
        UIPanelBase.Show<UIShopGiftShow>(m_buyItemInfo.itemList, false);
    }

    public void updateItem(BuyLimiteItem buyItemInfo)
    {
        // init runs first so the handlers exist before the row is shown; they read m_buyItemInfo
        // at click time, so they act on the latest offer.
        init();
        m_buyItemInfo = buyItemInfo;
        m_lbOldPrice.text = m_buyItemInfo.oldPrice.ToString();
        m_lbCurPrice.text = m_buyItemInfo.curPrice.ToString();
        m_lbBuyTimes.text = StrUtil.GetStr("可购次数：{0}", m_buyItemInfo.leftTimes);
        m_lbItemName.text = m_buyItemInfo.itemName;
        // State 1 is used when no purchases are left, including negative counts, and state 0
        // otherwise.
        if (m_buyItemInfo.leftTimes <= 0)
        {
            m_btnBuy.SetState(1, true, true);
        }
        else
        {
            m_btnBuy.SetState(0, true, true);
        }
        
    }
}
