/*
 * Builds the list of rune chains shown on the right side, each with an activation state, from the
 * summoner's highest owned runes. ShowRight loads the data and the distinct chain sizes from
 * UIRuneChainInfo. UpdateRightThis then counts owned runes per star tier, picks one chain per size
 * and fills the item group. ShowRight must run first, because it sets the data fields the update
 * reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRuneAllChain : MonoBehaviour
{
    public UIItemExGroup m_itemGrop;
    public UIRuneOneChain m_oneChain;

    private List<CCain> m_infoList = new List<CCain>();
    private List<string> m_fiveList = new List<string>();
    private List<string> m_fourList = new List<string>();
    private List<string> m_threeList = new List<string>();
    private List<string> m_twoList = new List<string>();
    private List<string> m_oneList = new List<string>();
    /// <summary>
    /// CountList[k] is the number of owned runes with star k+1 or higher; index 0 holds all owned
    /// runes, whatever their star.
    /// </summary>
    private List<int> CountList = new List<int>();
    private RuneNewData m_runeData;
    private UIRuneChainData m_chainData;

    private List<int> m_allList;
    private List<string> m_haveList;

    public class CCain
    {
        public UIRuneChainInfo m_info;
        public ChainState m_state;
    }

    /// <summary>
    /// AddCCain sets this when it finds a chain for the current size, so UpdataStarList knows when
    /// to fall back to an inactive star-1 entry.
    /// </summary>
    private bool isChage;
    public void ShowRight()
    {
        m_runeData = GameData.instance.summoner.runeNewData;
        m_chainData = GameData.instance.summoner.runeChainData;
        m_allList = new List<int>(UIRuneChainInfo.m_numList);

        UpdateRightThis();
    }

    public void UpdateRightThis()
    {
        m_infoList.Clear();
        m_haveList = new List<string>(m_runeData.m_rune_highest_id_have);
        UpdataStarList();
        UpGroud();
    }
    public void UpdataStarList()
    {
        m_fiveList.Clear();
        m_fourList.Clear();
        m_threeList.Clear();
        m_twoList.Clear();
        m_oneList.Clear();
        CountList.Clear();
        for (int i = 0; i < m_haveList.Count; i++)
        {
            int star = m_runeData.RuneStar(m_haveList[i]);
            switch (star)
            {
                case 1:
                    m_oneList.Add(m_haveList[i]);
                    break;
                case 2:
                    m_twoList.Add(m_haveList[i]);
                    break;
                case 3:
                    m_threeList.Add(m_haveList[i]);
                    break;
                case 4:
                    m_fourList.Add(m_haveList[i]);
                    break;
                case 5:
                    m_fiveList.Add(m_haveList[i]);
                    break;
            }
        }
        CountList.Add(m_haveList.Count);
        CountList.Add(m_twoList.Count + m_threeList.Count + m_fourList.Count + m_fiveList.Count);
        CountList.Add(m_threeList.Count + m_fourList.Count + m_fiveList.Count);
        CountList.Add(m_fourList.Count + m_fiveList.Count);
        CountList.Add(m_fiveList.Count);

        for (int i = 0; i < m_allList.Count; i++)
        {
            isChage = false;
            CheckChain(m_allList[i]);
            if (!isChage)
            {
                AddNoActivity(1, m_allList[i]);
            }
        }
    }
    /// <summary>
    /// Takes the highest star tier that has at least num runes. Example: stars 5, 3 and 2 give
    /// CountList [3, 3, 2, 1, 1], so for num 2 the scan stops at index 2 and looks up the 2-rune
    /// chain at star 3. If no tier has enough runes, nothing is added.
    /// </summary>
    private void CheckChain(int num)
    {
        for (int i = CountList.Count - 1; i >= 0; i--)
        {
            if (CountList[i] >= num)
            {
                AddCCain(i, num);
                return;
            }
        }
    }
    private int ReInt(int i)
    {
        int count = 0;
        for (int j = CountList.Count - 1; j >= i; j--)
        {
            count += CountList[j];
        }
        return count;
    }
    /// <summary>
    /// The tier index is 0-based, so the star passed to GetInfo is star + 1. A missing config row
    /// returns before isChage is set. A chain owned at this star or higher shows as Activity;
    /// otherwise it shows as CanActivity.
    /// </summary>
    private void AddCCain(int star, int count)
    {
        CCain cc = new CCain();
        cc.m_info = UIRuneChainInfo.GetInfo(count, star + 1);

        if (cc.m_info == null)
        {
            return;
        }
        if (m_chainData.IsHaveChain(cc.m_info.m_id))
        {
            cc.m_state = ChainState.Activity;
        }
        else
        {
            cc.m_state = ChainState.CanActivity;
        }
        isChage = true;
        m_infoList.Add(cc);
    }

    /// <summary>
    /// Adds a NoActivity entry at the given star; a size of 0 or a missing config row adds nothing.
    /// </summary>
    private void AddNoActivity(int star, int count)
    {
        if (count == 0)
        {
            return;
        }

        CCain cc = new CCain();
        cc.m_info = UIRuneChainInfo.GetInfo(count, star);

        if (cc.m_info == null)
        {
            return;
        }
        cc.m_state = ChainState.NoActivity;

        m_infoList.Add(cc);
    }



    /// <summary>
    /// Item i of the group shows m_infoList[i], so the display order follows m_numList.
    /// </summary>
    private void UpGroud()
    {
        m_itemGrop.SetGroupItemCount(m_infoList.Count);

        for (int i = 0; i < m_infoList.Count; i++)
        {
            UIRuneOneChain item = m_itemGrop.GetItem<UIRuneOneChain>(i);
            item.Init(m_infoList[i].m_info, m_infoList[i].m_state);
        }
    }
}
