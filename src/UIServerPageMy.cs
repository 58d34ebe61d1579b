/*
 * Right-hand page listing the player's servers. Slot 0 shows the last played server, or is hidden
 * if there is none; history entries with a non-empty role name follow from slot 1. The enter
 * button, hooked in Init, passes the selected row's server to the parent panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIServerPageMy : MonoBehaviour
{
    private UIPanelServerSelect parent;

    public UIItemExGroup m_group;

    public UIScrollView m_scrollView;

    public UIGrid m_grid;

    public UIButton btnEnter;

    private bool isFirstClick = true;

    public void Init(UIPanelServerSelect parent)
    {
        this.parent = parent;
        this.btnEnter.onClick.Add(new EventDelegate(new EventDelegate.Callback(this.OnEnter)));
    }

    public void UpdatePage()
    {
        UILogonAgent logonAgent = MainThread.instance.nguiManager.logonAgent;
        List<UILogonAgent.RoleServerInfo> list = new List<UILogonAgent.RoleServerInfo>();
        foreach (UILogonAgent.RoleServerInfo current in logonAgent.hisServerInfos)
        {
            // Each history entry needs roleData set; entries with an empty role name are left out.
            if (!string.IsNullOrEmpty(current.roleData.roleName))
            {
                list.Add(current);
            }
        }
        this.m_group.CheckInit();
        // One extra slot holds the last played server; with no last server and three named
        // entries, four slots exist, slot 0 is hidden and slot 1 is selected.
        this.m_group.SetGroupItemCount(1 + list.Count);
        int selIndex = -1;
        UIServerItem1 item = this.m_group.GetItem<UIServerItem1>(0);
        if (logonAgent.lastServerInfo == null)
        {
            item.gameObject.SetActive(false);
        }
        else
        {
            item.gameObject.SetActive(true);
            item.UpdateItem(logonAgent.lastServerInfo);
            selIndex = 0;
        }
        for (int i = 0; i < list.Count; i++)
        {
            UILogonAgent.RoleServerInfo r = list[i];
            this.m_group.GetItem<UIServerItem1>(1 + i).UpdateItem(r);
            if (selIndex == -1)
            {
                selIndex = 1 + i;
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
        UIServerItem1 selItem = this.m_group.GetSelItem<UIServerItem1>();
        // An inactive row, such as a hidden slot 0, counts as no selection.
        if (selItem == null || !selItem.gameObject.activeSelf)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("请先选择一个服务器", new object[0]), 0f);
            return;
        }
        this.parent.OnClickEnter(selItem.serverInfo.serverInfo);
    }
}
