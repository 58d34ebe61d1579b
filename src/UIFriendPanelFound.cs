/*
 * Fills the found-friends list from search or recommendation results. Item views are pooled by
 * index: SetFriendItems hides every view, then refills or creates one per result and resets the
 * scroll view. Each item gets RemoveFriendItem as a callback, so it can hide itself later. The
 * recommend button sends a request at most once per second of real time. The search button opens
 * the search window, which is hidden again each time the panel is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFriendPanelFound : UIFriendPanelBase
{
    public GameObject m_panelTips;
    public GameObject m_uiItemObject;
    public GameObject m_gridObject;
    private UIGrid m_itemsGrid;
    private UIScrollView m_itemScrollView;

    public UIButton m_recommendBtn;

    public UIButton m_sreachBtn;
    public GameObject m_sreachWindow;

    float m_gridCellH = 100.0f;
    List<FriendDataFound> m_friendDatas = null;

    /// <summary>
    /// The pool only grows. Slot i shows m_friendDatas[i], and slots past the current count stay
    /// hidden for later reuse.
    /// </summary>
    List<UIFriendItemFound> m_uiFoundFriendItems = new List<UIFriendItemFound>();

    float m_lastRecommendTime = 0f;

    public void SetFriendItems(List<FriendDataFound> friendDatas)
    {
        m_friendDatas = friendDatas;

        // Hiding every view first is what keeps surplus slots off: with 5 pooled views and 3
        // results, views 3 and 4 stay hidden.
        foreach (var item in m_uiFoundFriendItems)
        {
            item.SetItemActive(false);
        }

        // Null and empty lists are treated the same way: the tips object is shown, and the grid
        // and scroll view are reset so no stale layout remains.
        if (friendDatas == null || friendDatas.Count == 0)
        {
            m_panelTips.SetActive(true);

            m_itemsGrid.Reposition();
            m_itemScrollView.ResetPosition();
            return;
        }

        m_panelTips.SetActive(false);

        for (int i = 0; i < m_friendDatas.Count; ++i)
        {
            if (m_uiFoundFriendItems.Count <= i)
            {
                // Each item's object name is its index as text, such as "0" or "1".
                m_uiFoundFriendItems.Add(CreateFriendItem(m_friendDatas[i], i.ToString()));
            }
            else
            {
                m_uiFoundFriendItems[i].SetData(m_friendDatas[i], i.ToString());
                // A reused view is moved back to the origin before the grid lays the items out
                // again.
                m_uiFoundFriendItems[i].transform.localPosition = Vector3.zero;
            }
        }
        m_itemsGrid.repositionNow = true;
        m_itemsGrid.Reposition();
        m_itemScrollView.ResetPosition();
    }

    /// <summary>
    /// Items call this themselves. They are hidden, not destroyed, so the pool can reuse them.
    /// </summary>
    public void RemoveFriendItem(UIFriendItemFound friendItem)
    {
        friendItem.SetItemActive(false);
        m_itemsGrid.Reposition();
        m_itemScrollView.ResetPosition();
    }

    UIFriendItemFound CreateFriendItem(FriendDataFound data, string objName)
    {
        GameObject go = GameObject.Instantiate(m_uiItemObject) as GameObject;
        UIFriendItemFound item = go.GetComponent<UIFriendItemFound>();

        go.transform.parent = m_gridObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        item.InitItem();
        item.SetData(data, objName);
        item.SetRemoveItemCallback(RemoveFriendItem);

        return item;
    }

    void OnShowRecommendFriend()
    {
        // Throttle: if the last request was at 10.0 s, a click at 10.5 s is ignored and one at
        // 11.2 s sends. Because the field starts at 0, clicks in the first second after startup
        // are ignored.
        if (Time.realtimeSinceStartup > m_lastRecommendTime + 1.0f)
        {
            m_lastRecommendTime = Time.realtimeSinceStartup;
            NGUIManager.instance.friendAgent.SendGetRecommendFriendListReq();
        }
    }

    void OnShowFoundFriend()
    {
        m_sreachWindow.SetActive(true);
    }

    void OnEnable()
    {
        m_sreachWindow.SetActive(false);
    }

    // Use this for initialization
    void Awake()
    {
        m_uiItemObject.SetActive(false);

        m_itemsGrid = m_gridObject.GetComponent<UIGrid>();
        // Turning smooth animation off makes items snap into place when Reposition runs.
        m_itemsGrid.animateSmoothly = false;

        // The scroll view must sit on the grid object's parent.
        m_itemScrollView = m_gridObject.transform.parent.GetComponent<UIScrollView>();

        m_gridCellH = m_itemsGrid.cellHeight;

        EventDelegate.Add(m_recommendBtn.onClick, OnShowRecommendFriend);
        EventDelegate.Add(m_sreachBtn.onClick, OnShowFoundFriend);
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
