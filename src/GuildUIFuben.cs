/*
 * Shows the guild boss list. UpdatePanel writes the daily open hours from ConfigGameGuild into the
 * notice and fills one GuildUIFubenItem per configured boss. The rule and set-boss buttons open
 * other panels. Closing this panel tells the GuildMain panel, if found, to refresh its boss flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公会副本面板
/// </summary>
public class GuildUIFuben : UIPanelBase
{
    public UIButton m_btnRule;
    public UIButton m_btnSetBoss;

    public UILabel m_lbNotice;

    public UIGrid m_grid;
    public UIScrollView m_scrollView;
    public UIItemExGroup m_group;

    protected override void InitImp(MainThread thread, System.Object parms)
    {
        mainThread = thread;

        EventDelegate.Set(m_btnRule.onClick, onClickRule);
        EventDelegate.Set(m_btnSetBoss.onClick, onClickSetBoss);
        shouldHideMainCam = false;
    }

    void onClickRule()
    {
        UIPanelDescEx.Open(RuleState.GuildBoss);
    }

    void onClickSetBoss()
    {
        NGUIManager.instance.ShowPanel("GuildSetBoss", null, false);
    }

    public override void UpdatePanel(System.Object parms = null)
    {
        m_lbNotice.text = StrUtil.GetStr("{0}点~{1}点开启公会副本", ConfigGameGuild.instance.bossStartTime, ConfigGameGuild.instance.bossEndTime);

        List<ConfigGameGuild.GuildBossInfo> configBossList = ConfigGameGuild.instance.m_bossInfoList;
        // The count is set before the loop so that every index passed to GetItem exists; an empty
        // config list empties the group.
        m_group.SetGroupItemCount(configBossList.Count);
        for (int i = 0; i < configBossList.Count; i++)
        {
            m_group.GetItem<GuildUIFubenItem>(i).updateItem(configBossList[i]);
        }

        GameGuildAgent.OnOpenInfo info = (NGUIManager.instance.gameGuildAgent.m_openInfo);
        m_btnSetBoss.gameObject.SetActive(true);
    }

 	public override void ClosePanel()
	{
		base.ClosePanel();
		// The base close runs first; the refresh is skipped when the manager is gone or GuildMain
		// is not found.
		if (NGUIManager.instance == null) { return; }

		GuildUIMain panel = NGUIManager.instance.GetPanel("GuildMain") as GuildUIMain;
		if (panel != null)
		{
			panel.RefreshBossFlag();
		}
	}
    protected override void OnDispose()
    {

    }
}
