/*
 * Drives one scrolling ranking list over a fixed pool of UIRankingItem rows cloned from a
 * template. SetActive makes this list's type the shared ArenaRankingAgent's current type and
 * requests data on first use after Init. RefleshItemsList then copies the agent's buffered pages
 * into rows, restores the selection and shifts the scroll view. DetectPageUpdate runs when a drag
 * finishes and asks the agent for more data when the view is past either end. DisplayRoleView
 * tracks which row the user picked.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRankingList
{
    ArenaRankingAgent m_rankingAgent;
    List<UIRankingItem> m_rankingItemsMgr = new List<UIRankingItem>();
    public ArenaRankingAgent.RankingType m_type;

    public long m_curPlayerID;
    public long m_selfID;

    GameObject m_listObj;
    public GameObject m_rankingTipsObj;
    GameObject m_rankingItemObj;
    Transform m_gridObj;
    UIGrid m_itemsGrid;
    UIScrollView m_scrollView;

    UIRankingItem m_selectedItem;
    /// <summary>
    /// Holds a zero-based rank (rankIndex - 1), or -1 when nothing is selected. During the first
    /// fill it is the pool slot that was found.
    /// </summary>
    int m_selectedIndex;

    /// <summary>
    /// Pool size, fixed at construction.
    /// </summary>
    int m_maxBuffItemCnt;
    /// <summary>
    /// Number of rows filled by the last refresh.
    /// </summary>
    int m_listItemCnt;
    /// <summary>
    /// Count of non-empty refreshes since Init; scroll shifting starts only after two.
    /// </summary>
    int m_hasGetPageCnt;

    /// <summary>
    /// Stays false until the first non-empty refresh, which picks the initial selection.
    /// </summary>
    bool m_hasInit;

    //init 
    //首先调用初始化buffering

    //detect 调用showTips

    //Tips确认调用reflesh更新当前列表

    //其他调用setActive
    public UIRankingList(Transform listObj, ArenaRankingAgent rankingAgent, ArenaRankingAgent.RankingType type, int listBuffItemCnt)
    {
        m_rankingAgent = rankingAgent;
        m_type = type;
        m_maxBuffItemCnt = listBuffItemCnt;

        m_listObj = listObj.gameObject;

        Transform numTfm = listObj.Find("panelTips");
        m_rankingTipsObj = numTfm.gameObject;

        numTfm = listObj.Find("Scrollview");
        m_scrollView = numTfm.GetComponent<UIScrollView>();

        numTfm = numTfm.Find("Grid");
        m_gridObj = numTfm;
        m_itemsGrid = numTfm.GetComponent<UIGrid>();

        numTfm = numTfm.Find("Item");
        m_rankingItemObj = numTfm.gameObject;
        // The template stays hidden; only its clones are shown.
        m_rankingItemObj.SetActive(false);

        m_scrollView.onDragFinished = DetectPageUpdate;
        // RefleshItemsList indexes this pool by item count, so the buffered pages must hold no
        // more than listBuffItemCnt non-null items.
        for (int i = 0; i < m_maxBuffItemCnt; i++)
        {
            AddRankingUIItems();
        }

        m_hasInit = false;
    }

    public void Init()
    {
        m_hasInit = false;
        m_hasGetPageCnt = 0;
        m_selectedIndex = -1;
        m_selfID = GameData.instance.summoner.id.dbid;
        for (int i = 0; i < m_rankingItemsMgr.Count; i++)
        {
            m_rankingItemsMgr[i].gameObject.SetActive(false);
        }
    }

    public void SetActive(bool active)
    {
        if(active)
        {
            // The agent is shared, so activating a list switches the agent to this list's type.
            m_rankingAgent.m_type = m_type;
        }

        // Only the first activation after Init fetches data.
        if(!m_hasInit && active)
        {
            m_rankingAgent.RequireRankingData(ArenaRankingAgent.GetPageType.SELF);
        }

        m_listObj.SetActive(active);
    }

    public void DetectShowTips()
    {
        // Counts non-null items across all buffered pages without touching rows. The tips panel is
        // shown when the buffer is null or empty and hidden otherwise.
        ArenaRankingPage[] rankingItemPages = m_rankingAgent.CurRankingBuffPages;

        if (rankingItemPages == null)
        {
            m_rankingTipsObj.SetActive(true);
            return;
        }

        int listItemCnt = 0;
        for (int i = 0; i < rankingItemPages.Length; i++)
        {
            if (rankingItemPages[i].m_pageItems != null)
            {
                for (int j = 0; j < rankingItemPages[i].m_pageItems.Count; j++)
                {
                    ArenaRankingItem itemData = rankingItemPages[i].m_pageItems[j];
                    if (itemData != null)
                    {
                        listItemCnt++;
                    }
                }
            }
        }

        if (listItemCnt == 0)
        {
            m_rankingTipsObj.SetActive(true);
            return;
        }
        m_rankingTipsObj.SetActive(false);
    }

    public void RefleshItemsList(int updateBuffIndex, bool samePage)
    {
        ArenaRankingPage[] rankingItemPages = m_rankingAgent.CurRankingBuffPages;

        if (rankingItemPages == null)
        {
            m_rankingTipsObj.SetActive(true);
            return;
        }

        int itemIndex = 0;

        // Pages are flattened in order. Null entries are skipped without using a row, so itemIndex
        // counts real items only.
        for (int i = 0; i < rankingItemPages.Length; i++)
        {
            if(rankingItemPages[i].m_pageItems != null)
            {
                for (int j = 0; j < rankingItemPages[i].m_pageItems.Count; j++)
                {
                    ArenaRankingItem itemData = rankingItemPages[i].m_pageItems[j];
                    if (itemData != null)
                    {
                        m_rankingItemsMgr[itemIndex].gameObject.SetActive(true);
                        // Rows are named by zero-padded rank, for example rank 7 becomes "007".
                        m_rankingItemsMgr[itemIndex].gameObject.name = itemData.rankIndex.ToString("000");

                        bool isSelf = m_selfID == itemData.playerID;
                        m_rankingItemsMgr[itemIndex].SetData(itemData, isSelf, m_type);

                        // Until the first fill completes, the local player's row is selected
                        // automatically.
                        if (!m_hasInit && m_selectedIndex == -1 && itemData.playerID == m_selfID)
                        {
                            m_selectedIndex = itemIndex;
                            m_selectedItem = m_rankingItemsMgr[itemIndex];
                            m_selectedItem.ItemActive(true);
                            m_curPlayerID = m_selfID;
                        }

                        itemIndex++;
                    }
                }

            }
            
        }

        m_listItemCnt = itemIndex;

        // Rows left over from a longer previous fill are hidden.
        if (itemIndex < m_maxBuffItemCnt)
        {
            for (int i = itemIndex; i < m_maxBuffItemCnt; i++)
            {
                m_rankingItemsMgr[i].gameObject.SetActive(false);
            }
        }

        if (m_listItemCnt == 0)
        {
            m_rankingTipsObj.SetActive(true);
            return;
        }

        m_rankingTipsObj.SetActive(false);
        m_itemsGrid.repositionNow = true;
        
        m_hasGetPageCnt++;

        if (!m_hasInit)
        {
            m_hasInit = true;

            // If the local player was not in the data, the first row is selected.
            if (m_selectedIndex == -1)
            {
                m_selectedIndex = 0;
                m_selectedItem = m_rankingItemsMgr[0];
                m_selectedItem.ItemActive(true);

                m_curPlayerID = rankingItemPages[1].m_pageItems[0].playerID;
            }
        }
        else if (m_selectedIndex >= m_rankingItemsMgr[0].m_rankingItem.rankIndex - 1 && m_selectedIndex < m_rankingItemsMgr[m_listItemCnt - 1].m_rankingItem.rankIndex)
        {
            // The selection is stored as a zero-based rank, so it is converted to a pool slot. For
            // example, with the first row at rank 21 and rank 25 selected, m_selectedIndex is 24
            // and i = 24 - 21 + 1 = 4, the fifth row. SetData has already cleared every highlight.
            int i = m_selectedIndex - m_rankingItemsMgr[0].m_rankingItem.rankIndex + 1;
            m_selectedItem = m_rankingItemsMgr[i];
            m_selectedItem.ItemActive(true);
        }

        // A refresh of the same page leaves the scroll position alone.
        if(samePage)
        {
            return;
        }

        // The scroll view is not shifted during the first two refreshes or when there are 10 rows
        // or fewer. Short lists are snapped back to their start.
        if(m_hasGetPageCnt < 3 || m_listItemCnt <= 10)
        {
            if(m_listItemCnt <= 10)
            {
                m_scrollView.ResetPosition();
            }
            return;
        }

        if (updateBuffIndex == 0)
        {
            // After the reset, the view moves relative by its previous y plus 860 (1340 - 480).
            // For example, y = 100 gives an upward move of 960. The branch below subtracts 860
            // instead.
            Vector3 offset = Vector3.up * (m_scrollView.transform.localPosition.y + 1340f - 480);

            m_scrollView.ResetPosition();
            m_scrollView.MoveRelative(offset);
        }
        else
        {
            Vector3 offset = Vector3.up * (m_scrollView.transform.localPosition.y - 1340f + 480);
            
            m_scrollView.ResetPosition();
            m_scrollView.MoveRelative(offset);
        }
    }

    public void DetectPageUpdate()
    {
        // Below -2 means dragged past the top. The upper bound uses 86 per row; for example, 30
        // rows gives 30 * 86 - 480 = 2100.
        if(m_scrollView.transform.localPosition.y < -2)
        {
            m_rankingAgent.RequireRankingData(ArenaRankingAgent.GetPageType.SELF, false);
        }
        else if (m_scrollView.transform.localPosition.y > (m_listItemCnt * 86 - 480))
        {
            m_rankingAgent.RequireRankingData(ArenaRankingAgent.GetPageType.SELF);
        }
    }

    public void DisplayRoleView(UIRankingItem item)
    {
        if(m_curPlayerID != item.m_rankingItem.playerID)
        {
            m_curPlayerID = item.m_rankingItem.playerID;
        }

        if (m_selectedItem != item)
        {
            // Storing the rank rather than the row lets RefleshItemsList re-find the selection
            // after rows are refilled.
            m_selectedIndex = item.m_rankingItem.rankIndex - 1;

            if (m_selectedItem != null)
            {
                m_selectedItem.ItemActive(false);
            }
            m_selectedItem = item;
            m_selectedItem.ItemActive(true);
        }
    }

    private void AddRankingUIItems()
    {
        // Each clone goes under the grid with an identity local transform and receives a fresh
        // UIRankingItem, which is wired to DisplayRoleView.
        GameObject newItemObj = Object.Instantiate(m_rankingItemObj) as GameObject;
        newItemObj.transform.parent = m_gridObj;

        newItemObj.transform.localPosition = Vector3.zero;
        newItemObj.transform.localRotation = Quaternion.identity;
        newItemObj.transform.localScale = Vector3.one;

        UIRankingItem addedItem = newItemObj.AddComponent<UIRankingItem>();
        addedItem.Init(DisplayRoleView);
        m_rankingItemsMgr.Add(addedItem);
    }
}
