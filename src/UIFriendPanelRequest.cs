/*
 * Shows incoming friend requests using the same pooled-view pattern as the gift list.
 * SetFriendItems fills views by index, creating new ones only when the pool is too short, and
 * hides surplus views. With a null or empty list it hides them all and shows the tips object
 * instead. Items hide themselves through RemoveFriendItem once a request is handled, and the grid
 * is flagged to lay out again on its next update.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFriendPanelRequest : UIFriendPanelBase
{
    public GameObject m_panelTips;
    public GameObject m_uiItemObject;
    public GameObject m_gridObject;
    UIGrid m_itemsGrid;
    public UIScrollView m_scrollView;

    List<FriendDataRequest> m_friendRequestDatas = null;

    /// <summary>
    /// Pool of views that only grows. Slot i shows friendDatas[i], and extra slots are hidden, not
    /// destroyed.
    /// </summary>
    List<UIFriendItemRequest> m_uiFriendItems = new List<UIFriendItemRequest>();

    public void SetFriendItems(List<FriendDataRequest> friendDatas)
    {
        m_friendRequestDatas = friendDatas;

        // A null list is handled the same as an empty one: every existing view is hidden and the
        // tips object is shown.
        if (friendDatas == null || friendDatas.Count == 0)
        {
            if (m_uiFriendItems.Count > 0)
            {
                foreach (UIFriendItemRequest item in m_uiFriendItems)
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
                // Object names are the index as text, such as "0" or "1".
                m_uiFriendItems.Add(CreateFriendItem(friendDatas[i], i.ToString()));
            }
            else
            {
                m_uiFriendItems[i].SetData(friendDatas[i], i.ToString());
            }
        }

        // For example, with 5 pooled views and 2 requests, views 2 to 4 are hidden.
        if (friendDatas.Count < m_uiFriendItems.Count)
        {
            for (int i = friendDatas.Count; i < m_uiFriendItems.Count; ++i)
            {
                m_uiFriendItems[i].SetItemActive(false);
            }
        }

        if (m_itemsGrid != null)
        {
            // Sets a flag only; the grid repositions on its own next update, so several changes in
            // one frame lead to one layout.
            m_itemsGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// Given to every item as its remove callback. The item is hidden so its slot can be reused.
    /// </summary>
    public void RemoveFriendItem(UIFriendItemRequest friendItem)
    {
        friendItem.SetItemActive(false);

        if (m_itemsGrid != null)
        {
            m_itemsGrid.repositionNow = true;
        }
    }

    UIFriendItemRequest CreateFriendItem(FriendDataRequest data, string objName)
    {
        GameObject go = GameObject.Instantiate(m_uiItemObject) as GameObject;
        UIFriendItemRequest item = go.GetComponent<UIFriendItemRequest>();

        go.transform.parent = m_gridObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        item.InitItem();
        item.SetData(data, objName);
        item.SetRemoveItemCallback(RemoveFriendItem);

        return item;
    }

    /// <summary>
    /// Overload that wires an item without data and starts it hidden.
    /// </summary>
    UIFriendItemRequest CreateFriendItem()
    {
        GameObject go = GameObject.Instantiate(m_uiItemObject) as GameObject;
        UIFriendItemRequest item = go.GetComponent<UIFriendItemRequest>();

        go.transform.parent = m_gridObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        item.InitItem();
        item.SetRemoveItemCallback(RemoveFriendItem);
        item.SetItemActive(false);

        return item;
    }

    // Use this for initialization
    void Awake()
    {
        // Hiding the template keeps it out of view; the grid itself is looked up once here.
        m_uiItemObject.SetActive(false);

        m_itemsGrid = m_gridObject.GetComponent<UIGrid>();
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
