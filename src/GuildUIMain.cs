/*
 * Runs the guild home panel: guild stats and notice, management and impeachment buttons that
 * depend on position, a scrollable list of guild functions built from
 * ConfigGameGuild.m_funcInfoList, and a red flag for the guild boss room. The impeachment, rank,
 * member and log buttons only send packets with an empty JSON body, and the manage button opens
 * one of two management panels. UpdatePanel reads the shared guild agent's data and ends with
 * RefreshBossFlag, which also writes the static GameGuildAgent.m_hasBossBattle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildUIMain : UIPanelBase {

	public UIButton m_btnManage;
	public UIButton m_btnTanhe;
	public UIButton m_btnRank;
	public UIButton m_btnMember;
	public UIButton m_btnLog;
	public UILabel m_lbTanheText;

	public UIButton m_btnGive;
	public UIButton m_btnShop;
	public UIButton m_btnRoom;

	public UILabel m_lbLevel;
	public UILabel m_lbGuildID;
	public UILabel m_lbContributeNum;
	public UILabel m_lbBuildNum;
	public UILabel m_lbMemberNum;
	public UILabel m_lbGuildName;

	public UIGrid m_grid;
	public UIScrollView m_scrollView;
	public UIItemExGroup m_group;

	public UILabel m_lbNotice;

	public UISprite m_sptNewFlag;
	public UISprite m_sptTanhePoint;

	/// <summary>
	/// Item with funcID 4, captured in UpdatePanel; Unity does not serialize it, so it is null
	/// until the first update.
	/// </summary>
	[NonSerialized]
	public GuildUIMainItem guildwarItem = null;

	public GameObject m_roomBossRedFlag;


	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;

		shouldHideMainCam = false;

		EventDelegate.Set(m_btnManage.onClick,onClickManage);
		EventDelegate.Set(m_btnTanhe.onClick,onClickTanhe);
		EventDelegate.Set(m_btnRank.onClick,onClickRank);
		EventDelegate.Set(m_btnMember.onClick,onClickMember);
		EventDelegate.Set(m_btnLog.onClick,onClickLog);

		NGUIManager.instance.gameGuildAgent.AddShowPanel("GuildMain",this);

	}


	void onClickManage()
	{
		GameGuildAgent.OnOpenInfo openInfo = NGUIManager.instance.gameGuildAgent.m_openInfo;
		// Position 3 opens "GuildManage1", the variant with the break-guild button; any other
		// position opens "GuildManage2".
		if(openInfo.pos == 3)
		{
			NGUIManager.instance.ShowPanel("GuildManage1");
		}
		else
		{
			NGUIManager.instance.ShowPanel("GuildManage2");
		}
	}

	void onClickTanhe()
	{
		JSONObject data = new JSONObject();

		Packet req = new Packet(31,41,data);
		if (MainThread.instance != null)
		{
			MainThread.instance.net.SocketSend(req);
		}
	}

	void onClickRank()
	{
		JSONObject data = new JSONObject();

		Packet packetReq = new Packet(18,41,data);
		if (MainThread.instance != null)
		{
			MainThread.instance.net.SocketSend(packetReq);
		}
	}

	void onClickMember()
	{
		JSONObject data = new JSONObject();

		Packet packetReq = new Packet(30,41,data);
		if (MainThread.instance != null)
		{
			MainThread.instance.net.SocketSend(packetReq);
		}
	}

	void onClickLog()
	{
		JSONObject data = new JSONObject();

		Packet packetReq = new Packet(17,41,data);
		if (MainThread.instance != null)
		{
			MainThread.instance.net.SocketSend(packetReq);
		}
	}

	public override void UpdatePanel(object parms = null)
	{
		GameGuildAgent.OnOpenInfo openInfo = NGUIManager.instance.gameGuildAgent.m_openInfo;
		GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;

		// The new-application dot is set here, then forced off below for positions other than 2
		// and 3, which also lose the manage button.
		m_sptNewFlag.gameObject.SetActive(GameGuildAgent.m_bNewApply);

		if(guildInfo.pos == 3 || guildInfo.pos == 2)
		{
			m_btnManage.gameObject.SetActive(true);
		}
		else
		{
			m_btnManage.gameObject.SetActive(false);
			m_sptNewFlag.gameObject.SetActive(false);
		}
		if(guildInfo.pos == 3)
		{
			m_btnTanhe.gameObject.SetActive(false);
		}
		else
		{
			m_btnTanhe.gameObject.SetActive(true);
			// With status 0 and a nonzero accusePromoter the label shows progress, and m_bNewTanhe
			// is raised only when the promoter is not the owner; otherwise the label offers
			// impeachment and the flag is cleared.
			if(guildInfo.status == 0 && guildInfo.accusePromoter != 0)
			{
				if(guildInfo.owner != guildInfo.accusePromoter)GameGuildAgent.m_bNewTanhe = true;

				m_lbTanheText.text = StrUtil.GetStr("弹劾进度");
			}
			else 
			{
				m_lbTanheText.text = StrUtil.GetStr("弹劾会长");
				GameGuildAgent.m_bNewTanhe = false;
			}
			
			// The red point also needs bFirstOpenTanhe, and stays hidden when the owner is the
			// promoter.
			if(guildInfo.accusePromoter != guildInfo.owner)
				m_sptTanhePoint.gameObject.SetActive(GameGuildAgent.m_bNewTanhe && 
				                                     GameGuildAgent.bFirstOpenTanhe);
			else
				m_sptTanhePoint.gameObject.SetActive(false);
		}


		if(guildInfo != null)
		{
			m_lbLevel.text = StrUtil.GetStr("[7e94a5]公会等级：[ffffff]{0}", new object[]{guildInfo.level});
			m_lbGuildID.text = StrUtil.GetStr("[7e94a5]公会ID：[ffffff]{0}", new object[]{guildInfo.markId});
			m_lbContributeNum.text = StrUtil.GetStr("[7e94a5]个人贡献：[36dbfe]{0}", new object[]{guildInfo.contribute});
			m_lbBuildNum.text = StrUtil.GetStr("[7e94a5]公会建设：[ffffff]{0}/{1}", 
			                                   new object[]{guildInfo.prosperity,guildInfo.needProForNextLevel});


			m_lbMemberNum.text = StrUtil.GetStr("[7e94a5]成员数量：[ffffff]{0}/{1}", 
			                                   new object[]{guildInfo.inUnionerNum,guildInfo.limit});
			m_lbGuildName.text = guildInfo.name;

			//NOTICE
			if(guildInfo.content == string.Empty)
			{
				m_lbNotice.text = StrUtil.GetStr("这个会长很懒，什么都没宣告");
			}
			else
			{
				m_lbNotice.text = guildInfo.content;
			}

		}


		List<ConfigGameGuild.GuildFuncInfo> guildFunInfo = ConfigGameGuild.instance.m_funcInfoList;
		// Sizes the item group to the config list, then fills the items in order; the last item
		// with funcID 4 becomes guildwarItem.
		m_group.SetGroupItemCount(guildFunInfo.Count);

		GuildUIMainItem item = null;
		for(int i=0;i<guildFunInfo.Count;i++)
		{
			item = m_group.GetItem<GuildUIMainItem>(i);
			item.updateItem(guildFunInfo[i]);
			if(guildFunInfo[i].funcID == 4)
			   guildwarItem = item;
		}

		RefreshBossFlag();

		UIHelper.ScrollCenter(m_scrollView,m_group.GetItem<GuildUIMainItem>(0).transform);
	}

	protected override void OnDispose()
	{
	}

	public override void ClosePanel()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);

		base.ClosePanel();
	}

	public void refreshPanel()
	{
		UpdatePanel(null);
	}

	public void RefreshBossFlag()
	{
		bool bShow = false;

		System.DateTime now = ServerTimeSynch.GetServerTime();
		ConfigGameGuild gameGuildCfg = ConfigGameGuild.instance;

		GameGuildAgent.BossInfo bossInfo = NGUIManager.instance.gameGuildAgent.m_bossInfo;

		// The flag can only show from bossStartTime up to midnight or from 0:00 to 3:59 server
		// time. It then shows in three cases. The first is a barrier set today, hp 0 or less and
		// statusRewForWin 0. The second is inside [bossStartTime, bossEndTime) with pkTime below a
		// positive pkTimelimit, hp above 0 and statusRewForWin -1. The third is inside that range
		// with no barrier today. Example: start 20, end 22 and 21:00 with an empty barrierIdToday
		// shows it.
		if (now.Hour >= gameGuildCfg.bossStartTime || (now.Hour >= 0 && now.Hour < 4)) {
			if (!string.IsNullOrEmpty(bossInfo.barrierIdToday) && bossInfo.hp <= 0
			    && bossInfo.statusRewForWin == 0) {
				bShow = true;
			} else if (now.Hour >= gameGuildCfg.bossStartTime && now.Hour < gameGuildCfg.bossEndTime
			           && bossInfo.pkTime < bossInfo.pkTimelimit
			           && bossInfo.pkTimelimit > 0 && bossInfo.hp > 0
			           && bossInfo.statusRewForWin == -1) {
				bShow = true;
			} else if (now.Hour >= gameGuildCfg.bossStartTime && now.Hour < gameGuildCfg.bossEndTime
			           && string.IsNullOrEmpty(bossInfo.barrierIdToday)) {
				bShow = true;
			}
		}

		GameGuildAgent.m_hasBossBattle = bShow;

		m_roomBossRedFlag.SetActive (bShow);
	}
}
