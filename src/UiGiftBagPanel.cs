/*
 * Shows the current gift bag: its price, a countdown, a grid of items from the first reward and a
 * positional layout of the second reward. UpdatePanel registers the panel with UIGiftBagAgent, and
 * the agent's ReceivePack then calls UpDatePanel when the server changes the offer. The buy button
 * requests a payment order using the bag's shop id and bag id.
 */
using System;
using NetCore;
using UnityEngine;

public class UIGiftBagPanel : UIPanelBase {

    public UITimeCountDown m_time;
    public UIItemEx m_giftItem;
    public UILabel m_nowCostLabel;
    public UIItemExGroup m_groudEx;
    public UIGIftIcon m_giftIcon;
    public UIButton m_buyBtn;

    private GiftBagInfo m_giftInfo;
    private UIGiftBagAgent m_giftAgent;

    protected override void InitImp(MainThread thread, System.Object parms)
    {
        mainThread = thread;
        m_giftAgent = NGUIManager.instance.giftBagAgent;
        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {

    }

    public override void OnCloseAni()
    {
        m_giftIcon.gameObject.SetActive(false);
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(System.Object parms)
    {
        m_giftIcon.gameObject.SetActive(true);
        m_giftAgent.InitPanel(this); 
        UpDatePanel();

        // EventDelegate.Set replaces any earlier handler, so reopening the panel does not add a
        // second buy action.
        EventDelegate.Set(m_buyBtn.onClick, delegate ()
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            if (m_giftInfo != null)
            {
                Debug.Log("连环礼包的shopId 和礼包Id" + m_giftInfo.m_shopId + "   " + m_giftInfo.m_bagId);
                this.mainThread.nguiManager.paymentOrderAgent.RequestOrder(m_giftInfo.m_shopId, m_giftInfo.m_bagId);
            }
        });
    }

    public  void  UpDatePanel()
    {
        // An unknown id leaves the labels and rewards as they were, but the countdown below is
        // still restarted with the agent's end time.
        m_giftInfo = GiftBagInfo.GetGiftInfo(m_giftAgent.m_bigId);
        if (m_giftInfo != null)
        {
            m_nowCostLabel.text = m_giftInfo.m_nowCost.ToString();

            SetReward();
            // Bag ids start at 1, so bag 2 selects state index 1.
            m_giftItem.SetState(m_giftInfo.m_bagId - 1, true, true);
        }

        m_time.Init(m_giftAgent.m_timeEnd, AfterTimeEnd, "[FFFFFF]");
    }

    private void AfterTimeEnd()
    { 

    }

    void SetReward()
    {
        RewardData.Reward reward = RewardData.GetRewardByID(m_giftInfo.m_rewardId);
        RewardData.Reward reward2 = RewardData.GetRewardByID(m_giftInfo.m_rewardTwo);
        // Both rewards must resolve; otherwise neither display is refreshed.
        if (reward == null || reward2 == null)
        {
            return;
        }
        // Sizes the grid to the first reward's item count, then fills each cell in order.
        m_groudEx.SetGroupItemCount(reward.itemsList.Count);
        for (int i = 0; i < reward.itemsList.Count; i++)
        {
            var item = m_groudEx.GetItem<UIGigtIcon>(i);
            item.Init(reward.itemsList[i].itemId, reward.itemsList[i].itemCnt);
        }
        m_giftIcon.Init(reward2.itemsList);
    }
}
