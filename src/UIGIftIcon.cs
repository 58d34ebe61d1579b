/*
 * Lays out up to four reward items in fixed icon slots. It picks the slot positions, the
 * decoration sprites and an m_itemEx layout state from the number of items. All sprites are hidden
 * first, and the matching case turns back on only the ones it needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGIftIcon : MonoBehaviour
{
    public UIItemEx m_itemEx;
    public List<UIItemIcon> m_itemIconList = new List<UIItemIcon>();
    public List<GameObject> m_itemSpr = new List<GameObject>();

    public void Init(List<RewardData.ItemData> listData)
    {
        for (int i = 0; i < m_itemSpr.Count; i++)
        {
            m_itemSpr[i].SetActive(false);
        }

        // More items than slots logs a message and returns, leaving every sprite hidden and the
        // icons as they were. A count of zero, or one above four, matches no case below and has
        // the same result.
        if (listData.Count > m_itemIconList.Count)
        {
            Debug.Log("超出数组界限，要重新摆放");
            return;
        }

        switch(listData.Count)
        {
            case 1:
                for (int i = 1; i < m_itemIconList.Count; i++)
			    {
                    m_itemIconList[i].gameObject.SetActive(false);
			    }
                m_itemIconList[0].gameObject.SetActive(true);
                m_itemIconList[0].Init(listData[0].itemId, listData[0].itemCnt);
                m_itemSpr[0].SetActive(true);
                m_itemEx.SetState(0, true, true);
                break;
            case 2:
                for (int i = 2; i < m_itemIconList.Count; i++)
			    {
                    m_itemIconList[i].gameObject.SetActive(false);
			    }
                m_itemIconList[0].gameObject.SetActive(true);
                // Items are placed out of order: with two items, slot 0 shows item 1 and slot 1
                // shows item 0.
                m_itemIconList[0].Init(listData[1].itemId, listData[1].itemCnt);
                m_itemIconList[1].gameObject.SetActive(true);
                m_itemIconList[1].Init(listData[0].itemId, listData[0].itemCnt);
                m_itemSpr[0].SetActive(true);
                m_itemEx.SetState(0, true, true);
                break;
            case 3:
                // Indexes slot 3 directly, so this case needs at least four slots. The loop then
                // activates every slot except the last one.
                m_itemIconList[3].gameObject.SetActive(false);
                for (int i = 0; i < m_itemIconList.Count - 1; i++)
                {
                    m_itemIconList[i].gameObject.SetActive(true);
                }
                // Three items go to slots 0, 1 and 2 as items 1, 0 and 2, with sprites 0 and 1
                // shown and layout state 1.
                m_itemIconList[0].Init(listData[1].itemId, listData[1].itemCnt);
                m_itemIconList[1].Init(listData[0].itemId, listData[0].itemCnt);
                m_itemIconList[2].Init(listData[2].itemId, listData[2].itemCnt);
                m_itemSpr[0].SetActive(true);
                m_itemSpr[1].SetActive(true);
                m_itemEx.SetState(1, true, true);
                break;
            case 4:
                for (int i = 0; i < m_itemIconList.Count; i++)
			    {
                    m_itemIconList[i].gameObject.SetActive(true);
			    }
                // Four items go to slots 0 to 3 as items 2, 1, 3 and 0, and every sprite is shown.
                m_itemIconList[0].Init(listData[2].itemId, listData[2].itemCnt);
                m_itemIconList[1].Init(listData[1].itemId, listData[1].itemCnt);
                m_itemIconList[2].Init(listData[3].itemId, listData[3].itemCnt);
                m_itemIconList[3].Init(listData[0].itemId, listData[0].itemCnt);
                for (int i = 0; i < m_itemSpr.Count; i++)
                {
                    m_itemSpr[i].SetActive(true);
                }
                m_itemEx.SetState(0, true, true);
                break;
        }
    }
}
