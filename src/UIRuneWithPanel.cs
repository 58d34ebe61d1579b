/*
 * Shows the chain panel: all highest-tier runes on the left with an owned/total count, and the
 * chain info on the right. InitImp registers the panel with the rune agent, and OnDispose
 * unregisters it by passing null. UpdatePanel resets each scroll view, copies the highest-rune
 * list, then builds the left icons before the right side. UIRuneOrangeIcon calls UpdataRightRune
 * again after an upgrade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UIRuneWithPanel : UIPanelBase
{
    
    public UILabel m_numLable;

    private RuneNewData m_runeData;
    public UIItemExGroup m_runeLeftGrop;
    public UIItemExGroup m_runeRightGrop;
    public UIScrollView[] m_scrollList;
    public UIRuneAllChain m_rightInfo;

    [HideInInspector]
    public List<string> m_allHighestrune;
    public static void Open()
    {
        MainThread.instance.nguiManager.ShowPanel("FuwenChain", null, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        mainThread.nguiManager.runeAgent.RegisterChainUI(this);
        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {
        mainThread.nguiManager.runeAgent.RegisterChainUI(null);
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        m_runeData = GameData.instance.summoner.runeNewData;
        for (int i = 0; i < m_scrollList.Length; i++)
        {
            m_scrollList[i].ResetPosition();
        }
       
        // A copy, so this list is not shared with RuneNewData.
        m_allHighestrune = new List<string>(m_runeData.ReTurnAllHighest());
        // 3 owned of 12 gives "3/12" wrapped in NGUI color tags.
        m_numLable.text = string.Format("[36dbfe]{0}/{1} [909090]）", m_runeData.m_rune_highest_id_have.Count, m_allHighestrune.Count);

        UpdataLeftRune();
        UpdataRightRune();
    }

    private void UpdataLeftRune()
    {
        m_runeLeftGrop.SetGroupItemCount(m_allHighestrune.Count);
        for (int i = 0; i < m_allHighestrune.Count; i++)
        {
            UIRuneOrangeIcon item = m_runeLeftGrop.GetItem<UIRuneOrangeIcon>(i);
            // Each icon gets this panel so its upgrade callback can refresh the right side.
            item.Init(m_allHighestrune[i],this);

        }
    }
    
    public void UpdataRightRune()
    {
        m_rightInfo.ShowRight();
    }
}
