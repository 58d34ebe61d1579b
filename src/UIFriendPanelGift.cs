/*
 * Shows the list of gifts received from friends and controls the button that claims them all.
 * SetFriendItems first sets that button's visibility from friendAgent.CanGetGift, then fills
 * pooled item views by index and hides any surplus. Items report back through RemoveFriendItem,
 * which hides the item and checks the button again. Layout is not done at once: the grid is only
 * flagged to reposition. SetGetGiftCount writes the remaining claim count into a label.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIFriendPanelGift : UIFriendPanelBase
{
    public GameObject m_panelTips;
    public GameObject m_uiItemObject;
    public GameObject m_gridObject;
    UIGrid m_itemsGrid;
    public UIScrollView m_scrollView;

    public UIButton m_getAllGiftBtn;

    public UILabel m_getCountTips;

    List<FriendDataGift> m_friendGiftDatas = null;

    /// <summary>
    /// Pool of item views that only grows. Slot i shows friendDatas[i], and extra slots are hidden
    /// rather than destroyed.
    /// </summary>
    List<UIFriendItemGift> m_uiFriendItems = new List<UIFriendItemGift>();

    public void SetFriendItems(List<FriendDataGift> friendDatas)
    {
        // Visibility is worked out again on every refresh, because the agent's state can change
        // between refreshes.
        SetOneKeyGetGiftActive(NGUIManager.instance.friendAgent.CanGetGift());

        m_friendGiftDatas = friendDatas;

        if (friendDatas == null || friendDatas.Count == 0)
        {
            // With a null or empty list, every view is hidden and the tips object is shown. The
            // grid is not flagged here.
            if (m_uiFriendItems.Count > 0)
            {
                foreach (UIFriendItemGift item in m_uiFriendItems)
                {
                    item.SetItemActive(false);
                }
            }
            m_panelTips.SetActive(true);
            return;
        }

        m_panelTips.SetActive(false);

        for (int i = 0; i < friendDatas.Count; ++i)
        {
            if (m_uiFriendItems.Count <= i)
            {
                // Views are created only when the list is longer than the pool. Object names are
                // the index as text.
                m_uiFriendItems.Add(CreateFriendItem(friendDatas[i], i.ToString()));
            }
            else
            {
                m_uiFriendItems[i].SetData(friendDatas[i], i.ToString());
            }
        }

        // Surplus views are hidden: with 6 pooled and 4 gifts, views 4 and 5 are hidden.
        if (friendDatas.Count < m_uiFriendItems.Count)
        {
            for (int i = friendDatas.Count; i < m_uiFriendItems.Count; ++i)
            {
                m_uiFriendItems[i].SetItemActive(false);
            }
        }

        if (m_itemsGrid != null)
        {
            // This only flags the grid so it lays out again on its next update, instead of calling
            // Reposition right away.
            m_itemsGrid.repositionNow = true;
        }
    }

    public void RemoveFriendItem(UIFriendItemGift friendItem)
    {
        // The button is checked again here because removing an item usually follows a claim, which
        // can change what the agent allows.
        SetOneKeyGetGiftActive(NGUIManager.instance.friendAgent.CanGetGift());

        friendItem.SetItemActive(false);

        if (m_itemsGrid != null)
        {
            m_itemsGrid.repositionNow = true;
        }
    }

    public void SetGetGiftCount()
    {
        int count = NGUIManager.instance.friendAgent.CanGetGiftCount;
        // The prefix carries NGUI colour codes ([909090] for the text, [FFFFFF] for what follows),
        // so the count is drawn in white.
        m_getCountTips.text = StrUtil.GetStr("[909090]今日剩余可领取次数:[FFFFFF]") + count;
    }

    void SetOneKeyGetGiftActive(bool active)
    {
        m_getAllGiftBtn.gameObject.SetActive(active);
    }

    UIFriendItemGift CreateFriendItem(FriendDataGift data, string objName)
    {
        GameObject go = GameObject.Instantiate(m_uiItemObject) as GameObject;
        UIFriendItemGift item = go.GetComponent<UIFriendItemGift>();

        go.transform.parent = m_gridObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        item.InitItem();
        item.SetData(data, objName);
        item.SetRemoveItemCallback(RemoveFriendItem);

        return item;
    }

    /// <summary>
    /// Overload that wires an item without any data.
    /// </summary>
    UIFriendItemGift CreateFriendItem()
    {
        GameObject go = GameObject.Instantiate(m_uiItemObject) as GameObject;
        UIFriendItemGift item = go.GetComponent<UIFriendItemGift>();

        go.transform.parent = m_gridObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        item.InitItem();
        item.SetRemoveItemCallback(RemoveFriendItem);

        return item;
    }

    void OnGetAllGifts()
    {
        // Checks the local friend data first. If no gift is waiting, a hint is shown and no
        // request is sent.
        if (!NGUIManager.instance.friendAgent.m_friendData.HasFriendGift())
        {
            ClientCodeMessage.DefaultHint("friend_noGiftToGet");
            return;
        }

        NGUIManager.instance.friendAgent.SendOneKeyGetAllGiftReq();
    }

    // Use this for initialization
    void Awake()
    {
        // The template is hidden so it never shows in the grid itself; it is used only as the
        // source for Instantiate.
        m_uiItemObject.SetActive(false);

        m_itemsGrid = m_gridObject.GetComponent<UIGrid>();

        EventDelegate.Add(m_getAllGiftBtn.onClick, OnGetAllGifts);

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
