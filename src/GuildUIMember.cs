/*
 * Shows the guild member list in two tabs that share GameGuildAgent.m_memberList: tab 0 fills
 * m_page1 with online items and tab 1 fills m_page2 with contribution items. Each tab sorts the
 * shared list in place before filling its group, so the order left behind is that of the last tab
 * shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildUIMember : UIPanelBase {

	public UIItemExGroup m_tab; 
	public UIItemExGroup m_page1;  //在线
	public UIItemExGroup m_page2;  //贡献
	public UIScrollView m_scrollView1;
	public UIScrollView m_scrollView2;

	//切换
	public int m_tabIdx;
	
	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;

		shouldHideMainCam = false;
		m_tab.SetGroupItemCount(m_tab.Count);
	}

	public override void UpdatePanel(object parms = null)
	{
		
		// The tab callback is registered again on every UpdatePanel, and SetSel(0, true) then
		// opens the first tab.
		m_tab.AddSel((UIItemEx itemEx, int idx) =>
		             {
			List<GameGuildAgent.MemberInfo> infos = NGUIManager.instance.gameGuildAgent.m_memberList;
			if(idx==0)
			{
				m_scrollView1.ResetPosition();
				m_tabIdx = 0;
				//先排序
				infos.Sort((GameGuildAgent.MemberInfo x, GameGuildAgent.MemberInfo y) =>
				           {
					DateTime dateX = x.lastDate;
					DateTime dateY = y.lastDate;
					// Dates in the year 1970 sort after all others, ordered among themselves by
					// owner; the rest go newest first.
					if (dateX.Year == dateY.Year && dateX.Year == 1970)
						return x.owner.CompareTo(y.owner);
					else if (dateX.Year == 1970) return 1;
					else if (dateY.Year == 1970) return -1;
					return dateY.Ticks.CompareTo(dateX.Ticks);
				});
				m_page1.SetGroupItemCount(infos.Count);
				for(int i=0;i<infos.Count;i++)
				{	
					m_page1.GetItem<GuildUIMemberOnlineItem>(i).updateItem(infos[i]);
				}
			}
			else if(idx == 1)
			{
				m_scrollView2.ResetPosition();
				m_tabIdx = 1;
				// Order is contriRecent descending, then contribute descending, then owner
				// ascending. Example: (5, 100) comes before (5, 80), which comes before (3, 900).
				infos.Sort((GameGuildAgent.MemberInfo x, GameGuildAgent.MemberInfo y) =>
				           {
					if (x.contriRecent == y.contriRecent) {
						//这样做是为了滚动条不能滚动时看到的有些顺序
						if (x.contribute != y.contribute) {
							return y.contribute - x.contribute;
						}
						return x.owner.CompareTo(y.owner);
					}
					else { return y.contriRecent - x.contriRecent; }
				});
				m_page2.SetGroupItemCount(infos.Count);
				for(int i=0;i<infos.Count;i++)
				{	
					m_page2.GetItem<GuildUIMemberContributeItem>(i).updateItem(infos[i]);
				}
			}
			else
			{
				Debuger.LogError("未知的类型:"+idx);
			}
		},false);	
		m_tab.SetSel (0, true);
	}

	protected override void OnDispose()
	{
	}

	public override void ClosePanel()
	{
		base.ClosePanel();
	}
}
