/*
 * Runs the sprite quiz activity page. The static finishState decides which of the go and claim
 * buttons show, and whether the page hides itself. The go button closes the "yunying" panel and
 * plays guide "109", whose completion callback sends a finish packet to the server; the claim
 * button sends a separate reward packet. Reward icons come from ConfigBussness.spriteTaskRewardID,
 * and onShowReward opens the reward panel only after UpdatePanel has filled m_itemList.
 */
using System.Collections.Generic;
using UnityEngine;

// 答题活动界面
public class ActivitySpriteAnswer : ActivityPageBase
{
    public static ActivitySpriteAnswer instance = null;
    public UIButton m_btnGo;
    public UIButton m_btnGetReward;
    public UILabel m_lbDesc;
    
    public UIItemExGroup m_group;
    
    // 奖励列表
    private List<RewardData.ItemData> m_itemList = new List<RewardData.ItemData>();
    
    // 精灵答题状态
    public static SpriteAnswerType finishState;

    public UIPanelOperatingActivities m_panel;

    public void init()
    {
        instance = this;
        EventDelegate.Set(m_btnGo.onClick, onGoSpriteTask);
        EventDelegate.Set(m_btnGetReward.onClick, getSpriteReward);
    }

    public void updatePageShow()
    {
        // 开关
        if (finishState == SpriteAnswerType.HaveGetReward || !ConfigBussness.instance.isOpenSpriteTask)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.SpriteTask, true);
            m_panel.selectFirstPage();
        }
    }

    public void onGoSpriteTask()
    {
        NGUIManager.instance.ClosePanel("yunying");
        // The guide plays without its usual check, and onSpriteTaskFinish is called when it
        // completes.
        UIGuideMgr.PlayGuideWithoutCheck("109", onSpriteTaskFinish);
    }
    
    public static void getSpriteReward()
    {
        JSONObject jo = new JSONObject();
        // Sends an empty JSON body. Nothing is sent while MainThread.instance is null.
        Packet pk = new Packet(17, 46, jo);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(pk);
        }
    }

    public void onShowReward()
    {
        // An empty list means UpdatePanel has not filled it or the reward has no items, and then
        // no panel opens.
        if (m_itemList.Count > 0 )
        {
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), ConfigBussness.instance.spriteTaskRewardID);
        }
    }

    public void onSpriteTaskFinish()
    {
        JSONObject jo = new JSONObject();
        Packet pk = new Packet(16, 46, jo);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(pk);
        }
    }


    public void UpdatePanel()
    {
        // 根据状态更改按钮
        if (finishState == SpriteAnswerType.NotFinish)
        {
            m_btnGo.gameObject.SetActive(true);
            m_btnGetReward.gameObject.SetActive(false);

        }
        else if (finishState == SpriteAnswerType.NotGetReward)
        {
            m_btnGo.gameObject.SetActive(false);
            m_btnGetReward.gameObject.SetActive(true);
        }
        else
        {
            m_btnGo.gameObject.SetActive(false);
            m_btnGetReward.gameObject.SetActive(false);
        }


        m_lbDesc.text = ClientCodeMessage.GetText("play_jingling");

        //奖励列表
        m_itemList = RewardData.GetItemsList(ConfigBussness.instance.spriteTaskRewardID);
        m_group.SetGroupItemCount(m_itemList.Count);
        for (int i = 0; i < m_itemList.Count; i++)
        {
            m_group.GetItem<UIItemIcon>(i).Init(m_itemList[i].itemId, m_itemList[i].itemCnt);
        }
    }
}
