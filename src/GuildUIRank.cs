/*
 * Shows the guild ranking panel. It puts the season number from the player's guild at the top,
 * then one GuildUIRankItem per entry of gameGuildAgent.m_rankList, in list order. Rank numbers
 * come from list position, and the first three are drawn as sprites instead of text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildUIRank : UIPanelBase {
	const int RANK_LIST_COUNT = 10;

	public UILabel m_seasonNum;
	public UILabel m_weekNum;
	public UIGrid m_grid;
	public UIScrollView m_scrollView;
	public UIItemExGroup m_group;
    public UIButton m_btnRule;

    static EventDelegate.Callback ben;

	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
		shouldHideMainCam = false;

        // The rule button opens the GuildRank description.
        EventDelegate.Set(m_btnRule.onClick, delegate() {
            UIPanelDescEx.Open(RuleState.GuildRank);
        });
	}
	
	public override void UpdatePanel(object parms)
	{
		GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;

		// The week counter's parent is always hidden; the null checks let the panel work without
		// that widget.
		if(m_weekNum != null && m_weekNum.transform.parent != null)
		{
			m_weekNum.transform.parent.gameObject.SetActive(false);
		}

		m_seasonNum.text = guildInfo.rankInfo.roundId.ToString ();

		List<GameGuildAgent.GuildInfo> rankList = NGUIManager.instance.gameGuildAgent.m_rankList;
		// An empty or missing list returns before the group is resized, so rows from a previous
		// showing stay as they were.
		if(rankList == null || rankList.Count <= 0)
		{						
			return;
		}
		int rankCnt = rankList.Count;
		m_group.SetGroupItemCount(rankCnt);
		for(int i=0;i<rankCnt;i++)
		{
			m_group.GetItem<GuildUIRankItem>(i).updateItem(rankList[i]);
			// Rank is the index plus one, so the list is displayed in the order the agent holds
			// it.
			m_group.GetItem<GuildUIRankItem>(i).m_rankNum.text = (i+1) + "";
			// Indices 0 to 2 use sprites ending in 1, 2 and 3. For example, i = 1 gives
			// "ui_xiaolong_paiming2" and hides the numeric label.
			if(i < 3)
			{
				m_group.GetItem<GuildUIRankItem>(i).m_rankNumIcon.spriteName = "ui_xiaolong_paiming" + (i+1);
				m_group.GetItem<GuildUIRankItem>(i).m_rankNumIcon.gameObject.SetActive(true);
				m_group.GetItem<GuildUIRankItem>(i).m_rankNum.gameObject.SetActive(false);
			}
			else
			{
				m_group.GetItem<GuildUIRankItem>(i).m_rankNumIcon.gameObject.SetActive(false);
				m_group.GetItem<GuildUIRankItem>(i).m_rankNum.gameObject.SetActive(true);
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
