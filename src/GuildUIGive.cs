/*
 * Runs the guild donation panel: three donation options whose cost, guild-build gain and
 * personal-contribution gain come from ConfigGameGuild keys 0, 1 and 2, plus guild stats, today's
 * donor count and a donation log. A click handler looks up the option's cost and type id, onGive
 * decides whether a confirmation is needed, and onGiveReq sends the request and bumps the per-type
 * count in the shared gameGuildAgent.m_contriMap, which onGiveFaild rolls back. UpdatePanel
 * redraws the labels from the agent and config, then refreshBtn grays or enables the buttons by
 * comparing those counts with per-option limits and VIP level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildUIGive : UIPanelBase {

	private enum ContributionType : int
	{
		None = 0,
		Coin,
		Diamond1,
		Diamond2,
	}
	public UIItemEx m_btnGold;
	public UIItemEx m_btnDiamond1;
	public UIItemEx m_btnDiamond2;
	public UILabel m_lbLevel;
	public UILabel m_lbContributeNum;
	public UILabel m_lbBuildNum;
	public UILabel m_lbLog;
	public UILabel m_lbConsume1;
	public UILabel m_lbConsume2;
	public UILabel m_lbConsume3;
	public UILabel m_lbBuild1;
	public UILabel m_lbBuild2;
	public UILabel m_lbBuild3;
	public UILabel m_lbContribute1;
	public UILabel m_lbContribute2;
	public UILabel m_lbContribute3;


	//今天公会捐献人数：
	public UILabel m_lbGiveNum;

	private List<UIItemEx> m_btnList;
	/// <summary>
	/// Alternate widget for the third option, wired to the same handler as m_btnDiamond2;
	/// refreshBtn shows it instead of m_btnList[2] once VIP level reaches vipLimitParam[2].
	/// </summary>
	public UIItemEx m_itemVip;

	/// <summary>
	/// Type id of the last chosen option: onGive writes it and onGiveReq and onGiveFaild read it,
	/// so a confirmation dialog sends whatever type is stored when OK is pressed.
	/// </summary>
	private int m_type;
	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;

		shouldHideMainCam = false;

		m_btnGold.AddClick(onClickGiveGold);
		m_btnDiamond1.AddClick(onClickGiveDiamond1);
		m_btnDiamond2.AddClick(onClickGiveDiamond2);
		m_itemVip.AddClick (onClickGiveDiamond2);

		NGUIManager.instance.gameGuildAgent.AddShowPanel("GuildGive",this);

		m_btnList = new List<UIItemEx>();
		m_btnList.Add(m_btnGold);
		m_btnList.Add(m_btnDiamond1);
		m_btnList.Add(m_btnDiamond2);

	}

	void onClickGiveGold(UIItemEx item)
	{
		int num = 0;int type = 0;
		// A missing key leaves num and type at 0, because TryGetValue writes the default on
		// failure.
		ConfigGameGuild.instance.consumGoldParam.TryGetValue(0,out num);
		ConfigGameGuild.instance.typeIDParam.TryGetValue(0,out type);

		onGive(num,type,item.m_curState);
	}

	void onClickGiveDiamond1(UIItemEx item)
	{
		int num = 0;int type = 0;
		ConfigGameGuild.instance.consumDiamondParam.TryGetValue(1,out num);
		ConfigGameGuild.instance.typeIDParam.TryGetValue(1,out type);

		onGive(num,type,item.m_curState);
	}

	void onClickGiveDiamond2(UIItemEx item)
	{   
		int num = 0;int type = 0;
		ConfigGameGuild.instance.consumDiamondParam.TryGetValue(2,out num);
		ConfigGameGuild.instance.typeIDParam.TryGetValue(2,out type);
		onGive(num,type,item.m_curState);
	}

	/// <summary>
	/// btnState is the clicked item's m_curState. A check applies only when guildInfo.owner is not
	/// among today's contributor ids and the count of those ids has reached m_giveLimitTimes: then
	/// state 1 sends at once and any other state opens an OK/Cancel dialog whose OK calls
	/// onGiveReq. Example: limit 20 and 20 ids without the owner, with state 0, gives the dialog.
	/// Every other case sends directly.
	/// </summary>
	void onGive(int num,int type,int btnState)
	{
		this.m_type = type;

		GameGuildAgent.GuildInfo info = NGUIManager.instance.gameGuildAgent.m_guildInfo;
		List<long> conUids = NGUIManager.instance.gameGuildAgent.m_contriUIds;
		if(!conUids.Contains(info.owner)
			&& conUids.Count >= NGUIManager.instance.gameGuildAgent.m_giveLimitTimes)
		{
			if(btnState == 1)
			{
				onGiveReq();
			}
			else
			{

				string str = ClientCodeMessage.GetText("guild_contriConfirm");
				NGUIManager.instance.hintPanel.ShowComfirm(str,
				                                           UIPanelHint.ComfirmType.OKAndCancel,onGiveReq);
				return;
			}
		}
		else
		{
			
			onGiveReq();
		}
	}

	public void onGiveReq()
	{
		// Returns early while the panel's GameObject is inactive, so a call then neither sends a
		// packet nor changes the count.
		if(!gameObject.activeSelf)
		{
			return;
		}
		
		JSONObject data = new JSONObject();
		data.put("id",this.m_type);
		Packet packet = new Packet(22,41,data);
		if (MainThread.instance != null)
		{
			MainThread.instance.net.SocketSend(packet);
		}

		// Counts the donation locally as soon as it is sent; refreshBtn compares these counts with
		// timesLimitParam, and onGiveFaild removes one again.
		if(!NGUIManager.instance.gameGuildAgent.m_contriMap.ContainsKey(this.m_type))
		{
			NGUIManager.instance.gameGuildAgent.m_contriMap.Add(this.m_type,1);
		}
		else
		{
			NGUIManager.instance.gameGuildAgent.m_contriMap[this.m_type]++;
		}
	}

	public void onGiveFaild()
	{
		// Reverses one increment for the current m_type; a type missing from the map is left
		// alone.
		if(NGUIManager.instance.gameGuildAgent.m_contriMap.ContainsKey(this.m_type))
		{
			NGUIManager.instance.gameGuildAgent.m_contriMap[this.m_type]--;
		}
	}

	public void refreshPanel()
	{
		UpdatePanel(null);
	}

	public override void OnClosePanel()
	{
	}
	public override void UpdatePanel(object parms)
	{
		//刷新界面数据等
		int consumGold = 0; int cosumDiamond1 = 0; int cosumDiamond2 = 0;
		// Cost, build and contribution labels each read keys 0, 1 and 2 from their table, and
		// missing keys show as 0; [36dbfe] and [ffffff] are NGUI color tags around the value.
		ConfigGameGuild.instance.consumGoldParam.TryGetValue(0,out consumGold);
		ConfigGameGuild.instance.consumDiamondParam.TryGetValue(1,out cosumDiamond1);
		ConfigGameGuild.instance.consumDiamondParam.TryGetValue(2,out cosumDiamond2);
		m_lbConsume1.text = StrUtil.GetStr("消耗[36dbfe]{0}[ffffff]金币", new object[]{consumGold});
		m_lbConsume2.text = StrUtil.GetStr("消耗[36dbfe]{0}[ffffff]钻石", new object[]{cosumDiamond1});
		m_lbConsume3.text = StrUtil.GetStr("消耗[36dbfe]{0}[ffffff]钻石", new object[]{cosumDiamond2});
		int buildGlod = 0; int buildDiamond1 = 0; int buildDiamond2 = 0;
		ConfigGameGuild.instance.buildParam.TryGetValue(0,out buildGlod);
		ConfigGameGuild.instance.buildParam.TryGetValue(1,out buildDiamond1);
		ConfigGameGuild.instance.buildParam.TryGetValue(2,out buildDiamond2);
		m_lbBuild1.text = StrUtil.GetStr("公会建设[36dbfe]+{0}", new object[]{buildGlod});
		m_lbBuild2.text = StrUtil.GetStr("公会建设[36dbfe]+{0}", new object[]{buildDiamond1});
		m_lbBuild3.text = StrUtil.GetStr("公会建设[36dbfe]+{0}", new object[]{buildDiamond2});
		int conGold = 0; int conDiamond1 = 0; int conDiamond2 = 0;
		ConfigGameGuild.instance.contributeParam.TryGetValue(0,out conGold);
		ConfigGameGuild.instance.contributeParam.TryGetValue(1,out conDiamond1);
		ConfigGameGuild.instance.contributeParam.TryGetValue(2,out conDiamond2);
		m_lbContribute1.text = StrUtil.GetStr("个人贡献[36dbfe]+{0}", new object[]{conGold});
		m_lbContribute2.text = StrUtil.GetStr("个人贡献[36dbfe]+{0}", new object[]{conDiamond1});
		m_lbContribute3.text = StrUtil.GetStr("个人贡献[36dbfe]+{0}", new object[]{conDiamond2});
		GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
		m_lbLevel.text = StrUtil.GetStr("公会等级：[36dbfe]{0}", new object[]{guildInfo.level});
		m_lbContributeNum.text = StrUtil.GetStr("个人贡献：[36dbfe]{0}", new object[]{guildInfo.contribute});
		m_lbBuildNum.text = StrUtil.GetStr("公会建设：[36dbfe]{0}/{1}", new object[]{guildInfo.prosperity,guildInfo.needProForNextLevel});
		
		m_lbGiveNum.text = StrUtil.GetStr("今天公会捐献人数： [36dbfe]{0}/{1}",
		                                  new object[]{NGUIManager.instance.gameGuildAgent.m_contriUIds.Count,NGUIManager.instance.gameGuildAgent.m_giveLimitTimes});

		List<GameGuildAgent.ContriLog> logs = NGUIManager.instance.gameGuildAgent.m_contriLogList;
		logs.Sort((GameGuildAgent.ContriLog x, GameGuildAgent.ContriLog y) =>
		{
			if (x.lastDate == y.lastDate) 
				return 0;
			else if (x.lastDate > y.lastDate) 
				return 1;
			else 
				return -1;
		});
		int addProsperty = 0;
		string str = "";
		// The list was sorted oldest first, so walking it backwards writes the newest entry first.
		// A log id is a type id, so buildParam is read at id - 1: a log with id 2 shows
		// buildParam[1]. A miss writes 0 rather than keeping the previous entry's value.
		for (int i = logs.Count; i > 0; i--)
		{
			ConfigGameGuild.instance.buildParam.TryGetValue(logs[i-1].id-1,out addProsperty); 
			str += StrUtil.GetStr("[e8d49b]{0}[ffffff]贡献了{1}建设度\n", 
			                      new object[]{logs[i-1].mainName,addProsperty});
		}
		m_lbLog.text = str;
		refreshBtn();
	}

	void refreshBtn()
	{
		Dictionary<int ,int > contriMap = NGUIManager.instance.gameGuildAgent.m_contriMap;



		int vipLevel = GameData.instance.summoner.VipLevel;

		int vipParam = 0;
		ConfigGameGuild.instance.vipLimitParam.TryGetValue(2,out vipParam);
		// With no donations recorded, the third-option widgets are set from VIP level alone; the
		// loop below still runs afterwards and sets the same objects again.
		if(contriMap.Count <= 0)
		{
			//没有捐献过
			if(vipLevel < vipParam)
			{
				m_itemVip.gameObject.SetActive(false);
				m_btnList[2].gameObject.SetActive(true);
				m_btnList[2].SetState(UIItemEx.ItemExState.Gray);
			}
			else
			{
				m_btnList[2].gameObject.SetActive(false);
				m_itemVip.gameObject.SetActive(true);
				m_itemVip.SetState(UIItemEx.ItemExState.Normal);
			}
		}

		int[] contris = new int[3] ;

		foreach(KeyValuePair<int ,int > keyValue in contriMap)
		{
			// Map keys are type ids 1 to 3 placed in slots 0 to 2, and a key outside that range
			// throws IndexOutOfRangeException. Example: {1:2, 3:1} gives contris = [2, 0, 1].
			contris[keyValue.Key-1] = keyValue.Value;
		}
		int num = 0;

		// m_btnList[i] turns gray once contris[i] reaches timesLimitParam[i]; with a limit of 2
		// for key 0 and contris[0] = 2 the gold button is gray. Each pass hides both third-option
		// widgets and shows one of them again, so the pass with i = 2 settles their visibility and
		// state.
		for(int i=0; i<3; i++)
		{
			m_btnList[2].gameObject.SetActive(false);
			m_itemVip.gameObject.SetActive(false);

			ConfigGameGuild.instance.timesLimitParam.TryGetValue(i,out num);
			if(contris[i] >= num)
			{
				m_btnList[i].SetState(UIItemEx.ItemExState.Gray);
				if(vipLevel < vipParam)
				{
					m_btnList[2].gameObject.SetActive(true);
					m_btnList[2].SetState(UIItemEx.ItemExState.Gray);
				}
				else
				{
					m_itemVip.gameObject.SetActive(true);
					m_itemVip.SetState(UIItemEx.ItemExState.Gray);
				}
			}
			else
			{
				m_btnList[i].SetState(UIItemEx.ItemExState.Normal);
				// Below the VIP threshold the third button is grayed here, which overrides the
				// Normal state just set when i is 2.
				if(vipLevel < vipParam)
				{
					m_btnList[2].gameObject.SetActive(true);
					m_btnList[2].SetState(UIItemEx.ItemExState.Gray);
				}
				else
				{
					m_itemVip.gameObject.SetActive(true);
					m_itemVip.SetState(UIItemEx.ItemExState.Normal);
				}
			}
		}
	}
	public override void ClosePanel()
	{
		base.ClosePanel();
	}
}
