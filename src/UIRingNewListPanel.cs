/*
 * Shows one ring type as a page of player rows plus a strip of page-number buttons. InitImp builds
 * eight rows (the template and seven clones) and ten page buttons once. UpdatePanel takes the
 * type, page number, player list and change-type flag from the array built by Open, then calls
 * ResetPage. With the flag set, ResetPage rebuilds the buttons and highlights page 1; without it,
 * ResetPage only moves the highlight. The arrows, the find button and the page buttons only send
 * requests to the ring agent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRingNewListPanel : UIPanelBase
{
    public const int MaxPageNumCount = 10;
    public UIButton m_findRingBtn;
    public UIButton m_changeLeftRingBtn;
    public UIButton m_changeRightRingBtn;
    public UILabel m_ringTypeName;
    public UIGrid m_playerItemGrid;
    public GameObject m_playerItemObj;
    private List<UIRingNewPlayerItem> m_pagePlayers;
    public UIScrollView m_pageScrollView;
    public UIGrid m_pageNumGrid;
    public GameObject m_pageItemObj;
    private List<UIRingNewPageItem> m_pageBtnList;
    public GameObject m_leftPageMark;
    public GameObject m_rightPageMark;
    private int m_ringType;
    private int m_pageNum;
    private List<RingNewPlayerData> m_playerDataList;
    private RingNewAgent m_ringNewAgent;
    private RingNewTypePrototype m_typePrototype;
    private UIRingNewPageItem m_curPageItem;
    public UIRingNewListPanel()
    {
    }

    /// <summary>
    /// An active panel is updated in place; otherwise the panel is shown only when isOpenPanel is
    /// true, so callers can refresh without opening it.
    /// </summary>
    public static void Open(int type, int pageNum, List<RingNewPlayerData> playerDataList, bool changeType, bool isOpenPanel = true)
    {
        UIPanelBase panel = NGUIManager.instance.GetPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_UIRingNewListPanel));
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.UpdatePanel(new object[]
            {
                type,
                pageNum,
                playerDataList,
                changeType
            });
        }
        else if (isOpenPanel)
        {
            UIPanelBase.Show<UIRingNewListPanel>(new object[]
            {
                type,
                pageNum,
                playerDataList,
                changeType
            }, false);
        }
    }

    private void OnFindRing()
    {
        this.m_ringNewAgent.SendGetRingsQuick(this.m_ringType);
    }

    private void OnChangeLeftRing()
    {
        // Left steps to the next type and wraps from TypeCnt back to 1; the new type always opens
        // at page 1.
        int ringType = this.m_ringType + 1;
        if (ringType > RingNewConfig.TypeCnt)
        {
            ringType = 1;
        }
        this.m_ringNewAgent.SendGetPageRings(ringType, 1, true);
    }

    private void OnChangeRightRing()
    {
        // Right steps to the previous type, wrapping from 1 to TypeCnt.
        int ringType = this.m_ringType - 1;
        if (ringType < 1)
        {
            ringType = RingNewConfig.TypeCnt;
        }
        this.m_ringNewAgent.SendGetPageRings(ringType, 1, true);
    }

    /// <summary>
    /// Moves the highlight to the clicked button before sending the request, so the highlight
    /// changes before the new page arrives.
    /// </summary>
    private void ChangePage(int page, UIRingNewPageItem changeItem)
    {
        if (this.m_curPageItem != null)
        {
            this.m_curPageItem.SetPageActive(false);
        }
        this.m_curPageItem = changeItem;
        this.m_curPageItem.SetPageActive(true);
        this.m_ringNewAgent.SendGetPageRings(this.m_ringType, page, true);
    }

    private void AddPageObject()
    {
        GameObject gameObject = NGUITools.AddChild(this.m_pageNumGrid.gameObject, this.m_pageItemObj);
        gameObject.transform.localScale = Vector3.one;
        UIRingNewPageItem component = gameObject.GetComponent<UIRingNewPageItem>();
        this.m_pageBtnList.Add(component);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        this.m_ringNewAgent = NGUIManager.instance.ringNewAgent;
        EventDelegate.Add(this.m_findRingBtn.onClick, new EventDelegate.Callback(this.OnFindRing));
        EventDelegate.Add(this.m_changeLeftRingBtn.onClick, new EventDelegate.Callback(this.OnChangeLeftRing));
        EventDelegate.Add(this.m_changeRightRingBtn.onClick, new EventDelegate.Callback(this.OnChangeRightRing));
        this.m_pagePlayers = new List<UIRingNewPlayerItem>();
        UIRingNewPlayerItem component = this.m_playerItemObj.GetComponent<UIRingNewPlayerItem>();
        // The template row is the first row and is cleared before cloning, so the seven clones
        // start from the cleared template.
        component.SetItem(null);
        this.m_pagePlayers.Add(component);
        for (int i = 1; i < 8; i++)
        {
            GameObject gameObject = NGUITools.AddChild(this.m_playerItemGrid.gameObject, this.m_playerItemObj);
            gameObject.transform.localScale = Vector3.one;
            component = gameObject.GetComponent<UIRingNewPlayerItem>();
            this.m_pagePlayers.Add(component);
        }
        this.m_playerItemGrid.Reposition();
        this.m_pageBtnList = new List<UIRingNewPageItem>();
        // The grid skips inactive buttons, and the template is deactivated so every clone also
        // starts inactive until ResetPage turns it on.
        this.m_pageNumGrid.hideInactive = true;
        this.m_pageItemObj.SetActive(false);
        for (int j = 0; j < 10; j++)
        {
            this.AddPageObject();
        }
    }

    public override void UpdatePanel(object parms)
    {
        bool hasChangeType = true;
        object[] array = (object[])parms;
        // Any other array length keeps the previous type, page and list and treats the call as a
        // type change.
        if (array.Length == 4)
        {
            this.m_ringType = (int)array[0];
            this.m_pageNum = (int)array[1];
            this.m_playerDataList = (List<RingNewPlayerData>)array[2];
            hasChangeType = (bool)array[3];
        }
        this.m_ringTypeName.text = RingNewConfig.GetRingTypeName(this.m_ringType - 1);
        this.ResetPage(hasChangeType);
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    /// <summary>
    /// Fills rows up to the list length and clears the later rows; more than 8 entries throws.
    /// </summary>
    private void ResetPage(bool hasChangeType)
    {
        for (int i = 0; i < this.m_playerDataList.Count; i++)
        {
            this.m_pagePlayers[i].SetItem(this.m_playerDataList[i]);
        }
        for (int i = this.m_playerDataList.Count; i < this.m_pagePlayers.Count; i++)
        {
            this.m_pagePlayers[i].SetItem(null);
        }
        int typePageCount = RingNewConfig.GetTypePageCount(this.m_ringType - 1);
        // Same type: only the highlight moves to the agent's selected page, and the buttons stay
        // as they are; a page outside 1..typePageCount changes nothing.
        if (!hasChangeType)
        {
            int pageNum = this.m_ringNewAgent.m_ringNewData.m_curSelectPageNum;
            if (pageNum >= 1 && pageNum <= typePageCount)
            {
                if (this.m_curPageItem != null)
                {
                    this.m_curPageItem.SetPageActive(false);
                }
                this.m_pageBtnList[pageNum - 1].SetPageActive(true);
                this.m_curPageItem = this.m_pageBtnList[pageNum - 1];
                // With more than 10 pages the strip scrolls, so the selected button is brought
                // into view.
                if (typePageCount > 10)
                {
                    UIHelper.ScrollVisible(this.m_pageScrollView, this.m_curPageItem.GetComponent<UIWidget>(), false);
                }
            }
            return;
        }
        // Up to 10 pages: the buttons are centered and the page marks hidden; example: 6 pages
        // activates buttons 0 to 5 and hides 6 to 9.
        if (typePageCount <= 10)
        {
            this.m_pageNumGrid.pivot = UIWidget.Pivot.Center;
            for (int i = 0; i < this.m_pageBtnList.Count; i++)
            {
                if (i < typePageCount)
                {
                    this.m_pageBtnList[i].gameObject.SetActive(true);
                    this.m_pageBtnList[i].transform.localPosition = Vector3.zero;
                    this.m_pageBtnList[i].SetPage(this.m_ringType, i + 1, new Action<int, UIRingNewPageItem>(this.ChangePage));
                    if (i == 0)
                    {
                        this.m_pageBtnList[i].SetPageActive(true);
                        this.m_curPageItem = this.m_pageBtnList[i];
                    }
                }
                else
                {
                    this.m_pageBtnList[i].gameObject.SetActive(false);
                }
            }
            this.m_leftPageMark.SetActive(false);
            this.m_rightPageMark.SetActive(false);
            // Alphabetic sorting goes by GameObject name, which SetPage sets to the two-digit page
            // number, so the buttons line up in page order.
            this.m_pageNumGrid.sorting = UIGrid.Sorting.Alphabetic;
            this.m_pageNumGrid.Reposition();
            this.m_pageScrollView.ResetPosition();
            this.m_pageScrollView.SetDragAmount(0.5f, 0.5f, false);
        }
        else
        {
            this.m_pageNumGrid.pivot = UIWidget.Pivot.Center;
            this.m_pageNumGrid.transform.localPosition = Vector3.zero;
            // More than 10 pages: buttons are added as needed and kept; example: 14 pages grows
            // the list from 10 to 14, and a later type with 12 pages hides 12 and 13.
            for (int i = 0; i < typePageCount; i++)
            {
                if (i >= this.m_pageBtnList.Count)
                {
                    this.AddPageObject();
                }
                this.m_pageBtnList[i].gameObject.SetActive(true);
                this.m_pageBtnList[i].SetPage(this.m_ringType, i + 1, new Action<int, UIRingNewPageItem>(this.ChangePage));
                if (i == 0)
                {
                    this.m_pageBtnList[i].SetPageActive(true);
                    this.m_curPageItem = this.m_pageBtnList[i];
                }
            }
            if (typePageCount < this.m_pageBtnList.Count)
            {
                for (int j = typePageCount; j < this.m_pageBtnList.Count; j++)
                {
                    this.m_pageBtnList[j].gameObject.SetActive(false);
                }
            }
            this.m_leftPageMark.SetActive(true);
            this.m_rightPageMark.SetActive(true);
            this.m_pageNumGrid.sorting = UIGrid.Sorting.Alphabetic;
            this.m_pageNumGrid.Reposition();
            this.m_pageScrollView.ResetPosition();
            // Drag amount 0 puts the strip at its start, where page 1 sits; the centered case uses
            // 0.5.
            this.m_pageScrollView.SetDragAmount(0f, 0f, false);
        }
    }
}
