/*
 * Fills the player's own friend list and the buttons around it. Unlike the other list panels,
 * SetFriendItems destroys surplus views instead of hiding them, lays the grid out at once and then
 * re-initializes the optional custom scroller. Each item gets the shared UIFriendPanelCheck, so
 * tapping a friend can open the action popup. The give-to-all button uses the state of
 * m_oneKeyGiftItem (0 = available) to choose between sending the request and showing a hint. Start
 * hands GetShowList to the custom scroller.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFriendPanelMine : UIFriendPanelBase
{
    public GameObject m_elvesObject;
    public GameObject m_uiItemObject;
    public GameObject m_gridObject;
    UIGrid m_itemsGrid;
    public OptScrollCustom m_scrollCustion;

    public UIButton m_elvesAskBtn;

    public GameObject m_checkWindow;
    UIFriendPanelCheck m_checkPanel;

   public UIButton m_oneKeyGiftBtn;
   public UIItemEx m_oneKeyGiftItem;

   public UIItemEx m_spriteEx;//妖怪伺候item

    public int m_maxItemsCnt = 5;

    /// <summary>
    /// Holds the list passed in, not a copy, so SetAllGiftsHasGive writes into the caller's data
    /// objects.
    /// </summary>
    List<FriendDataMine> m_myFriendDatas = null;

    List<UIFriendItemMine> m_uiMyFriendItems = new List<UIFriendItemMine>();

    public void SetFriendItems(List<FriendDataMine> friendDatas)
    {
        // The sprite item and the give-all state are refreshed even when the list turns out to be
        // empty.
        UpdateSpriteState();

        SetOneKeyGetGiftActive(NGUIManager.instance.friendAgent.CanGiveGift());

        m_myFriendDatas = friendDatas;

        // With a null or empty list, every view is destroyed and the pool is cleared. The grid is
        // not repositioned in this case.
        if (friendDatas == null || friendDatas.Count == 0)
        {
            if (m_uiMyFriendItems.Count > 0)
            {
                foreach (UIFriendItemMine item in m_uiMyFriendItems)
                {
                    Destroy(item.gameObject);
                }
                m_uiMyFriendItems.Clear();
            }
            return;
        }

        for (int i = 0; i < friendDatas.Count; ++i)
        {
            if (m_uiMyFriendItems.Count <= i)
            {
                // The "00" format keeps names two digits wide: 3 becomes "03" and 12 stays "12",
                // so up to 99 names compare in index order as text.
                m_uiMyFriendItems.Add(CreateFriendItem(friendDatas[i], i.ToString("00")));
            }
            else
            {
                m_uiMyFriendItems[i].SetData(friendDatas[i], i.ToString("00"));
            }
        }

        if (friendDatas.Count < m_uiMyFriendItems.Count)
        {
            // The loop walks backwards from the end: with 7 views and 4 friends it destroys views
            // 6, 5 and 4, removing each from the pool.
            for (int i = m_uiMyFriendItems.Count - 1; i >= friendDatas.Count; i--)
            {
                Destroy(m_uiMyFriendItems[i].gameObject);
                m_uiMyFriendItems.Remove(m_uiMyFriendItems[i]);
            }
        }
        // Layout runs right away here, not through repositionNow. After that the custom scroller
        // rebuilds from the new children.
        m_itemsGrid.Reposition();


        if (m_scrollCustion != null)
        {
            m_scrollCustion.Init();
        }
    }

    /// <summary>
    /// Returns one UIWidget per direct child of the grid, in transform order; a child without a
    /// UIWidget adds null. The template is not among these children because Awake moved it out of
    /// the grid.
    /// </summary>
    public List<UIWidget> GetShowList()
    {
        List<UIWidget> showList = new List<UIWidget>();

        foreach (Transform child in m_gridObject.transform)
        {
            showList.Add(child.GetComponent<UIWidget>());
        }

        return showList;
    }

    /// <summary>
    /// Turns the gift display off on every view and clears m_hasGift on every stored data entry.
    /// The data is changed as well as the views.
    /// </summary>
    public void SetAllGiftsHasGive()
    {
        for (int i = 0; i < m_uiMyFriendItems.Count; ++i)
        {
            m_uiMyFriendItems[i].SetGiftActive(false);
        }

        for (int i = 0; i < m_myFriendDatas.Count; ++i)
        {
            m_myFriendDatas[i].m_hasGift = false;
        }
    }

    UIFriendItemMine CreateFriendItem(FriendDataMine data, string objName)
    {
        GameObject go = GameObject.Instantiate(m_uiItemObject) as GameObject;
        UIFriendItemMine item = go.GetComponent<UIFriendItemMine>();

        go.transform.parent = m_gridObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        item.InitItem();

        // The check panel is set before SetData, so the item already has it when its data arrives.
        item.SetCheckPanel(m_checkPanel);

        item.SetData(data, objName);

        return item;
    }

    void OnShowElves()
    {
        NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_ALLIANCE_ELVAS), null, false);
    }

    void OnOneKeyGift()
    {
        // State 0 is the one SetOneKeyGetGiftActive sets when the agent allows giving. Any other
        // state shows the "no friend" hint instead.
        if (m_oneKeyGiftItem.m_curState == 0)
        {
            NGUIManager.instance.friendAgent.SendGiveAllFriendsGiftReq();
        }
        else
        {
            ClientCodeMessage.DefaultHint("friend_noFriendToGiveGift");
        }
    }

    void SetOneKeyGetGiftActive(bool active)
    {
        // Maps true to state 0 and false to state 1.
        m_oneKeyGiftItem.SetState(active ? 0 : 1, false, true);
    }


    // Use this for initialization
    void Awake()
    {
        m_uiItemObject.SetActive(false);
        // The template is moved to the grid's parent, so grid layout and GetShowList never include
        // it.
        m_uiItemObject.transform.parent = m_gridObject.transform.parent;

        m_itemsGrid = m_gridObject.GetComponent<UIGrid>();

        m_checkPanel = m_checkWindow.GetComponent<UIFriendPanelCheck>();

        EventDelegate.Add(m_elvesAskBtn.onClick, OnShowElves);


        EventDelegate.Add(m_oneKeyGiftBtn.onClick, OnOneKeyGift);
    }

    // Use this for initialization
    void Start()
    {
        if (m_scrollCustion != null)
        {
            // This is done in Start, after Awake has set up the grid, so the scroller can query
            // the grid's children.
            m_scrollCustion.Set(GetShowList);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    void UpdateSpriteState()
    {

        // The sprite item shows state 1 when the sprite task is open in config, and state 0
        // otherwise.
        if (ConfigBussness.instance.isOpenSpriteTask)
        {
            m_spriteEx.SetState(1, true, true);
        }
        else
        {
            m_spriteEx.SetState(0, true, true);
        }
    }
}
