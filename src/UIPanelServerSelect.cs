/*
 * Drives the server select screen. The left group holds a fixed My row at slot 0, a Recommend row
 * at slot 1, and pooled area rows from slot 2 that a cycling list refills while scrolling. Picking
 * any row calls OnSelArea, which refreshes the matching right-hand page. Each refresh goes through
 * UpdatePanel, which rebuilds the rows from the logon agent's area list and opens the My page; the
 * pages send the chosen server back through OnClickEnter, which starts the login at most once per
 * five seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelServerSelect : UIPanelBase
{
    public UIItemExGroup m_groupLeft;

    public UIScrollView m_scrollLeft;

    public UIGrid m_gridLeft;

    public UIServerPageMy m_pageMy;

    public UIServerPageTuijian m_pageTuiJian;

    public UIServerPageArea m_pageArea;

    public UIItemList infosItemList;

    private object m_parms;

    private int choosedIndex;

    private List<UILogonAgent.AreaInfoEx> nowAreaInfos = new List<UILogonAgent.AreaInfoEx>();

    private bool isFirstClick = true;

    public object Param
    {
        get
        {
            return this.m_parms;
        }
    }

    private void OnEnable()
    {
        // Skips an enable that comes before InitImp has stored parameters; after that m_parms is
        // never null, so each later enable rebuilds the list.
        if (this.m_parms == null)
        {
            return;
        }
        this.UpdatePanel(this.m_parms);
    }

    protected override void OnDispose()
    {
    }

    public static void Fresh()
    {
        UIPanelServerSelect uIPanelServerSelect = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_SELECT_SERVER_PANEL) as UIPanelServerSelect;
        if (uIPanelServerSelect != null && uIPanelServerSelect.gameObject.activeInHierarchy)
        {
            uIPanelServerSelect.UpdatePanel(uIPanelServerSelect.Param);
        }
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        this.mainThread = thread;
        this.m_parms = ((parms == null) ? string.Empty : parms);
        this.m_pageMy.Init(this);
        this.m_pageTuiJian.Init(this);
        this.m_pageArea.Init(this);
    }

    public override void UpdatePanel(object parms)
    {
        this.m_parms = ((parms == null) ? string.Empty : parms);
        this.m_groupLeft.CheckInit();
        List<UILogonAgent.AreaInfoEx> areaInfos = this.mainThread.nguiManager.logonAgent.areaInfos;
        this.nowAreaInfos = areaInfos;
        List<UIAreaItem1.AreaCxt> list = new List<UIAreaItem1.AreaCxt>();
        int count = areaInfos.Count;
        for (int i = 0; i < count; i++)
        {
            list.Add(new UIAreaItem1.AreaCxt(UIAreaItem1.AreaType.NormalArea, areaInfos[i], new Action<UILogonAgent.AreaInfoEx, UIAreaItem1.AreaType>(this.OnSelArea)));
        }
        // Two fixed rows plus the pooled area rows, so the group size follows the pool size rather
        // than the number of areas.
        this.m_groupLeft.SetGroupItemCount(2 + this.infosItemList.cycleMaxNum);
        this.m_groupLeft.GetItem<UIAreaItem1>(0).Init(new UIAreaItem1.AreaCxt(UIAreaItem1.AreaType.My, null, new Action<UILogonAgent.AreaInfoEx, UIAreaItem1.AreaType>(this.OnSelArea)));
        this.m_groupLeft.GetItem<UIAreaItem1>(1).Init(new UIAreaItem1.AreaCxt(UIAreaItem1.AreaType.Recommend, null, new Action<UILogonAgent.AreaInfoEx, UIAreaItem1.AreaType>(this.OnSelArea)));
        this.m_groupLeft.AddSel(new Action<UIItemEx, int>(this.OnSelIndex), false);
        this.infosItemList.SetListByCycle<UIAreaItem1.AreaCxt>(list, new Action<GameObject, int, int>(this.WrapInfos), true);
        this.m_scrollLeft.ResetPosition();
        this.m_gridLeft.Reposition();
        // Selecting slot 0 and calling its ShowDetail makes the My page the default view after
        // every refresh.
        this.m_groupLeft.SetSel(0, true);
        this.m_groupLeft.GetItem<UIAreaItem1>(0).ShowDetail();
    }

    private void OnSelIndex(UIItemEx item, int index)
    {
        if (index != -1)
        {
            // A -1 index is ignored, keeping the last slot chosen.
            this.choosedIndex = index;
        }
    }

    private void WrapInfos(GameObject go, int wrapIndex, int realIndex)
    {
        UIAreaItem1 component = go.GetComponent<UIAreaItem1>();
        if (component != null)
        {
            // Names each row by its 1-based area number with three digits, so area index 4 becomes
            // "005".
            go.name = string.Format("{0:D3}", realIndex + 1);
            component.ToUpdate(this.nowAreaInfos[realIndex], realIndex);
            // A pooled row sits at group slot wrapIndex + 2. When that is the selected slot, the
            // highlight stays only if the row still shows the area last clicked; otherwise its
            // state is reset. Example: area 7 is chosen in slot 3; after scrolling, slot 3 shows
            // area 12 and is cleared, and when area 7 returns there it is selected again.
            if (wrapIndex + 2 == this.choosedIndex)
            {
                if (realIndex == UIAreaItem1.choosedIndex)
                {
                    this.m_groupLeft.SetSel(this.choosedIndex, true);
                }
                else
                {
                    this.m_groupLeft.GetItem<UIAreaItem1>(wrapIndex + 2).GetComponent<UIItemEx>().SetState(0, true, true);
                }
            }
        }
    }

    private void OnSelArea(UILogonAgent.AreaInfoEx info, UIAreaItem1.AreaType areaType)
    {
        if (areaType == UIAreaItem1.AreaType.My)
        {
            this.m_pageMy.UpdatePage();
        }
        else
        {
            if (areaType == UIAreaItem1.AreaType.Recommend)
            {
                this.m_pageTuiJian.UpdatePage();
                return;
            }
            // Normal-area rows need an area; a null one logs an error and leaves the page
            // unchanged.
            if (info == null)
            {
                Debuger.ErrorLog("没有找到对应索引的服务器大区:" + areaType, new object[0]);
                return;
            }
            this.m_pageArea.UpdatePage(info);
        }
    }

    public void OnClickEnter(UILogonAgent.ServerInfoEx serverInfo)
    {
        // Repeat presses during the wait are ignored; WaitForLogin rearms the button after five
        // seconds.
        if (this.isFirstClick)
        {
            this.isFirstClick = false;
            LoginManager.Instance.EnterServer(serverInfo, null);
            base.StartCoroutine(this.WaitForLogin());
        }
    }

    private IEnumerator WaitForLogin()
    {
        yield return new WaitForSeconds(5f);
        this.isFirstClick = true;
        yield break;
    }
}
