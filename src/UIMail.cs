/*
 * Drives the mail panel: a sorted list of mails with a detail view of the selected one. Static
 * helpers find the panel only while it is open and active, then redraw the list, redraw the
 * selected mail or remove one row. The claim and delete buttons send requests through the socket
 * or through UIMailAgent. Replies come back to the agent, which calls FreshContext and DeleteMail
 * here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 邮件界面
/// </summary>
public class UIMail : UIPanelBase
{
    public UIScrollView m_scrollview;

    public UIItemExGroup m_mails;
    public UIItemExGroup m_items;

    public UILabel m_title;
    public UILabel m_date;

    public UIScrollView m_scrollViewContext;
    public JALVIVO.NGUISymbolText m_context;

    public UIItemEx m_btnState;

    public UIItemEx m_state;
    public UILabel m_noTip;

    public UIButton m_btnGet;
    public UIButton m_btnDel;
    
    private UIMailAgent agent;

    public static void Open()
    {
        NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_MAIL, null, false);
    }

    /// <summary>
    /// 刷新列表
    /// </summary>
    public static void Fresh()
    {
        // Does nothing when the panel was never created or is hidden, so the agent can call it at
        // any time.
        UIPanelBase baseUIPanel = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_MAIL);
        if (baseUIPanel != null && baseUIPanel.gameObject.activeInHierarchy)
        {
            baseUIPanel.UpdatePanel(null);
        }
    }

    /// <summary>
    /// 刷新内容
    /// </summary>
    public static void FreshContext()
    {
        UIMail uiMain = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_MAIL) as UIMail;
        if (uiMain != null && uiMain.gameObject.activeInHierarchy)
        {
            // Redraws the selected row, since read or claim state may have changed, and then its
            // detail view.
            UIItemEx itemEx = uiMain.m_mails.GetSelItem();
            UIMailListItem item = itemEx.GetItem<UIMailListItem>();
            item.SetValue(item.m);
            uiMain.SetContext(uiMain.m_mails.GetSelItem(), uiMain.m_mails.GetSel());
        }
    }

    public static void DeleteMail(int mailId)
    {
        UIMail uiMain = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_MAIL) as UIMail;
        if (uiMain != null && uiMain.gameObject.activeInHierarchy)
        {
            uiMain.DeleteMailAndFresh(mailId);
        }
    }

    #region UIPanelBase
    protected override void OnDispose()
    {
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        shouldHideMainCam = false;

        mainThread = thread;

        // The shared UIMailAgent owns the mail list; this panel only reads it and asks it to send
        // requests.
        agent = mainThread.nguiManager.mailAgent;
        
        // Button handlers are attached once, at panel initialisation.
        EventDelegate.Add(m_btnGet.onClick, GetGift);
        EventDelegate.Add(m_btnDel.onClick, OnDel);
    }

    public override void UpdatePanel(object parms)
    {
        //数据排序
        var listTemp = new List<Mail>(agent.mailListData);

        // Ascending order puts mails without gifts first, each group oldest first. Because the
        // loop below reads the list backwards, rows show gift mails first, newest first within
        // each group.
        listTemp.SortEx((m1, m2) => {
            if (m1.HasGift && !m2.HasGift) return 1;
            if (!m1.HasGift && m2.HasGift) return -1;
            if (m1.date > m2.date) return 1;
            if (m1.date < m2.date) return -1;
            return 0;
        });

        //有时重新打开界面，会出现m_main有内容的情况，在这里就强制刷新一下，这种表现不会有什么问题
        m_scrollview.ResetPosition();

        if (listTemp.Count > 0)
        {
            m_state.SetState(0, true, true);
            m_mails.SetGroupItemCount(listTemp.Count);
            for (int i = 0; i < listTemp.Count; i++)
            {
                Mail data = listTemp[listTemp.Count - 1 - i];
                UIMailListItem item = m_mails.GetItem<UIMailListItem>(i);
                item.SetValue(data);
            }
            
            // SetContext becomes the selection callback, and the first row is then selected to
            // fill the detail view.
            m_mails.AddSel(SetContext, true);
            m_mails.SetSel(0, true);
        }
        else
        {
            m_state.SetState(1, true, true);
            // Called with no item, it shows the empty-mailbox text and the no-gift button state.
            SetContext();
            m_noTip.text = ClientCodeMessage.GetText("mail_no_tip");
        }
    }

    #endregion

    /// <summary>
    /// Only the first gift with itemType 3 is checked. If its amount cannot be claimed, the request
    /// is never sent. Otherwise ClaimEnergy runs before the claim packet is sent.
    /// </summary>
    public void GetGift()
    {
        //发送领取邮件奖励请求
        UIMailListItem item = m_mails.GetSelItem<UIMailListItem>();
        Dictionary<string, object> parms = new Dictionary<string, object>();
        long mailId = item.m.id;
        List<Mail.ItemData> giftList = item.m.giftList;
        parms.Add("mailId", mailId);

        //发送前做体力检查
        for (int idx = 0;idx < giftList.Count;++idx)
        {
            if (giftList[idx].itemType == 3)
            {
                if (RoleEnergyAgent.CanClaimEnergy(giftList[idx].itemNum, true))
                {
                    RoleEnergyAgent.ClaimEnergy(giftList[idx].itemNum);
                }
                else
                {
                    return;
                }

                break;
            }
        }


        // Sub-code 1 matches the handler UIMailAgent registers as ReceiveGetGiftAllIsOK.
        Packet packet = new Packet(1, (byte)ProtoIndexDefines.PTA_MAIL, new JSONObject(parms));
        MainThread.instance.net.SocketSend(packet);
    }

    public void OnDel()
    {
        // SendDelete also removes the row from this panel at once.
        agent.SendDelete(m_mails.GetSelItem<UIMailListItem>().m.id);
    }

    /// <summary>
    /// With no item it shows the empty state; otherwise it fills title, text, date and up to six
    /// gift icons from the row's mail.
    /// </summary>
    public void SetContext(UIItemEx itemEx = null, int idx = -1)
    {
        if (itemEx == null)
        {
            m_title.text = string.Empty;
            m_context.Text = StrUtil.GetStr("邮箱里空空如也");
            m_date.text = string.Empty;
            m_items.SetGroupItemCount(0);
            m_btnState.SetState(2, true, true);

            return;
        }

        UIMailListItem item = itemEx.GetItem<UIMailListItem>();
        if (!item.m.isRead)
        {
            // The first view sends a read request. SendRead marks the mail read locally, so
            // SetValue redraws the row without its unread mark.
            agent.SendRead(item.m);
            item.SetValue(item.m);
        }
        m_title.text = item.m.title;
        // The processed text is written back into the mail's own content field, so later views
        // start from the processed form.
        UtilAllianceElves.StandardAskText(out item.m.content, item.m.content);
        m_context.Text = item.m.content;
        
        m_scrollViewContext.ResetPosition();

        DateTime time = UIHelper.JavaTicks2DateTime(item.m.date);

        // The month, day, hour and minute values are not zero-padded.
        m_date.text = StrUtil.GetStr("[909090]{0}-{1}-{2}  {3}时{4}分", time.Year, time.Month, time.Day, time.Hour, time.Minute);
        // No more than six gift slots are shown, e.g. eight gifts display six.
        int count = item.m.giftList.Count > 6 ? 6 : item.m.giftList.Count;
        m_items.SetGroupItemCount(count);
        for (int i = 0; i < count; i++)
        {
            Mail.ItemData data = item.m.giftList[i];
            UIMailGiftItem gift = m_items.GetItem<UIMailGiftItem>(i);
            gift.SetValue(data);
        }

        //根据有无奖励显示不同的按钮
        if (item.m.giftList.Count == 0)
        {
            m_btnState.SetState(2, true, true);
        }
        else if (item.m.hasItem)
        {
            m_btnState.SetState(0, true, true);
        }
        else
        {
            m_btnState.SetState(1, true, true);
        }
    }

    /// <summary>
    /// Looks up the row by mail id and does nothing if it is absent. Removing the only row shows
    /// the empty state. Otherwise the row that moves into the same index is selected, wrapping to
    /// the first row when the last row was removed. With five rows, deleting index 2 selects the
    /// old index 3, and deleting index 4 selects index 0.
    /// </summary>
    public void DeleteMailAndFresh(int mailId)
    {
        int idx = -1;
        for(int i = 0 ; i < m_mails.Count; ++ i )
        {
            UIMailListItem item = m_mails.GetItem<UIMailListItem>(i);
            if(item.m.id == mailId)
            {
                idx = i ;
                break ;
            }
        }

        if(idx == -1)
        {
            return ;
        }

        if (m_mails.Count == 1)
        {
            m_state.SetState(1, true, true);
            m_mails.Remove(idx);
            SetContext();
            m_noTip.text = ClientCodeMessage.GetText("mail_no_tip");
        }
        else if (idx < m_mails.Count - 1)
        {
            m_state.SetState(0, true, true);
            m_mails.Remove(idx);

            m_mails.SetSel(idx, true);
        }
        else
        {
            m_state.SetState(0, true, true);
            m_mails.Remove(idx);

            m_mails.SetSel(0, true);
        }
    }


}
