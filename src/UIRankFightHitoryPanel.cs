/*
 * Shows the fight history list. Opening the panel sends the history request. The reply reaches
 * UpdateLongPanel through the agent's ReCallLong, set in InitImp. That method sizes the grid to
 * the list, initialises one UIRankHistoryOne per entry, and resets the scroll to the top.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIRankFightHitoryPanel : UIPanelBase
{
    public UIItemExGroup m_longGrid;

    public UIScrollView m_scroll;

    private UIArenaAgentNew m_arenaAgentNew;


    /// <summary>
    /// One history entry, handed as-is to UIRankHistoryOne.Init.
    /// </summary>
    public class LogInformation
    {
        public bool beAttack;
        public DateTime lastDate;
        public int newRank;
        public int oldRank;
        public long parterId;
        public string parterName;
        public bool IsSuccess;
        public int type;
        public int gradeId;
        public int level;
        public string icon;

        /// <summary>
        /// 敌人是否为mvp：1是 0不是
        /// </summary>
        public int enemyType;
    }

    public override void OnOpenAni()
    {
        // The request is sent on every open, so the list is rebuilt from fresh data each time.
        m_arenaAgentNew.SendHitoryLong();
    }


    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        m_arenaAgentNew = mainThread.nguiManager.arenAgentNew;
        m_arenaAgentNew.ReCallLong = UpdateLongPanel;

        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {

    }

    private void UpdateLongPanel(List<LogInformation> list)
    {
        m_longGrid.SetGroupItemCount(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            UIRankHistoryOne historyOne = m_longGrid.GetItem<UIRankHistoryOne>(i);
            historyOne.Init(list[i]);
        }
        // Reset after filling so the view starts at the first entry.
        m_scroll.ResetPosition();
    }
}
