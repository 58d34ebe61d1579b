/*
 * Drives the friends window, which switches among four sub-panels (my friends, friend search,
 * gifts and requests) so that at most one is visible at a time, tracked by m_curFriendPanel.
 * InitImp hides every sub-panel, wires the four tab buttons, and registers callbacks with the
 * shared friend agent and its data. Opening a tab shows its sub-panel and, for the friend and gift
 * tabs, asks the agent for fresh data. The agent later answers through the registered callbacks,
 * which fill the sub-panel and refresh the count label and red badges from the agent's cached
 * counts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIFriendMainPanel : UIPanelBase
{
    public UIItemExGroup m_itemGroups;

    public UILabel m_friendCount;
    public UIButton m_myFriendBtn;
    public UIButton m_findFriendBtn;
    public UIButton m_getGiftBtn;
    public UIButton m_requestFriendBtn;

    public GameObject m_myFriendRedTips;
    public UILabel m_myFriendCntTipsLabel;
    public GameObject m_findFriendRedTips;
    public UILabel m_findFriendCntTipsLable;
    public GameObject m_getGiftRedTips;
    public UILabel m_getGiftCntTipsLabel;
    public GameObject m_friendRequestRedTips;
    public UILabel m_friendRequestTipsLabel;

    public UIFriendPanelMine m_myFriend;
    public UIFriendPanelFound m_findFriend;
    public UIFriendPanelGift m_getGift;
    public UIFriendPanelRequest m_requestFriend;

    private UIFriendPanelBase m_curFriendPanel = null;
    private int m_maxFriendCount = 20;

    protected override void InitImp(MainThread thread, System.Object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;

        m_itemGroups.SetSel(0, true);

        // Cleared so OnOpenAni treats the next opening as fresh and lands on the my-friends tab.
        m_curFriendPanel = null;

        NGUIManager.instance.friendAgent.InitValue();

        m_myFriend.Hide();
        m_findFriend.Hide();
        m_getGift.Hide();
        m_requestFriend.Hide();

        m_myFriendRedTips.SetActive(false);
        m_findFriendRedTips.SetActive(false);

        EventDelegate.Add(m_myFriendBtn.onClick, OnShowMyFriendList);
        EventDelegate.Add(m_findFriendBtn.onClick, OnShowFoundFriendList);
        EventDelegate.Add(m_getGiftBtn.onClick, OnShowFriendGiftList);
        EventDelegate.Add(m_requestFriendBtn.onClick, OnFriendRequestList);

        //set callback
        NGUIManager.instance.friendAgent.m_friendData.SetShowMyFriendListCallback(ShowMyFriendList);
        NGUIManager.instance.friendAgent.m_friendData.SetShowFoundFriendListCallback(ShowFoundFriendList);
        NGUIManager.instance.friendAgent.m_friendData.SetShowFriendGiftListCallback(ShowFriendGiftList);
        NGUIManager.instance.friendAgent.m_friendData.SetShowFriendRequestListCallback(ShowFriendRequestList);
        NGUIManager.instance.friendAgent.m_friendData.SetAllGiftsHasGiveCallback(SetAllGiftsHasGive);
        NGUIManager.instance.friendAgent.SetGetGiftCountCallback(SetGetGiftCount);
        
    }

    public override void OnOpenAni()
    {
        SetCurFriendCount();
        ResetFriendGiftTips();
        ResetFriendRequestTips();

        // The first open lands on the my-friends tab. Reopening while on that tab requests the
        // list again, since OnShowMyFriendList would return early for the current tab. Other tabs
        // are left as they were.
        if(m_curFriendPanel == null)
            OnShowMyFriendList();
        else if (m_curFriendPanel == m_myFriend)
            NGUIManager.instance.friendAgent.SendGetMyFriendListReq();
    }

    public override void UpdatePanel(System.Object parms)
    {
    }

    void ResetFriendGiftTips()
    {
        // The badge needs both a pending gift and the agent's permission to collect; the number
        // shown is the cached gift count.
        if (NGUIManager.instance.friendAgent.m_friendData.HasFriendGift() && NGUIManager.instance.friendAgent.CanGetGift())
        {
            m_getGiftRedTips.SetActive(true);
            m_getGiftCntTipsLabel.text = NGUIManager.instance.friendAgent.m_friendData.FriendGiftCnt.ToString();
        }
        else
        {
            m_getGiftRedTips.SetActive(false);
        }
    }

    void ResetFriendRequestTips()
    {
        if (NGUIManager.instance.friendAgent.m_friendData.HasFriendRequest() && NGUIManager.instance.friendAgent.CanAddFriend())
        {
            m_friendRequestRedTips.SetActive(true);
            m_friendRequestTipsLabel.text = NGUIManager.instance.friendAgent.m_friendData.FriendRequestCnt.ToString();
        }
        else
        {
            m_friendRequestRedTips.SetActive(false);
        }
    }

    void ResetMainCityRedTips()
    {
        // Unlike the in-panel badges, the main-city flag only checks whether gifts or requests
        // exist, ignoring CanGetGift and CanAddFriend.
        if (NGUIManager.instance.friendAgent.m_friendData.HasFriendGift()
            || NGUIManager.instance.friendAgent.m_friendData.HasFriendRequest())
        {
            NGUIManager.instance.mainCityAgent.ShowFlag(SystemManager.SystemEnum.social);
        }
        else
        {
            NGUIManager.instance.mainCityAgent.HideFlag(SystemManager.SystemEnum.social);
        }
    }

    void OnShowMyFriendList()
    {
        // Clicking the active tab does nothing, which also avoids sending a repeat list request.
        if (m_curFriendPanel == m_myFriend)
            return;

        if (m_curFriendPanel != null)
        {
            m_curFriendPanel.Hide();
        }

        m_myFriend.Show();
        m_curFriendPanel = m_myFriend;
        NGUIManager.instance.friendAgent.SendGetMyFriendListReq();
    }

    /// <summary>
    /// Callback run by the friend data once the list arrives; after filling the items it refreshes
    /// the count label from MyFriendCnt.
    /// </summary>
    void ShowMyFriendList(List<FriendDataMine> friendList)
    {
        m_myFriend.SetFriendItems(friendList);
        SetCurFriendCount();
    }

    void SetAllGiftsHasGive()
    {
        m_myFriend.SetAllGiftsHasGive();
    }

    void SetCurFriendCount()
    {
        int curFriendCount = NGUIManager.instance.friendAgent.m_friendData.MyFriendCnt;
        // Shows the current count over the maximum, e.g. 7 friends gives "7/" followed by
        // UIFriendAgent.MaxFriendMineCount.
        m_friendCount.text = curFriendCount.ToString() + "/" + UIFriendAgent.MaxFriendMineCount;
    }

    void OnShowFoundFriendList()
    {
        if (m_curFriendPanel == m_findFriend)
            return;

        if (m_curFriendPanel != null)
        {
            m_curFriendPanel.Hide();
        }

        m_findFriend.Show();
        m_curFriendPanel = m_findFriend;
        // The search tab opens with no items and sends no request; results arrive later through
        // ShowFoundFriendList.
        m_findFriend.SetFriendItems(null);
    }

    void ShowFoundFriendList(List<FriendDataFound> friendList)
    {
        m_findFriend.SetFriendItems(friendList);
    }

    void OnShowFriendGiftList()
    {
        if (m_curFriendPanel == m_getGift)
            return;

        if (m_curFriendPanel != null)
        {
            m_curFriendPanel.Hide();
        }

        m_getGift.Show();
        m_curFriendPanel = m_getGift;
        NGUIManager.instance.friendAgent.SendGetFriendGiftListReq();
    }

    /// <summary>
    /// After gifts load, both the panel badge and the main-city flag are recomputed from the
    /// agent's data.
    /// </summary>
    void ShowFriendGiftList(List<FriendDataGift> giftList)
    {
        m_getGift.SetFriendItems(giftList);
        ResetFriendGiftTips();
        ResetMainCityRedTips();
    }

    void SetGetGiftCount()
    {
        m_getGift.SetGetGiftCount();
    }

    void OnFriendRequestList()
    {
        if (m_curFriendPanel == m_requestFriend)
            return;

        if (m_curFriendPanel != null)
        {
            m_curFriendPanel.Hide();
        }

        m_requestFriend.Show();
        m_curFriendPanel = m_requestFriend;
        // Filled straight from the cached request list without a server request, unlike the friend
        // and gift tabs.
        m_requestFriend.SetFriendItems(NGUIManager.instance.friendAgent.m_friendData.m_friendRequestDatas);
    }

    /// <summary>
    /// Refreshes the request badge and the main-city flag the same way ShowFriendGiftList does for
    /// gifts.
    /// </summary>
    void ShowFriendRequestList(List<FriendDataRequest> friendList)
    {
        m_requestFriend.SetFriendItems(friendList);
        ResetFriendRequestTips();
        ResetMainCityRedTips();
    }


    // Use this for initialization
    void Start()
    {
    
    }
    
    // Update is called once per frame
    void Update()
    {
    
    }
}
