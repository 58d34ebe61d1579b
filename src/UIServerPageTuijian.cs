/*
 * Right-hand page listing the recommended servers. It copies the logon agent's recommended list,
 * fills one row per server, selects the first row when there is one and resets the layout. OnEnter
 * hands the selected server to the parent, or shows a hint when no active row is selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIServerPageTuijian : MonoBehaviour
{
    private UIPanelServerSelect parent;

    public UIItemExGroup m_group;

    public UIScrollView m_scrollView;

    public UIGrid m_grid;

    private UILogonAgent.AreaInfoEx areaInfo;

    public void Init(UIPanelServerSelect parent)
    {
        this.parent = parent;
    }

    public void UpdatePage()
    {
        // The copy means the rows are built from the list as it stood when the page was refreshed.
        List<UILogonAgent.ServerInfoEx> list = new List<UILogonAgent.ServerInfoEx>(MainThread.instance.nguiManager.logonAgent.tuijianServerInfos);
        int selIndex = -1;
        this.m_group.CheckInit();
        this.m_group.SetGroupItemCount(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            UILogonAgent.ServerInfoEx s = list[i];
            this.m_group.GetItem<UIServerItem2>(i).UpdateItem(s);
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
        if (selItem == null || !selItem.gameObject.activeSelf)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("请先选择一个服务器", new object[0]), 0f);
            return;
        }
        this.parent.OnClickEnter(selItem.serverInfo);
    }
}
