/*
 * Shows the rewards of a finished ring round in a grid, or state 0 of the status item when the
 * list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRingOver : MonoBehaviour
{
    public UIItemExGroup m_grid;
    public UIItemEx m_stateEx;
    #region 方法
    public void Init(List<RingScore.ItemData> itemList)
    {
        // A null list changes nothing, and a non-empty list leaves the status item as it was.
        if (itemList != null)
        {
            if (itemList.Count == 0)
            {
                m_stateEx.SetState(0, true, true);
                return;
            }

            m_grid.SetGroupItemCount(itemList.Count);
            for (int i = 0; i < itemList.Count; i++)
            {
               UIMissionRewardData data= m_grid.GetItem<UIMissionRewardData>(i);
               data.Init(itemList[i].itemId, itemList[i].num, true);
            }
        }
    }
    #endregion
}
