/*
 * A panel listing players who asked to join, with one GuildUIApplyListItem for each entry of the
 * agent's m_applyList. When the list is empty, it shows the empty label and clears the static
 * new-apply flag. It then redraws the main panel and the two management panels, but only those
 * that are currently active, so they pick up the cleared flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuildUIApplyList : UIPanelBase
{
    const int APPLY_LIST_COUNT = 10;
    public UIGrid m_grid;
    public UIScrollView m_scrollView;
    public UIItemExGroup m_group;
    public UILabel m_lbEmptyDesc;

    int m_applyCount = 0;

    int nCurrentPageIndex = 0;
    bool needUpdateOpenInfo = false;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;
    }

    public override void UpdatePanel(object parms = null)
    {
        needUpdateOpenInfo = false;
        List<GameGuildAgent.ApplyInfo> applyList = NGUIManager.instance.gameGuildAgent.m_applyList;
        // The group is sized to the list before filling, so the number of rows follows the list.
        m_group.SetGroupItemCount(applyList.Count);
        for (int i = 0; i < applyList.Count; i++)
        {
            m_group.GetItem<GuildUIApplyListItem>(i).updateItem(applyList[i]);
        }

        if (applyList.Count > 0)
        {


            m_lbEmptyDesc.gameObject.SetActive(false);
        }
        else
        {
            m_lbEmptyDesc.gameObject.SetActive(true);
            // Cleared only when no applications remain.
            GameGuildAgent.m_bNewApply = false;
            GuildUIMain main = MainThread.instance.nguiManager.GetPanel("GuildMain") as GuildUIMain;
            if (main && main.gameObject.activeSelf)
            {
                main.UpdatePanel();
            }

            GuildUIManage1 manage1 = MainThread.instance.nguiManager.GetPanel("GuildManage1") as GuildUIManage1;
            if (manage1 && manage1.gameObject.activeSelf)
            {
                manage1.UpdatePanel();

            }

            GuildUIManage2 manage2 = MainThread.instance.nguiManager.GetPanel("GuildManage2") as GuildUIManage2;
            if (manage2 && manage2.gameObject.activeSelf)
            {
                manage2.UpdatePanel();
            }
        }

    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }
}
