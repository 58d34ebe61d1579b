/*
 * War-studio panel that lays out boss item slots and fills them from UIWarStudioData. InitImp
 * registers the panel with the war-studio agent. Each UpdatePanel grows the slot set to match the
 * number of items, hides every slot, then shows and fills the slot keyed by each item's pos_index
 * before refreshing the agent's red flags. Disposing the panel clears the UIWarStudioManager
 * caches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class UIWarStudioPanel : UIPanelBase
{
    #region 战灵BOSS 图标的 预设

    [PackTool.Pack]
    public GameObject activityBossPrefab;//Add Resources Ref.
    #endregion
    public GameObject activityBossSlotGO;
   
    private UIWarStudioData mData;
    private UIWarStudioAgent warStudioAgent;

    float diff = 356f;
    float startX = -356f;
    float startY = -44f;
    float startZ = -200f;
    float top_begin_x = -356f;
    float top_begin_y = 60f;
    float boss_item_x_gap = 356f;
    float bottom_begin_x = -198f;
    float bottom_begin_y = -195f;
    /// <summary>
    /// Keyed by slot number from 1 (i + 1), which has to match the items' pos_index values. Slots
    /// are only ever added while the panel lives.
    /// </summary>
    private Dictionary<int, UIActivityBossItem> bossItemSlots = new Dictionary<int, UIActivityBossItem>();
   
    protected override void InitImp(MainThread thread, object parms) {
        mainThread = thread;
        warStudioAgent = mainThread.nguiManager.warStudioAgent;
        warStudioAgent.RegisterWarStutioPane(this);
    }
    /// <summary>
    /// 主城 -> 功能列表 -> 大乱斗 -> 战争学院
    /// </summary>
    public override void UpdatePanel(object parms) {
        mData = (UIWarStudioData)parms;

        List<UIWarStudioBossItemData> itemDatas = mData.activityItemDatas;
        int slotCount = bossItemSlots.Count;
        int itemDataCount = itemDatas.Count;

        GameObject slotGo = null;
        Vector3 slotPos = Vector3.zero;
        UIActivityBossItem bossItem = null;
        // Starts at the current slot count, so only missing slots are created. A later update with
        // fewer items keeps the extra slots, and they stay hidden.
        for (int i = slotCount; i < itemDataCount; i++) {
            slotGo = NGUITools.AddChild(activityBossSlotGO, activityBossPrefab);
            bossItem = slotGo.GetComponent<UIActivityBossItem>();

            // Even i goes to the top row and odd i to the bottom row, both in column i / 2. For i
            // = 3: x = -198 + 1 × 356 = 158 and y = -195.
            if (i % 2 == 0) {
                slotPos = new Vector3(top_begin_x + (i / 2) * boss_item_x_gap, top_begin_y, 0);
            } else {
                slotPos = new Vector3(bottom_begin_x + (i / 2) * boss_item_x_gap, bottom_begin_y, 0);
            }
            slotGo.transform.localPosition = slotPos;
            int arrIndex = i + 1;
            bossItemSlots.Add(arrIndex, bossItem);
        }

       foreach (UIActivityBossItem item in bossItemSlots.Values) {
            item.gameObject.SetActive(false);
        }
        UIWarStudioBossItemData item_data = null;
        for (int i = 0, max = itemDatas.Count, index = -1; i < max; i++) {
            item_data = itemDatas[i];
            index = item_data.pos_index;// 1.. 8 

            // An item whose pos_index has no slot gets a null bossItem from TryGetValue, so it is
            // logged and skipped.
            bossItemSlots.TryGetValue(index, out bossItem);

            if (bossItem != null) {
                bossItem.SetData(item_data);
                bossItem.gameObject.SetActive(true);
            } else {
                Debuger.LogError("bossItem == null" + item_data.bossItemTitle);
            }
        }
       
        warStudioAgent.SetRedFlagOnOpen();
    }

    protected override void OnDispose() {
        UIWarStudioManager.Instance.Clear();
    }


    /// <summary>
    /// Returns the first slot whose data has the given boss type, hidden slots included, or null if
    /// there is none.
    /// </summary>
    public UIActivityBossItem GetUIActivityItem(WarStudioBossType type) {
        foreach(UIActivityBossItem item in bossItemSlots.Values )
        {
            if (item != null && item.boss_item_data !=null && item.boss_item_data.bossType== type)
            {
                return item;
            }
        }
        return null;
    }
}
