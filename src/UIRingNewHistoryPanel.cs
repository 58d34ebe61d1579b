/*
 * Lists ring battle records in a UIItemExGroup. Open always shows the panel with the given list;
 * UpdatePanel stores the list, resets the scroll view and fills one UIRingOneHistory per record.
 * An empty list shows the no-record object instead, and a null list leaves the panel as it was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRingNewHistoryPanel : UIPanelBase
{
    public UIItemExGroup m_groudHis;
    public GameObject m_noLableGo;
    public UIScrollView m_scroll;
    private List<RingBattleRecordItem> m_recordList;
    public UIRingNewHistoryPanel()
    {
    }

    public static void Open(List<RingBattleRecordItem> records)
    {
        UIPanelBase.Show<UIRingNewHistoryPanel>(records, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
    }

    public override void UpdatePanel(object parms)
    {
        // The cast expects the List passed by Open.
        this.m_recordList = (List<RingBattleRecordItem>)parms;

        this.m_scroll.ResetPosition();
        this.SetInfo();
    }

    private void SetInfo()
    {
        if (this.m_recordList != null)
        {
            // Resized to the record count before the loop fetches items by index.
            this.m_groudHis.SetGroupItemCount(this.m_recordList.Count);
            if (this.m_recordList.Count == 0)
            {
                this.m_noLableGo.SetActive(true);
            }
            else
            {
                this.m_noLableGo.SetActive(false);
                for (int i = 0; i < this.m_recordList.Count; i++)
                {
                    UIRingOneHistory oneHis = this.m_groudHis.GetItem<UIRingOneHistory>(i);
                    oneHis.Init(this.m_recordList[i]);
                }
            }
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
