/*
 * Displays the adventure gift that the agent currently holds and lets the player buy it with
 * in-game currency. UpdatePanel installs UpDatePanel as the agent's recallPanel, so later server
 * pushes either redraw the panel (false) or close it (true). A purchase goes through a
 * confirmation dialog and then a balance check against currency id 1 before
 * UIGiftBagAgent.SendBuyAdventure sends it. If the balance is too low, the player is offered the
 * payment panel instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAdventureGiftPanel : UIPanelBase
{
    public UITimeCountDown m_time;
    public UIItemEx m_itemEx;
    public UIItemIcon m_itemIcon;
    public UILabel m_moneyLab;
    public UIGIftIcon m_giftIcon;
    public UIButton m_buyBtn;

    private GiftBagInfo.AdventureInfo m_aInfo;
    private UIGiftBagAgent m_giftAgent;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        m_giftAgent = NGUIManager.instance.giftBagAgent;
        // Registered once, in InitImp, rather than on every UpdatePanel.
        EventDelegate.Add(m_buyBtn.onClick, OnClickBuyBtn);
        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void OnCloseAni()
    {
        // Hides both reward displays on close; UpdatePanel turns them back on before it refills
        // them.
        m_giftIcon.gameObject.SetActive(false);
        m_itemIcon.gameObject.SetActive(false);
    }

    public override void UpdatePanel(object parms)
    {
        m_itemIcon.gameObject.SetActive(true);
        m_giftIcon.gameObject.SetActive(true);

        m_giftAgent.recallPanel = UpDatePanel;
        UpDatePanel(false);
    }

    public  void  UpDatePanel(bool isClose)
    {
        if (isClose)
        {
            base.ClosePanel();
            return;
        }
        // Returns without touching the widgets when the agent holds no config row, which leaves
        // the previous contents on screen.
        m_aInfo = m_giftAgent.m_aInfo;
        if (m_aInfo == null)
        {
            return;
        }
        
        SetReward();

        m_moneyLab.text = m_aInfo.m_cost.ToString();

        m_time.Init(m_giftAgent.m_giftTimeEnd, AfterTime, "[FFFFFF]");

        // Highlights the entry for this gift. Ids start at 1, so id 3 selects state index 2.
        if (m_itemEx.m_curState <= GiftBagInfo.m_allAdventrue)
        {
            m_itemEx.SetState(m_aInfo.id - 1, true, true);
        }
    }

    void AfterTime()
    {
        // When the countdown ends on the gift whose id equals the adventure count, the activity
        // flag is cleared, and the main city icon check then stops showing the icon.
        if (m_aInfo.id == GiftBagInfo.m_allAdventrue)
        {
            m_giftAgent.m_isGiftActivety = false;
        }
    }

    void SetReward()
    {
        // Item 0 of the reward goes to the single large icon and the rest go to the grouped
        // layout. For example, a four-item reward shows one item here and three in m_giftIcon.
        RewardData.Reward reward = RewardData.GetRewardByID(m_aInfo.m_reward);
        if (reward == null)
        {
            return;
        }
        List<RewardData.ItemData> tempItemList = new List<RewardData.ItemData>();
        for (int i = 0; i < reward.itemsList.Count; i++)
	    {
            if (i == 0)
            {
                m_itemIcon.Init(reward.itemsList[i].itemId, reward.itemsList[i].itemCnt);
            }
            else
            {
                tempItemList.Add(reward.itemsList[i]);
            }
	    }
        m_giftIcon.Init(tempItemList);
        return;
    }

    void OnClickBuyBtn()
    {
        if (m_aInfo == null)
        {
            return;
        }
        String text;
        text = ClientCodeMessage.GetText("qiyu_gift_money", m_aInfo.m_cost);
        MainThread.instance.nguiManager.hintPanel.ShowComfirm(text, UIPanelHint.ComfirmType.OKAndCancel, Sure, string.Empty);
    }

    void Sure()
    {
        // Compares the cost with the balance held under id 1. On a shortfall it asks whether to go
        // to payment and does not send the purchase.
        if (m_aInfo.m_cost > GameData.instance.summoner.money.GetById(1))
        {
            String str = ClientCodeMessage.GetText("energy_3");
            MainThread.instance.nguiManager.hintPanel.ShowComfirm(str, UIPanelHint.ComfirmType.OKAndCancel, ToCharge, string.Empty);
            return;
        }
        m_giftAgent.SendBuyAdventure(m_aInfo);
    }

    void ToCharge()
    {
        // Closes this panel before opening the payment panel.
        base.ClosePanel();
        MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel();
    }
}
