/*
 * Right-hand page listing the servers of one area. UpdatePage sizes the row group to the area's
 * server count, fills each row, selects the first and resets the layout; OnEnter hands the
 * selected server to the parent panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIServerPageArea : MonoBehaviour
{
    private UIPanelServerSelect parent;

    public UIItemExGroup m_group;

    public UIScrollView m_scrollView;

    public UIGrid m_grid;

    private UILogonAgent.AreaInfoEx areaInfo;

    public OptScrollCustom m_custonScrollView;

    public void Init(UIPanelServerSelect parent)
    {
        this.parent = parent;
    }

    public void UpdatePage(UILogonAgent.AreaInfoEx a)
    {
        this.areaInfo = a;
        List<UILogonAgent.ServerInfoEx> list = new List<UILogonAgent.ServerInfoEx>(this.areaInfo.serverInfos);
        int selIndex = -1;
        this.m_group.CheckInit();
        this.m_group.SetGroupItemCount(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            UILogonAgent.ServerInfoEx s = list[i];
            this.m_group.GetItem<UIServerItem2>(i).UpdateItem(s);
            // selIndex is set on the first pass only, so a non-empty list selects row 0 and an
            // empty one selects nothing.
            if (selIndex == -1)
            {
                selIndex = i;
            }
        }
        if (selIndex != -1)
        {
            this.m_group.SetSel(selIndex, true);
        }
        this.m_grid.Reposition();
        this.m_scrollView.ResetPosition();
    }

    private void OnEnter()
    {
        UIServerItem2 selItem = this.m_group.GetSelItem<UIServerItem2>();
        // No selection, or a selected row that is inactive, shows a hint instead of entering.
        if (selItem == null || !selItem.gameObject.activeSelf)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("请先选择一个服务器", new object[0]), 0f);
            return;
        }
        this.parent.OnClickEnter(selItem.serverInfo);
    }
}
