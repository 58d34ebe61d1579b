/*
 * Keeps the client-side copy of the player's guild state and turns guild-protocol server messages
 * into that state and into panel changes. The constructor registers one handler per reply or
 * notification. Requests go out through MainThread.instance.net.SocketSend. Each reply handler
 * checks "code" == 0, parses "content" into the nested data classes, then shows, closes or
 * refreshes NGUI panels, which read the public lists and fields afterwards. The static flags
 * m_bNewApply, m_bNewTanhe, m_hasBossBattle and bFirstOpenTanhe feed checkShowFlag, which drives
 * the guild red point on the main city. Reset clears the per-session part of this state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetCore;

//GameGuildAgent
//1.公会信息相关
//2.消息响应

public class GameGuildAgent
{
	/// <summary>
	/// Signature of receiveRefuseRequest; onReceiveRefuseRequest calls it with m_refuseList after a
	/// successful refuse reply.
	/// </summary>
	public delegate void ReceiveNetCallBackJSON(JSONArray jsonArray);

	/// <summary>
	/// Filled by onReceiveGuildRankList only when the reply holds at least one guild; an empty
	/// reply leaves the previous ranking in place.
	/// </summary>
	public List<GuildInfo> m_rankList = new List<GuildInfo>();
	/// <summary>
	/// Cleared and refilled on every successful search reply, so it holds only the latest search.
	/// </summary>
	public List<GuildInfo> m_searchList = new List<GuildInfo>();
	/// <summary>
	/// Rebuilt by updateApplyList on each apply-list, accept or refuse reply and kept sorted newest
	/// application first.
	/// </summary>
	public List<ApplyInfo> m_applyList = new List<ApplyInfo>();
	/// <summary>
	/// Guilds offered for joining, taken from "unionInfoRank" in the open-info content, or from the
	/// rank-list reply while the apply panel is hidden.
	/// </summary>
	public List<GuildInfo> m_joinApplyList = new List<GuildInfo>();
	/// <summary>
	/// Rebuilt from the member-list reply; that rebuild also copies the player's own position into
	/// m_guildInfo.pos.
	/// </summary>
	public List<MemberInfo> m_memberList = new List<MemberInfo>();
	/// <summary>
	/// Contribution history, replaced whole by both onReceiveContribute and onReceiveContriInfo.
	/// </summary>
	public List<ContriLog> m_contriLogList = new List<ContriLog>();
	/// <summary>
	/// Ids from "contriUIds"; onReceiveContriInfo always replaces them, onReceiveContribute only
	/// when its array is non-empty.
	/// </summary>
	public List<long> m_contriUIds = new List<long>();
	/// <summary>
	/// Built from the "contriMap" object, whose string keys are parsed to int with int.Parse.
	/// </summary>
	public Dictionary<int,int> m_contriMap = new Dictionary<int, int>();
	/// <summary>
	/// Guild log entries grouped under a formatted month-and-day string key, rebuilt on every log
	/// reply.
	/// </summary>
	public Dictionary<string, List<GuildLog>> m_guildLogMap = new Dictionary<string, List<GuildLog>>();
	/// <summary>
	/// Set when a boss level is entered and cleared by onChallengeEnd and Reset.
	/// </summary>
	public bool m_lastGuildBossFight = false;
	/// <summary>
	/// Set from the apply-count notification when the count is above zero; one of the inputs to
	/// checkShowFlag.
	/// </summary>
	public static bool m_bNewApply = false;
	/// <summary>
	/// Set while an accusation started by another member is in progress; it only lights the red
	/// point while bFirstOpenTanhe is also true.
	/// </summary>
	public static bool m_bNewTanhe = false;
	/// <summary>
	/// Set when the fight-end reply carries the special in-war code; onChallengeEnd then skips
	/// reopening the boss panels. onReceiveEnterFuben clears it.
	/// </summary>
	public static bool m_bRemoveGuild = false;
	/// <summary>
	/// True when the server hour falls inside the configured boss window; CheckRedFlagAfterLogin
	/// recomputes it and Reset clears it.
	/// </summary>
	public static bool m_hasBossBattle = false;
	public string guildName { get; set; }

	/// <summary>
	/// updateInfo only overwrites keys present in a message, so values persist across messages
	/// until onReceiveGuildInfoForOpen replaces the whole object.
	/// </summary>
	public GuildInfo m_guildInfo = new GuildInfo(null);
	public OnOpenInfo m_openInfo = new OnOpenInfo();
	public BossInfo m_bossInfo = new BossInfo();
	/// <summary>
	/// Handed to the GuildChallenge panel by onChallengeEnd when the boss is still alive.
	/// </summary>
	public ConfigGameGuild.GuildBossInfo m_curChallengeBossInfo = new ConfigGameGuild.GuildBossInfo();
	public ChallengeInfo m_endChallengeInfo = new ChallengeInfo();
	public BossReward m_bossReward = new BossReward();
	/// <summary>
	/// Comes from "contriLimitForUnion" in the contribution-info reply.
	/// </summary>
	public int m_giveLimitTimes = 0;
    public int m_updateBuffIndex = 0;

	public List<long> m_RequestGuildList = new List<long>();
	/// <summary>
	/// -1 means no request is pending. When an apply reply fails, this id is removed from both
	/// m_RequestGuildList and m_openInfo.applyUnionIds.
	/// </summary>
	public long m_curRequestGuildId = -1;   // 当前的请求的公会Id

	/// <summary>
	/// 拒绝列表
	/// </summary>
	private JSONArray m_refuseList = null;
	public JSONObject m_contributeInfo = null;
	/// <summary>
	/// Single callback slot, called after a successful refuse reply.
	/// </summary>
	public ReceiveNetCallBackJSON receiveRefuseRequest { get; set; } 

	/// <summary>
	/// 预计需要更新界面的列表
	/// </summary>
	public Dictionary<string, UIPanelBase> NeedUpdatePanel = new Dictionary<string, UIPanelBase>();

	public GameGuildPage currentGuildPage { get; set; }

	/// <summary>
	/// Handlers in the first block are registered only when the dispatcher singleton already
	/// exists. The notification handlers below are registered through the static
	/// NetDispatcher.RegisterMessage either way. Build this object once, since each construction
	/// registers again.
	/// </summary>
	public GameGuildAgent()
	{
		if(Singleton<NetCore.NetDispatcher>.Instance != null)
		{
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.getUnionInfoForOpen,(byte)NetCore.ProtocalType.Union, onReceiveGuildInfoForOpen);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.showUnionInfoRankList,(byte)NetCore.ProtocalType.Union, onRecRankGuildList);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.UnionPositionFirePersion,(byte)NetCore.ProtocalType.Union, onReceivePositionFire);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.quitUnionInfoForCreator,(byte)NetCore.ProtocalType.Union, onReceiveRemoveFromGuild);

			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionPositionUp,(byte)NetCore.ProtocalType.Union, onReceivePromoted);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionTranPosition,(byte)NetCore.ProtocalType.Union, onReceiveTranPos);

			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.createUnion,(byte)NetCore.ProtocalType.Union, onReceiveCreateGuild);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.quitUnion, (byte)NetCore.ProtocalType.Union,onReceiveExitGuild);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.showUnionApplyList,(byte)NetCore.ProtocalType.Union, onReceiveRequestList);

			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.modifyUnionInfo, (byte)NetCore.ProtocalType.Union, onReceiveUpdateContent);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.acceptApply,(byte)NetCore.ProtocalType.Union, onReceiveAgreeRequest);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.refuseApply,(byte)NetCore.ProtocalType.Union, onReceiveRefuseRequest);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.applyToUnion,(byte)NetCore.ProtocalType.Union, onRecRequest);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionSearch,(byte)NetCore.ProtocalType.Union, onRecSearchList);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionContribute,(byte)NetCore.ProtocalType.Union, onReceiveContribute);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.showUnionLog,(byte)NetCore.ProtocalType.Union, onReceiveGuildLog);

			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionRankList,(byte)NetCore.ProtocalType.Union, onReceiveGuildRankList);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.showInUnionerList,(byte)NetCore.ProtocalType.Union, onReceiveMemberList);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionMemberContributeInfo,(byte)NetCore.ProtocalType.Union, onReceiveContriInfo);

			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionAccuse,(byte)NetCore.ProtocalType.Union, onReceiveTanhe);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionAccuseAgree,(byte)NetCore.ProtocalType.Union, onReceiveAgreeTanhe);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionChangeStatus,(byte)NetCore.ProtocalType.Union, onReceiveChangeCondition);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionBuyGoods,(byte)NetCore.ProtocalType.Union, onReceiveBuyGoods);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionShowbossInfo,(byte)NetCore.ProtocalType.Union, onReceiveBossInfo);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionSetBoss,(byte)NetCore.ProtocalType.Union, onReceiveSetBoss);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionOpenAccusePanel,(byte)NetCore.ProtocalType.Union, onReceiveOpenTanhePanel);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionEnterBarrier,(byte)NetCore.ProtocalType.Union, onReceiveEnterFuben);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionEndBarrier,(byte)NetCore.ProtocalType.Union, onReceiveEndFuben);
			Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)NetCore.SFSActionEnum.unionShowRewardForBossDead,(byte)NetCore.ProtocalType.Union, onReceiveBossReward);

            // Lets the main city query checkShowFlag to decide whether the guild entry shows a red
            // point.
            MainThread.instance.nguiManager.mainCityAgent.SetCheckShowFlag(SystemManager.SystemEnum.guild, checkShowFlag);   
		}

		// Server-pushed notifications: membership change, accusation start, boss damage and apply
		// count.
		NetDispatcher.RegisterMessage((int)SFSActionEnum.unionNotifyForInunionerChanged, (byte)ProtocalType.Union, onReceiveMemberStatusChange);
		NetDispatcher.RegisterMessage ((int)SFSActionEnum.unionNotifyForAccuseStart,(byte)ProtocalType.Union,onReceiveTanheInfo);
		NetDispatcher.RegisterMessage ((int)SFSActionEnum.unionNotifyForPKBoss,(byte)ProtocalType.Union,onReceivePKInfo);
		NetDispatcher.RegisterMessage ((int)SFSActionEnum.unionNotifyForApplyCount,(byte)ProtocalType.Union,onReceiveApplyInfo);

		// Clicking the guild entry only sends the open request; onReceiveGuildInfoForOpen then
		// picks the panel to show.
		MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.guild,
			delegate()
			{
				sendGuildInfoForOpen();
			});  
	}

	/// <summary>
	/// Clears per-session state. m_bossInfo is replaced by a fresh default object. The lists and
	/// m_guildInfo are left as they are until the next replies overwrite them. bFirstOpenTanhe goes
	/// back to true so an accusation can light the red point again.
	/// </summary>
	public void Reset()
	{
		m_lastGuildBossFight = false;
		if(m_RequestGuildList!=null && m_RequestGuildList.Count>0)
		{
			m_RequestGuildList.Clear();
		}
		m_refuseList = null;
		// Guarded because Reset can run when no summoner is loaded.
		if(GameData.instance.summoner!=null)
            GameData.instance.summoner.guildName = string.Empty;
		bFirstOpenTanhe = true;
		m_bNewTanhe = false;
		m_bNewApply = false;
		m_hasBossBattle = false;
		m_bossInfo = new BossInfo();
	}
	/// <summary>
	/// 登录之后检测红点
	/// </summary>
	public void CheckRedFlagAfterLogin()
	{
		// Cleared first so a player who is not in a guild ends with no boss flag.
		m_hasBossBattle = false;
		// 没有加入公会就return
		if (string.IsNullOrEmpty(GameData.instance.summoner.guildName))
		{
			return ;
		}
		DateTime time = ServerTimeSynch.GetServerTime ();
		ConfigGameGuild guildConfig = ConfigGameGuild.instance;
		// The hour window is half-open. With bossStartTime 12 and bossEndTime 14, hours 12 and 13
		// set the flag and 14:00 does not. Minutes are ignored.
		if (time.Hour >= guildConfig.bossStartTime && time.Hour < guildConfig.bossEndTime) 
		{
			m_hasBossBattle = true;
		}
	}

	/// <summary>
	/// These numbers match the integer "pos" values the server sends. The membership notification
	/// uses pos -1 to mean the player was removed.
	/// </summary>
	public enum MemberPosition
	{
		CommonMember = 1,
		SubLeader = 2,
		Leader = 3
	}

	/// <summary>
	/// Returns a localized label; any value outside the three positions gives an empty string.
	/// </summary>
	public static string getPositionName(MemberPosition pos)
	{
		switch(pos)
		{
		case MemberPosition.Leader:
			return StrUtil.GetStr("会长");
		case MemberPosition.SubLeader:
			return StrUtil.GetStr("管理");
		case MemberPosition.CommonMember:
			return StrUtil.GetStr("成员");
		default:
			break;
		}
		return string.Empty;
	}

	//请求公会数据
	public void sendGuildInfoForOpen()
	{
		// The open request carries an empty body. If MainThread.instance is null, nothing is sent
		// and no error is raised.
		JSONObject json = new JSONObject();
		Packet packet = new Packet ((int)SFSActionEnum.getUnionInfoForOpen, (byte)ProtocalType.Union, json);
		if(MainThread.instance != null)
			MainThread.instance.net.SocketSend(packet);
	}

	public int getRequestGuildListCount()
	{
		return m_RequestGuildList.Count;
	}

	/// <summary>
	/// Linear scan; the list holds long guild ids.
	/// </summary>
	public bool inRequestGuildList(long guildID)
	{
		for(int i=0;i<m_RequestGuildList.Count;i++)
		{
			if(m_RequestGuildList[i]==guildID)
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Set by DirectOpenGuildShop and cleared by the next successful open reply, which then opens
    /// the shop instead of the main or apply panel. A failed reply leaves it set.
    /// </summary>
    private bool isOpenShop = false;
    public void DirectOpenGuildShop()
    {
        isOpenShop = true;
        sendGuildInfoForOpen();
    }

	/// <summary>
	/// 登录公会信息 回
	/// </summary>
	/// <param name="packet">Packet.</param>
	private void onReceiveGuildInfoForOpen(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");

		// Success needs a non-empty object and code 0; any other reply changes nothing and shows
		// nothing.
		if(packet.jsonObj.Count() > 0 && code == 0) //成功
		{
			// A fresh GuildInfo keeps fields from a previous guild from surviving, because
			// updateInfo never clears keys that are missing from a message.
			m_guildInfo = new GuildInfo (null);
            updateOpenInfo(packet.jsonObj.getJSONObject("content"));
            if (!isOpenShop)
            {

                // inUnionId of -1 means the player belongs to no guild, so the apply panel opens
                // instead of the main one.
                if (m_openInfo.inUnionId == -1)
                {
                    NGUIManager.instance.ShowPanel("GuildApply");
                }
                else
                {
                    NGUIManager.instance.ShowPanel("GuildMain");
                }
            }
            else
            {
                isOpenShop = false;
                GuildUIShop.Open(UIItemGetWay.backFun);
            }
		}
	}

	/// <summary>
	/// Order matters here. The top-level content goes into both info objects first. Then the join
	/// list is rebuilt. Then the nested "unionInfoVO" is merged on top, so its values win. Last,
	/// the merged guild name is copied to the summoner.
	/// </summary>
	private void updateOpenInfo(JSONObject jsonObj)
    {
		m_guildInfo.updateInfo(jsonObj);
		m_openInfo.updateInfo(jsonObj);

		m_joinApplyList.Clear();
		JSONArray rankArray = jsonObj.getJSONArray("unionInfoRank");
		// Expects "unionInfoRank" to be present; the loop adds one GuildInfo per entry.
		if(rankArray.Count() > 0)
		{
			for (int i = 0; i < rankArray.Count(); i++) 
			{
				m_joinApplyList.Add ( new GuildInfo(rankArray.getJSONObject(i)));
			}
		}
		JSONObject json = jsonObj.getJSONObject("unionInfoVO");
		m_guildInfo.updateInfo(json);

		GameData.instance.summoner.guildName = m_guildInfo.name;

	}

	public void onRecRankGuildList(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if(packet.jsonObj.Count() > 0 && code == 0) //成功
		{
			JSONArray rankArray = packet.jsonObj.getJSONArray("content");
			
			GuildUIApply panel = MainThread.instance.nguiManager.GetPanel("GuildApply") as GuildUIApply;
			// While the apply panel is visible the raw array goes straight to it and
			// m_joinApplyList keeps its old contents. Otherwise only the cache is refreshed.
			// GetPanel is expected to return a panel here.
			if (panel.gameObject.activeSelf)
			{
				panel.refleshDisplay(rankArray);
			}
			else
			{
				m_joinApplyList.Clear();
				for (int i = 0; i < rankArray.Count(); i++) 
				{
					m_joinApplyList.Add ( new GuildInfo(rankArray.getJSONObject(i)));
				}
			}
		}
	}

	private void onReceivePositionFire(Packet packet)
	{
		// Fire, remove, promote and transfer replies share one pattern: on success they merge
		// "unionInfoVO", and in every case they request the member list again, so the member panel
		// refreshes even after a failed action.
		int code = packet.jsonObj.getInt("code");
		if(packet.jsonObj.Count() > 0 && code == 0) //成功
		{
			JSONObject json = packet.jsonObj.getJSONObject("content");
			JSONObject subObj = json.getJSONObject("unionInfoVO");
			m_guildInfo.updateInfo(subObj);
		}
		updateMemberPanel();
	}

	private void onReceiveRemoveFromGuild(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if(packet.jsonObj.Count() > 0 && code == 0) //成功
		{
			JSONObject json = packet.jsonObj.getJSONObject("content");
			JSONObject subObj = json.getJSONObject("unionInfoVO");
			m_guildInfo.updateInfo(subObj);
			// Removal can change the guild the player belongs to, so the summoner's guild name is
			// updated as well.
			GameData.instance.summoner.guildName = m_guildInfo.name;
		}
		updateMemberPanel();
	}

	private void onReceivePromoted(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if(packet.jsonObj.Count() > 0 && code == 0) //成功
		{
			JSONObject json = packet.jsonObj.getJSONObject("content");
			JSONObject subObj = json.getJSONObject("unionInfoVO");
			m_guildInfo.updateInfo(subObj);
		}
		updateMemberPanel();
	}

	private void onReceiveTranPos(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if(packet.jsonObj.Count() > 0 && code == 0) //成功
		{
			JSONObject json = packet.jsonObj.getJSONObject("content");
			JSONObject subObj = json.getJSONObject("unionInfoVO");
			m_guildInfo.updateInfo(subObj);
		}
		updateMemberPanel();
	}

	private void onReceiveCreateGuild(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if(packet.jsonObj.Count() > 0 && code == 0) //成功
		{
			JSONObject json = packet.jsonObj.getJSONObject("content");
			m_guildInfo.updateInfo(json);
			m_openInfo.updateInfo(json);
			// The creator becomes leader on both info objects whatever "pos" the content held.
			m_openInfo.pos = (int)MemberPosition.Leader;
			m_guildInfo.pos = (int)MemberPosition.Leader;
			GameData.instance.summoner.guildName = m_guildInfo.name;
			
			SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);

			// Creation and apply panels are closed before the main panel opens.
			MainThread.instance.nguiManager.ClosePanel("GuildCreate");
			MainThread.instance.nguiManager.ClosePanel("GuildEmpty");
			MainThread.instance.nguiManager.ClosePanel("GuildApply");
			MainThread.instance.nguiManager.ShowPanel("GuildMain");
		}
	}

	private void onReceiveUpdateContent(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if(packet.jsonObj.Count() > 0 && code == 0) //成功
		{
			m_guildInfo.updateInfo(packet.jsonObj.getJSONObject("content"));
			updateMainPanel();
		}
	}

	//用于更新界面内容
	private void updateMemberPanel()
	{
		JSONObject json = new JSONObject();
		
		Packet packet = new Packet ((int)SFSActionEnum.showInUnionerList, (byte)ProtocalType.Union, json);
		if(MainThread.instance != null)
			MainThread.instance.net.SocketSend(packet);
	}

	//挑战结束回调
	public void onChallengeEnd()
	{
		if(!m_bRemoveGuild)
		{
			NGUIManager.instance.ShowPanel("GuildMain");
			NGUIManager.instance.ShowPanel("GuildFuben");
			if(!m_bossInfo.endFlag&&m_bossInfo.hp>0)
			{
				// pkTime is capped at pkTimelimit. With limit 3, a value of 2 becomes 3, and a
				// value of 3 stays 3.
				if(m_bossInfo.pkTime<m_bossInfo.pkTimelimit)
				{
					m_bossInfo.pkTime++;
				}
                NGUIManager.instance.ShowPanel("GuildChallenge",m_curChallengeBossInfo);
			}
		}

		NGUIManager.instance.ShowPanel("GuildReward",  GuildUIReward.RewardType.LevelEndReward);
		m_lastGuildBossFight = false;
	}

    /// <summary>
    /// Season data for the ranking. roundId is read from the "season" key, and updateInfo expects a
    /// non-null object.
    /// </summary>
    public class UnionRankInfo
    {
        public int week;
        public int roundId;
        public UnionRankInfo() { }
        public void updateInfo(JSONObject jsonObj)
        {
            week = jsonObj.getInt("week");
            roundId = jsonObj.getInt("season");
        }
    }
	/// <summary>
	/// Guild data merged from server objects. Each field changes only when its key is present, so
	/// several partial messages can be combined into one instance. Passing null to the constructor
	/// leaves every field at its default.
	/// </summary>
	public class GuildInfo
	{
		public DateTime accuseEndTime;
		public long accusePromoter;
		public bool canBeAccuse; //是否可以发起弹劾
		public int status;//弹劾是否成功：-1 失败 0 弹劾中 1 弹劾成功
		public string accuseName;//弹劾发起人的名字
		public int agreeNum;//同意弹劾数
		public bool haveAgree; //是否已经投过同意票
		public int applyLevel; 
		public int applyStatus; //申请条件 申请最少战力
		public int applyNum;
		public long bossId; //会长Id
		public string bossName;
		public string content;
		public int iconId;
		public long id;	//公会编号
		public int inUnionerNum;//公会人数
		public int level;	//公会等级
		public int limit; //公会人数上限
		public int liveNum; //公会存活人数
		public int markId;
		public string name;
		public bool needAgree; //是否发起弹劾条件
		public int needProForNextLevel;	//升级需要人数
		public int prosperity; //公会兴盛度
        public int contribute;//贡献度
		public int contriAll;//贡献度累计
		public int contriThisTime;//本次任务得到贡献度
		public UnionRankInfo rankInfo = new UnionRankInfo();
		public long owner;
		public long inUnionId;
		//----member info----
		public int pos;

		//修改会长名字
		public bool changeBoss; //是否修改会长名字
		public string newBossName; //要修改会长名字

		public GuildInfo(JSONObject jsonObj)
		{
			if(jsonObj!=null)
			{
				updateInfo(jsonObj);
			}
		}
		
		public void updateInfo(JSONObject jsonObj)
		{
            // A null object is logged and ignored, which leaves the current values untouched.
            if (jsonObj == null)
            {
                Debug.LogError("guildInfo content null");
                return;
            }
			if(jsonObj.has("accuseEndTime"))
			{
				// The server sends Java-style time values, which UIHelper.JavaTicks2DateTime
				// converts.
				accuseEndTime = UIHelper.JavaTicks2DateTime(jsonObj.getLong("accuseEndTime"));
			}
			if (jsonObj.has ("accusePromoter"))
				accusePromoter = jsonObj.getLong ("accusePromoter");
			if (jsonObj.has ("canBeAccuse"))
				canBeAccuse = jsonObj.getBoolean ("canBeAccuse");
			if (jsonObj.has ("status"))
				status = jsonObj.getInt ("status");
			if (jsonObj.has ("accuseName"))
				accuseName = jsonObj.getString ("accuseName");
			if (jsonObj.has ("agreeNum"))
				agreeNum = jsonObj.getInt ("agreeNum");
			if (jsonObj.has ("haveAgree"))
				haveAgree = jsonObj.getBoolean ("haveAgree");
			if (jsonObj.has ("applyLevel"))
				applyLevel = jsonObj.getInt ("applyLevel");
			if (jsonObj.has ("applyStatus"))
				applyStatus = jsonObj.getInt ("applyStatus");
			if (jsonObj.has ("applyNum"))
				applyNum = jsonObj.getInt ("applyNum");
			if (jsonObj.has ("bossId"))
				bossId = jsonObj.getLong ("bossId");
			if (jsonObj.has ("bossName")) 
			{
				string str = jsonObj.getString ("bossName");
				// Keeps the previous boss name when the key is present but its value is null.
				if(str != null)
					bossName = str;
			}
			if (jsonObj.has ("content"))
				content = jsonObj.getString ("content");
			if (jsonObj.has ("iconId"))
				iconId = jsonObj.getInt ("iconId");
			if (jsonObj.has ("id"))
				id = jsonObj.getLong ("id");
			if (jsonObj.has ("inUnionerNum"))
				inUnionerNum = jsonObj.getInt ("inUnionerNum");
			if (jsonObj.has ("level"))
				level = jsonObj.getInt ("level");
			if (jsonObj.has ("limit"))
				limit = jsonObj.getInt ("limit");
			if (jsonObj.has ("liveNum"))
				liveNum = jsonObj.getInt ("liveNum");
			if (jsonObj.has ("markId"))
				markId = jsonObj.getInt ("markId");
			if (jsonObj.has ("name"))
				name = jsonObj.getString ("name");
			if (jsonObj.has ("prosperity"))
				prosperity = jsonObj.getInt ("prosperity");
			if (jsonObj.has ("needProForNextLevel")) 
			{
				needProForNextLevel = jsonObj.getInt ("needProForNextLevel");
				// -1 is replaced by prosperity, which was parsed just above, so it can be the
				// value from this same message. For example, prosperity 500 with
				// needProForNextLevel -1 gives 500.
				if(needProForNextLevel == -1)
				{
					needProForNextLevel = prosperity;
				}
            }
            if (jsonObj.has("contribute")) { contribute = jsonObj.getInt("contribute"); }
			if (jsonObj.has("contriAll")){ contriAll = jsonObj.getInt("contriAll"); }
			if (jsonObj.has("contriThisTime")){ contriThisTime = jsonObj.getInt("contriThisTime"); }
			if (jsonObj.has ("owner")) { owner = jsonObj.getLong ("owner"); }
			if (jsonObj.has ("inUnionId")) { inUnionId = jsonObj.getLong ("inUnionId"); }
			if (jsonObj.has ("season")) 
			{ 
				// "season" is a nested object parsed into rankInfo.
				rankInfo.updateInfo(jsonObj.getJSONObject ("season")); 
			}
				
			if (jsonObj.has ("pos"))
				pos = jsonObj.getInt ("pos");
			if (jsonObj.has ("newBossName"))
				newBossName = jsonObj.getString ("newBossName");
			// Parsed after newBossName, so a message that has both applies the new name. Without
			// newBossName in the message, the last stored newBossName is used.
			if (jsonObj.has ("changeBoss"))
			{
				changeBoss = jsonObj.getBoolean ("changeBoss");
				if(changeBoss)
				{
					bossName = newBossName;
				}
			}
		}

	}

	/// <summary>
	/// State from the guild open reply: membership, own position, contribution and shop purchase
	/// counts.
	/// </summary>
	public class OnOpenInfo
	{
		public System.Collections.Generic.List<long> applyUnionIds=new System.Collections.Generic.List<long>();
		public long inUnionId;
		public int contribute;
		public int contriToday;
		public int pos;
		public long owner;
		/// <summary>
		/// Item id as a string mapped to the count bought. onReceiveBuyGoods increments it locally
		/// after each purchase.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,int> convertItemMap=new System.Collections.Generic.Dictionary<string, int>();

		public OnOpenInfo ()
		{
		}

		public void updateInfo(JSONObject jsonObj)
		{
			if(jsonObj.has("contribute"))
				contribute = jsonObj.getInt("contribute");
			if(jsonObj.has("contriToday"))
				contriToday = jsonObj.getInt("contriToday");
			if(jsonObj.has("inUnionId"))
				inUnionId = jsonObj.getLong("inUnionId");
			if(jsonObj.has("owner"))
				owner = jsonObj.getLong("owner");
			if(jsonObj.has("pos"))
				pos = jsonObj.getInt("pos");
			// Cleared on every update.
			applyUnionIds.Clear();
			if(jsonObj.has("convertItemMap"))
			{
				JSONObject convertJson = jsonObj.getJSONObject("convertItemMap");
				string[] keyArr = JSONObject.getNames(convertJson);
				// Emptied just before refilling, so Dictionary.Add never meets a key that is
				// already stored. The map is left untouched when the key is absent.
				convertItemMap.Clear();
				foreach(string key in keyArr)
				{
					convertItemMap.Add(key,convertJson.getInt(key));
				}
			}
		}
	}

	/// <summary>
	/// One application to the guild. fight, iconId, level, name and owner are read without a
	/// presence check. When "lastDate" is absent, applyTime stays DateTime.MinValue, which puts the
	/// entry last in the newest-first sort.
	/// </summary>
	public class ApplyInfo
	{
		public int fight;
		public string iconId;
		public int level;
		public string name;
		public long owner;
		public DateTime applyTime;

		public ApplyInfo(JSONObject jsonObj)
		{
			fight = jsonObj.getInt("fight");
			iconId = jsonObj.getString("iconId");
			level = jsonObj.getInt("level");
			name = jsonObj.getString("name");
			owner = jsonObj.getLong ("owner");
			if(jsonObj.has("lastDate"))
				applyTime = UIHelper.JavaTicks2DateTime(jsonObj.getLong("lastDate"));
		}
	}

	/// <summary>
	/// One guild member; every key is optional and missing ones keep their default values.
	/// </summary>
	public class MemberInfo
	{
		public int contribute;
		public int contriToday;
		public int contriRecent;
		public int fight;
		public string iconId;
		public long inUnionId;
		public DateTime lastDate;
		public int level;
		public string name;
		public long owner;
		public int pos;
		public int vip;
		public MemberInfo(JSONObject jsonObj)
		{
			if(jsonObj.has("contribute"))
				contribute = jsonObj.getInt("contribute");
			if(jsonObj.has("contriToday"))
				contriToday = jsonObj.getInt("contriToday");
			if(jsonObj.has("contriRecent"))
				contriRecent = jsonObj.getInt("contriRecent");
			if(jsonObj.has("fight"))
				fight = jsonObj.getInt("fight");
			if(jsonObj.has("iconId"))
				iconId = jsonObj.getString("iconId");
			if(jsonObj.has("inUnionId"))
				inUnionId = jsonObj.getLong("inUnionId");
			if(jsonObj.has("owner"))
				owner = jsonObj.getLong("owner");
			if(jsonObj.has("pos"))
				pos = jsonObj.getInt("pos");
			if(jsonObj.has("level"))
				level = jsonObj.getInt("level");
			if(jsonObj.has("name"))
				name = jsonObj.getString("name");
			if(jsonObj.has("pos"))
				pos = jsonObj.getInt("pos");
			if(jsonObj.has("vip"))
				vip = jsonObj.getInt("vip");
			if(jsonObj.has("lastDate"))
				lastDate = UIHelper.JavaTicks2DateTime(jsonObj.getLong("lastDate"));
		}
	}

	/// <summary>
	/// One contribution log entry; all five keys are read without a presence check.
	/// </summary>
	public class ContriLog
	{
		public DateTime lastDate;
		public string icon;
		public int id;
		public int level;
		public string mainName;
		
		public ContriLog(JSONObject jsonObj)
		{
			lastDate =  UIHelper.JavaTicks2DateTime(jsonObj.getLong("lastDate"));
			icon = jsonObj.getString ("icon");
			id = jsonObj.getInt ("id");
			level = jsonObj.getInt ("level");
			mainName = jsonObj.getString ("mainName");
		}
	}

	/// <summary>
	/// One guild log entry. A null object leaves only dataStr set, to an empty string. "oddList" is
	/// kept as the raw JSONArray in oddArray.
	/// </summary>
	public class GuildLog
	{
		public string icon;
		public DateTime lastDate;
		public int level;
		public string mainName;
		public JSONArray oddArray;
		public List<long> oddList = new List<long> ();
		public int type;
		public string dataStr;
		
		public GuildLog(JSONObject jsonObj)
		{
			dataStr = string.Empty;
			if (jsonObj == null) 
			{
				return;
			}
			icon = jsonObj.getString("icon");
			lastDate = UIHelper.JavaTicks2DateTime(jsonObj.getLong("lastDate"));
			
			level = jsonObj.getInt("level");
			mainName = jsonObj.getString("mainName");
			oddArray = jsonObj.getJSONArray("oddList");
			type = jsonObj.getInt("type");
		}
	}

	/// <summary>
	/// Today's guild boss state. Every key is read without a presence check. Later, hp is also
	/// updated by damage notifications and fight results, and pkTime by onChallengeEnd.
	/// </summary>
	public class BossInfo
	{
		public string barrierIdToday;
		public string barrierIdTomor;
		public bool endFlag;
		public bool haveRewForLastShoot;
		public int hp;
		public int hpAll;
		public bool lastShoot;
		public int pkHurt;
		public int pkTime;
		public int pkTimelimit;
		public int statusRewForWin;
		
		public BossInfo()
		{
		}
		
		public void updateInfo(JSONObject jsonObj)
		{
			barrierIdToday = jsonObj.getString("barrierIdToday");
			barrierIdTomor = jsonObj.getString("barrierIdTomor");
			endFlag = jsonObj.getBoolean("endFlag");
			haveRewForLastShoot = jsonObj.getBoolean("haveRewForLastShoot");
			hp = jsonObj.getInt("hp");
			hpAll =jsonObj.getInt("hpAll");
			lastShoot = jsonObj.getBoolean("lastShoot");
			pkHurt = jsonObj.getInt("pkHurt");
			pkTime = jsonObj.getInt("pkTime");
			pkTimelimit = jsonObj.getInt("pkTimelimit");
			statusRewForWin = jsonObj.getInt("statusRewForWin");
		}
	}

	/// <summary>
	/// Item id and count pair, used for rewards.
	/// </summary>
	public class guildItemInfo
	{
		public int nums;
		public int id;

		public guildItemInfo()
		{
		}
	}

	/// <summary>
	/// Result of one boss fight. onReceiveEndFuben copies its flags and remaining hp into
	/// m_bossInfo.
	/// </summary>
	public class ChallengeInfo
	{
		public bool endFlag;
		public int hpRemain;
		public bool lastShoot;
		public int statusRewForWin;

		public List<guildItemInfo> rewardItem = new List<guildItemInfo>();

		public ChallengeInfo()
		{
			
		}
		
		public void updateInfo(JSONObject jsonObj)
		{
			endFlag = jsonObj.getBoolean("endFlag");
			hpRemain = jsonObj.getInt("hpRemain");
			lastShoot = jsonObj.getBoolean("lastShoot");
			statusRewForWin = jsonObj.getInt("statusRewForWin");

			JSONArray rewardArray = jsonObj.getJSONArray("rewardItem");

			// Rebuilt on every update, so rewards never carry over from an earlier fight.
			rewardItem.Clear();
			for(int i=0;i<rewardArray.Count();i++)
			{
				guildItemInfo info = new guildItemInfo();
				JSONObject json = rewardArray.getJSONObject(i);
				info.nums = json.getInt("nums");
				info.id = json.getInt("id");
				rewardItem.Add(info);
			}
		}
	}

	/// <summary>
	/// Rewards for the win and for the last hit on the boss, each list rebuilt on update.
	/// </summary>
	public class BossReward
	{
		public List<guildItemInfo> itemForWin = new List<guildItemInfo>();
		public List<guildItemInfo> itemForLastShoot = new List<guildItemInfo>();

		public BossReward()
		{

		}

		public void updateInfo(JSONObject jsonObj)
		{
			JSONArray rewardArray = jsonObj.getJSONArray("itemForWin");
			itemForWin.Clear();
			for(int i=0;i<rewardArray.Count();i++)
			{
				JSONObject json = rewardArray.getJSONObject(i);
				guildItemInfo info = new guildItemInfo();
				info.id = json.getInt("id");
				info.nums = json.getInt("nums");
				itemForWin.Add(info);
			}

			JSONArray lastRewardArray = jsonObj.getJSONArray("itemForLastShoot");
			itemForLastShoot.Clear();
			for(int i=0;i<lastRewardArray.Count();i++)
			{
				JSONObject json = lastRewardArray.getJSONObject(i);
				guildItemInfo info = new guildItemInfo();
				info.id = json.getInt("id");
				info.nums = json.getInt("nums");
				itemForLastShoot.Add(info);
			}
		}
	}

    public delegate bool ShowRedPoint();
    /// <summary>
    /// Single extra red-point source; setShowRedPoint replaces any previous callback.
    /// </summary>
    private static ShowRedPoint bShowRedPoint;

    public static void setShowRedPoint(ShowRedPoint callback)
    {
        bShowRedPoint = callback;
    }

    public static bool checkShowFlag(bool isFirst)
    {
    	// Tanhe counts only while both m_bNewTanhe and bFirstOpenTanhe are true. For example, with
    	// m_bNewTanhe true and bFirstOpenTanhe false, only the apply and boss flags decide.
    	var result = m_bNewApply || (m_bNewTanhe && bFirstOpenTanhe) || m_hasBossBattle;
        if (bShowRedPoint != null)
        {
            // Because || short-circuits, the callback runs only when none of the static flags is
            // already set.
            result = result || bShowRedPoint.Invoke();
        }
    	return result;
    }

    #region boss
	private void onReceiveSetBoss(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		// On code 0, "content" is a bool. Any other code is ignored without a hint.
		if (code == 0) 
		{
			if(packet.jsonObj.getBoolean("content"))
			{
				MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("成功设置公会BOSS"));
			}
			else
			{
				MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("设置公会BOSS是失败"));
				// On failure, tomorrow's barrier id is cleared so the chosen boss is no longer
				// held locally.
				m_bossInfo.barrierIdTomor = string.Empty;
			}
		}
	}
	#endregion

	#region 公会建设

	private void onReceiveContribute(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if(code == 0)
		{
			// The old prosperity is captured before merging so the hint can show the gain. For
			// example, 1200 before and 1250 after shows +50.
			int oldProsperirty = m_guildInfo.prosperity;
			JSONObject contentObj = packet.jsonObj.getJSONObject("content");
			m_guildInfo.updateInfo(contentObj);
			// The nested "unionInfoVO" is merged after the top-level content, so its values
			// override any shared keys.
			m_guildInfo.updateInfo(contentObj.getJSONObject("unionInfoVO"));
			m_contriLogList.Clear();
			JSONArray logArray = contentObj.getJSONArray("contriLogList");
			for(int i=0;i<logArray.Count();i++)
			{
				m_contriLogList.Add(new ContriLog(logArray.getJSONObject(i)));
			}

			JSONArray uidArray = contentObj.getJSONArray("contriUIds");
			// Ids are replaced only when the reply lists some; an empty array keeps the previous
			// ids.
			if(uidArray.Count()>0)
			{
				m_contriUIds.Clear();
				for(int i=0;i<uidArray.Count();i++)
				{
					m_contriUIds.Add(uidArray.getLong(i));
				}
			}

			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("公会建设[36dbfe]+{0}",m_guildInfo.prosperity-oldProsperirty));
			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("个人贡献[36dbfe]+{0}",m_guildInfo.contriThisTime));
            GuildUIGive panel = MainThread.instance.nguiManager.GetPanel("GuildGive") as GuildUIGive;
            // GetPanel is expected to return the give panel; it is refreshed only while visible.
            if (panel.gameObject.activeSelf)
			{
                panel.refreshPanel();
			}
			updateMainPanel();
		}
		else
		{
            GuildUIGive panel = MainThread.instance.nguiManager.GetPanel("GuildGive") as GuildUIGive;
            if (panel.gameObject.activeSelf)
			{
                // A failed contribution is passed to the give panel only when it is visible.
                panel.onGiveFaild();
			}
		}
	}

    /// <summary>
    /// Stores one callback. It runs on every code-0 exit reply, with true when the player left and
    /// false otherwise.
    /// </summary>
    public void SetExitGuideCallback(Action<bool> cal)
    {
        m_exitGuideCallback = cal;
    }
	
	private Action<bool> m_exitGuideCallback = null;
    private void onReceiveExitGuild(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            bool exited = packet.jsonObj.getBoolean("content");
            if (exited)
            {
				NGUIManager.instance.ClosePanel("GuildMain");
				NGUIManager.instance.ClosePanel("GuildMember");
				// The hint reads the guild name before the next line clears it, so these two lines
				// must keep this order.
				MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("已退出{0}公会", GameData.instance.summoner.guildName));
                GameData.instance.summoner.guildName = string.Empty;
				m_RequestGuildList.Clear();
            }

			if(m_exitGuideCallback != null)
			{
                m_exitGuideCallback(exited);
			}
        }
    }

	/// <summary>
	/// Sends the quit request; onReceiveExitGuild handles the reply.
	/// </summary>
	public void onExitGuild()
	{
		JSONObject json = new JSONObject();
		Packet packet = new Packet ((int)SFSActionEnum.quitUnion, (byte)ProtocalType.Union, json);
		if(MainThread.instance != null)
			MainThread.instance.net.SocketSend(packet);
	}

	/// <summary>
	/// 申请加入公会
	/// </summary>
	/// <param name="packet">Packet.</param>

	private void onReceiveRequestList(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if(packet.jsonObj.Count() >0 && code == 0) //成功
		{
			// Rebuilds the apply list and then opens its panel.
			updateApplyList(packet.jsonObj.getJSONArray("content"));
			NGUIManager.instance.ShowPanel("GuildApplyList");
		}
	}

	private void onReceiveAgreeRequest(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if(packet.jsonObj.Count() >0 && code == 0) //成功
		{
			updateApplyList(packet.jsonObj.getJSONArray("content"));
            GuildUIApplyList panel = MainThread.instance.nguiManager.GetPanel("GuildApplyList") as GuildUIApplyList;
			// The panel is refreshed whenever it exists, without checking whether it is visible.
			if(panel!=null)
			{
				panel.UpdatePanel();
			}      
		}
	}

	private void onReceiveRefuseRequest(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if(packet.jsonObj.Count() >0 && code == 0) //成功
		{
			updateApplyList(packet.jsonObj.getJSONArray("content"));
            GuildUIApplyList panel = MainThread.instance.nguiManager.GetPanel("GuildApplyList") as GuildUIApplyList;
			if(panel!=null)
			{
				panel.UpdatePanel();
			}    
			// Passes the current m_refuseList to the registered callback.
			if(receiveRefuseRequest!=null)
			{
				receiveRefuseRequest(m_refuseList);
			}
		}
	}

	private void updateApplyList(JSONArray applyArray)
	{
		m_applyList.Clear();
		for(int i=0;i<applyArray.Count();i++)
		{
			m_applyList.Add(new ApplyInfo(applyArray.getJSONObject(i)));
		}
		// Sorts in descending order of applyTime, so the newest application comes first. For
		// example, 11:00 sorts before 10:00. List.Sort is not stable, so entries with equal times
		// may appear in any order.
		m_applyList.Sort (delegate(ApplyInfo x, ApplyInfo y) {
			if(x.applyTime == y.applyTime) {
				return 0;
			} else if (x.applyTime > y.applyTime) {
				return -1;
			}
			return 1;
		});
	}

	private void onRecRequest(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if (packet.jsonObj.Count() > 0 && code == 0) //成功
		{
			JSONObject retObj = packet.jsonObj.getJSONObject ("content");

			// When "joinUnion" is true the player joined at once. Open info is refreshed from the
			// nested object and the main panel replaces the apply panel. When it is false, the
			// application is pending and only the apply panel is told.
			bool flages = retObj.getBoolean("joinUnion");
			if(flages)
			{
				updateOpenInfo(retObj.getJSONObject ("unionAllInfoForOpen"));
				
				NGUIManager.instance.ClosePanel("GuildApply");
				NGUIManager.instance.ShowPanel("GuildMain");
			}
			else
            {
				GuildUIApply panel = MainThread.instance.nguiManager.GetPanel("GuildApply") as GuildUIApply; 
				if(panel.gameObject.activeSelf)
				{
					panel.onReceiveRequestGuild();
				}  

			}
				
		}
		else
        {

            // On failure the pending guild id is removed from both request lists, so the player
            // can apply to that guild again.
            if (m_openInfo.applyUnionIds.Contains(m_curRequestGuildId))
            {
                m_openInfo.applyUnionIds.Remove(m_curRequestGuildId);
            }
            if (m_RequestGuildList.Contains(m_curRequestGuildId))
            {
                m_RequestGuildList.Remove(m_curRequestGuildId);
            }
			
		}
	}

	private void onReceiveGuildRankList(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if (code == 0) //成功
		{
			JSONObject objJson = packet.jsonObj.getJSONObject("content");
			JSONArray rankList = objJson.getJSONArray("unionListRank");
            // The season is updated on every successful reply. The list is replaced and the rank
            // panel opened only when the reply holds at least one guild.
            m_guildInfo.rankInfo.updateInfo(objJson.getJSONObject("season"));
            if (rankList != null && rankList.Count() > 0)
            {
                m_rankList.Clear();

                for (int i = 0; i < rankList.Count(); i++)
                {
                    m_rankList.Add(new GuildInfo(rankList.getJSONObject(i)));
                }
				NGUIManager.instance.ShowPanel("GuildRank"); 
            }
		}
	}

	private void onReceiveMemberList(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");

		if (code == 0) //成功
		{
			JSONArray retArray = packet.jsonObj.getJSONArray ("content");
			// The list is cleared first, so index i in the loop points at the member just added.
			m_memberList.Clear();
			for (int i = 0; i < retArray.Count(); i++) 
			{
				m_memberList.Add( new MemberInfo(retArray.getJSONObject(i)));
				// The player's own entry is found by matching owner ids, and its position becomes
				// m_guildInfo.pos.
				if(m_memberList[i].owner == m_guildInfo.owner)
				{
					m_guildInfo.pos = m_memberList[i].pos;
				}
			}
			GuildUIMember panel = MainThread.instance.nguiManager.GetPanel("GuildMember") as GuildUIMember;
			// A visible member panel is refreshed in place and its current tab reselected.
			// Otherwise the panel is opened.
			if (panel != null && panel.gameObject.activeSelf)
			{
				panel.UpdatePanel();
                panel.m_tab.SetSel(panel.m_tabIdx, true);
			}
			else
			{
				NGUIManager.instance.ShowPanel ("GuildMember"); 
			}
			updateMainPanel();
		}
	}

	private void onRecSearchList(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");

        if (packet.jsonObj.Count() > 0 && code == 0) //成功
        {
			m_searchList.Clear();
            JSONArray retArray = packet.jsonObj.getJSONArray("content");
			if(retArray==null || retArray.Count()<=0)
			{
				Debug.Log("公会不存在");
			}
            for (int i = 0; i < retArray.Count(); i++)
            {
                m_searchList.Add(new GuildInfo(retArray.getJSONObject(i)));
            }

			GuildUIApply panel = MainThread.instance.nguiManager.GetPanel("GuildApply") as GuildUIApply;
			if (panel != null)
			{
				panel.onReceiveSearchGuild();
			}
        }
    }

	private void onReceiveContriInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
		// content is read before the code check, so a failed reply must still carry a "content"
		// entry.
		JSONObject contentObj = packet.jsonObj.getJSONObject ("content");
        if (code == 0) //成功
        {
			m_contriLogList.Clear();
			JSONArray logArray = contentObj.getJSONArray("contriLogList");
			for(int i=0;i<logArray.Count();i++)
            {
				m_contriLogList.Add (new ContriLog(logArray.getJSONObject(i)));
            }

			m_contriMap.Clear();
			JSONObject mapObj = contentObj.getJSONObject("contriMap");
			string[] keys = JSONObject.getNames(mapObj);
			foreach(string str in keys)
			{
				// int.Parse throws on a key that is not numeric, and Add throws on a repeated key,
				// which the Clear just above prevents across replies.
				int key = int.Parse(str);
				m_contriMap.Add(key,mapObj.getInt(str));
			}

			m_giveLimitTimes = contentObj.getInt("contriLimitForUnion");

			m_contriUIds.Clear();
			JSONArray uidArray = contentObj.getJSONArray("contriUIds");
			for(int i=0;i<uidArray.Count();i++)
			{
				m_contriUIds.Add(uidArray.getLong(i));
			}

			NGUIManager.instance.ShowPanel("GuildGive");
        }
    }

	private void onReceiveGuildLog(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
        if (code == 0) //成功
        {
            JSONObject objJson = packet.jsonObj.getJSONObject("content");
            long inUnionId = objJson.getLong("id");

			// The map is cleared even when the reply holds no logs, so the record panel can open
			// empty.
			m_guildLogMap.Clear();
			JSONArray uLogArray = objJson.getJSONArray("uLogs");
            if (uLogArray == null || uLogArray.Count() <= 0)
            {
                Debug.Log("公会日志不存在");
            }
			else
			{
				// Walks the array from last to first, so each day's list holds entries in reverse
				// server order.
				for(int i=uLogArray.Count()-1;i>=0;i--)
				{
					GuildLog log = new GuildLog(uLogArray.getJSONObject(i));
					// Key is month and day only, so entries from the same date in different years
					// share one list.
					string monthDay = StrUtil.GetStr("{0}月{1}日",log.lastDate.Month,log.lastDate.Day);
					List<GuildLog> dayList = null;
					if(m_guildLogMap.TryGetValue(monthDay,out dayList))
					{
						// The first GuildLog only supplies the date for the key; a new instance
						// built from the same object is what gets stored.
						dayList.Add(new GuildLog(uLogArray.getJSONObject(i)));
					}
					else
					{
						dayList = new List<GuildLog>();
						dayList.Add(new GuildLog(uLogArray.getJSONObject(i)));
						m_guildLogMap.Add(monthDay,dayList);
					}
				}
			}
			NGUIManager.instance.ShowPanel("GuildDailyRecord");
        }
	}

	/// <summary>
	/// Public entry for merging a guild object into m_guildInfo.
	/// </summary>
	public void updateGuildInfo(JSONObject jsonObject)
	{
		m_guildInfo.updateInfo(jsonObject);
	}

	private void onReceiveMemberStatusChange(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if (packet.jsonObj.Count() > 0 && code == 0) //成功
		{
			JSONObject retJson = packet.jsonObj.getJSONObject("content");
			// pos -1 means the player was removed from the guild; any other value means the player
			// was added to a guild.
			int pos = retJson.getInt("pos");
			// 被踢出公会
			if(pos == -1)
			{
				// Every guild panel is closed so none stays open on data from a guild the player
				// no longer belongs to.
				NGUIManager.instance.ClosePanel("GuildMain");
				NGUIManager.instance.ClosePanel("GuildManage1");
				NGUIManager.instance.ClosePanel("GuildManage2");
				NGUIManager.instance.ClosePanel("GuildAgreeTanhe");
				NGUIManager.instance.ClosePanel("GuildStartTanhe");
				NGUIManager.instance.ClosePanel("GuildDailyRecord");
				NGUIManager.instance.ClosePanel("GuildShop");
				NGUIManager.instance.ClosePanel("GuildFuben");
				NGUIManager.instance.ClosePanel("GuildChallenge");
				NGUIManager.instance.ClosePanel("GuildEditor");
				NGUIManager.instance.ClosePanel("GuildRank");
				NGUIManager.instance.ClosePanel("GuildGive");
				NGUIManager.instance.ClosePanel("GuildMember");
				NGUIManager.instance.ClosePanel("GuildApplyList");
				NGUIManager.instance.ClosePanel("GuildSetBoss");

				NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("你被移出了公会"));
				
				GameData.instance.summoner.guildName = string.Empty;
				m_RequestGuildList.Clear();
				m_bNewApply = false;

                // The guild war manager is told of the exit as well.
                Singleton<GuildWarMgr>.Instance.OnExitGuild();
			}
			// 添加公会成员
			else
			{
				long inUnionId = retJson.getLong("inUnionId");
				string name = retJson.getString("name");
				// Only the summoner's guild name is set here; full guild data arrives only if the
				// apply panel was open and a new open request goes out.
				GameData.instance.summoner.guildName = name;
				GuildUIApply panel = MainThread.instance.nguiManager.GetPanel("GuildApply")as GuildUIApply;
				if (panel.gameObject.activeSelf)
				{
					panel.ClosePanel ();
					// 再请求一发公会界面数据更新，用于，申请加入公会处退出，1：之前加入了公会，需要刷新界面（主界面），2： 之前没有加入，需要空置
					sendGuildInfoForOpen();
				}
			}
		}
	}

	#endregion

	#region 弹劾

	//弹劾响应
	public void onReceiveTanheInfo(Packet packet)
	{
		int code = packet.jsonObj.getInt ("code");
        //成功
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
			JSONObject contentJson = packet.jsonObj.getJSONObject("content");
            int status = contentJson.getInt("status");
            // The status is compared with SFSActionEnum.unionPromoNoneNotify. On a match nothing
            // is merged and the accusation flag is cleared.
            if (status == (int)SFSActionEnum.unionPromoNoneNotify)
            {
                m_bNewTanhe = false;
                return;
            }

			// Saved because the merge may carry a "pos" that is not this player's own position.
			int pos = m_guildInfo.pos;
		   	m_guildInfo.updateInfo(contentJson);
			if(GameData.instance.summoner.name == m_guildInfo.bossName)
			{
				m_guildInfo.pos = (int)MemberPosition.Leader;
				m_openInfo.pos = (int)MemberPosition.Leader;
			}
			else
			{
				m_guildInfo.pos = pos;
				m_openInfo.pos = pos;
			}
			bool flagForLogin = contentJson.getBoolean("flagForLogin");
			if(m_guildInfo.status == 1)
			{
				MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("弹劾会长成功，{0}成为会长",m_guildInfo.bossName));
				MainThread.instance.nguiManager.ClosePanel("GuildAgreeTanhe");
				m_bNewTanhe = false;
			}
            else if (m_guildInfo.status == 0)
            {
                if (!flagForLogin && GameData.instance.summoner.id.dbid != m_guildInfo.accusePromoter)
                {
                    MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("{0}发起了弹劾会长", m_guildInfo.accuseName));
                }
				// The accusation red point lights only for members who did not start it.
				if (GameData.instance.summoner.id.dbid != m_guildInfo.accusePromoter)
				{
					m_bNewTanhe = true;
				}
			}
            else if (m_guildInfo.status == -1)
            {
                m_bNewTanhe = false;
				if(!flagForLogin)
				{
					MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("会长上线，弹劾失败"));
				}
			}
		    updateMainPanel();
		}
	}

	private void onReceiveTanhe(Packet packet)
	{
		int code = packet.jsonObj.getInt ("code");
		if (code == 0)
		{
			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("成功发起弹劾"));
			// Local state is set without a server object. accusePromoter becomes the player's
			// owner id and is therefore non-zero, so onReceiveOpenTanhePanel later opens the agree
			// panel rather than the start panel.
			m_guildInfo.status = 0;
			m_guildInfo.accusePromoter = m_guildInfo.owner;
			updateMainPanel();
			MainThread.instance.nguiManager.ClosePanel("GuildStartTanhe");
		}
		else
		{
			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("发起弹劾错误 错误码 {0}", code));
		}
	}
	
	private void onReceiveAgreeTanhe(Packet packet)
	{
		int code = packet.jsonObj.getInt ("code");
        if (code == 0)//成功
        {
			JSONObject retJson = packet.jsonObj.getJSONObject("content") ;
			m_guildInfo.updateInfo(retJson);

			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("已经赞成弹劾"));
			MainThread.instance.nguiManager.ClosePanel("GuildAgreeTanhe");
			updateMainPanel();
		} 
	}

	private void onReceiveChangeCondition(Packet packet)
	{
		int code = packet.jsonObj.getInt ("code");
		// "content" is read as a bool; a non-zero code shows nothing.
		if(code == 0)
		{
			bool retBool = packet.jsonObj.getBoolean("content");
			if(retBool == true)
			{
				MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("修改成功"));
			}
			else
			{
				MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("修改失败"));
			}
		}
	}

	private void onReceiveBuyGoods(Packet packet)
	{
		int code = packet.jsonObj.getInt ("code");
		if (code == 0) 
		{
			int itemID = packet.jsonObj.getInt("content");
			// Converts the item id to the string key convertItemMap uses and counts one more
			// purchase.
			string keyStr = itemID+string.Empty;
			if(m_openInfo.convertItemMap.ContainsKey(keyStr))
			{
				m_openInfo.convertItemMap[keyStr]++;
			}
			else
			{
				m_openInfo.convertItemMap.Add(keyStr,1);
			}

            List<ConfigGameGuild.GuildGoodsInfo> guildGoodsInfo = ConfigGameGuild.instance.m_guildGoodsList;
			// Subtracts the cost of the first config entry with a matching id from the local
			// contribution. For example, 300 with a cost of 120 leaves 180. An id missing from the
			// config costs nothing locally.
			for(int i=0;i<guildGoodsInfo.Count;i++)
			{
                if (guildGoodsInfo[i].id == itemID)
				{
                    m_guildInfo.contribute -= guildGoodsInfo[i].costContriNum;
					break;
				}
			}

            GuildUIShop panel = MainThread.instance.nguiManager.GetPanel("GuildShop") as GuildUIShop;
			// GetPanel is expected to return the shop panel; it is refreshed only while visible.
			if (panel.gameObject.activeSelf) 
			{
				panel.UpdatePanel();
			}
			updateMainPanel();
			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("购买成功"));
		}
	}

	#region Boss
	private void onReceiveBossInfo(Packet packet)
	{
		int code = packet.jsonObj.getInt ("code");
		if (code == 0) 
		{
			m_bossInfo.updateInfo(packet.jsonObj.getJSONObject ("content"));
			NGUIManager.instance.ShowPanel("GuildFuben"); 
		}
	}

	private void onReceiveEnterFuben(Packet packet)
	{
		int code = packet.jsonObj.getInt ("code");
		if (code == 0) 
		{
			JSONObject contentObj = packet.jsonObj.getJSONObject("content");
			int hpKill = contentObj.getInt("hpKill");
			int hpRemain = contentObj.getInt("hpRemain");
			// A boss already at zero hp only shows a hint, and the level does not change.
			if(hpRemain <= 0)
			{
				MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("公会Boss已被杀死"));
				return;
			}
			string bossLevelId = contentObj.getString("barrierIdToday");
			// Set before the scene change so onChallengeEnd sees a fresh fight; m_bRemoveGuild is
			// cleared for the same reason.
			m_lastGuildBossFight = true;
			m_bRemoveGuild = false;
			
			MainThread.instance.sceneChange.ChangeLevel(bossLevelId);
		} 
	}

	private void onReceiveEndFuben(Packet packet)
	{
		int code = packet.jsonObj.getInt ("code");
		if (code == 0) 
		{
			JSONObject contentObj = packet.jsonObj.getJSONObject("content");
			// 公会BOSS
			m_endChallengeInfo.updateInfo(contentObj);
			// The fight result is copied into the boss state that onChallengeEnd and the boss
			// panels read.
			m_bossInfo.endFlag = m_endChallengeInfo.endFlag;
			m_bossInfo.lastShoot = m_endChallengeInfo.lastShoot;
			m_bossInfo.hp = m_endChallengeInfo.hpRemain;
			m_bossInfo.statusRewForWin = m_endChallengeInfo.statusRewForWin;

			// 只能在挑战结束的时候才能确定，公会贡献值有没有变化
			m_guildInfo.updateInfo(contentObj.getJSONObject("unionInfoVO"));
			// The top-level "contribute" overrides whatever the nested guild object set.
			m_guildInfo.contribute = contentObj.getInt("contribute");

			// endFlag with hp still above zero means time ran out rather than the boss dying.
			if(m_bossInfo.endFlag && m_bossInfo.hp > 0)
			{
				string timeoutStr = ClientCodeMessage.GetText("guildBoss_timeout");
				MainThread.instance.nguiManager.hintPanel.ShowHint(timeoutStr);
			}
		}
		else if(code == (int)NetCore.SFSActionEnum.unionHasSomeoneCanUse_forCurUnion_inWar)
		{
			//公会被别人战掉了
			m_bRemoveGuild = true;
		}
	}

	private void onReceiveOpenTanhePanel(Packet packet)
	{
		int code = packet.jsonObj.getInt ("code");
		if (code == 0) 
		{
			m_guildInfo.updateInfo(packet.jsonObj.getJSONObject ("content"));
			// accusePromoter 0 means no accusation exists, so the start panel opens. An accusation
			// in progress opens the agree panel. Any other status shows nothing.
			if (m_guildInfo.accusePromoter == 0) 
			{
				NGUIManager.instance.ShowPanel("GuildStartTanhe"); 
			} 
			else if (m_guildInfo.status == 0 && m_guildInfo.accusePromoter != 0) 
			{
				NGUIManager.instance.ShowPanel("GuildAgreeTanhe"); 
			}
		} 
	}

	private void onReceiveBossReward(Packet packet)
	{
		int code = packet.jsonObj.getInt ("code");
		if (code == 0) 
		{
			JSONObject contentObj = packet.jsonObj.getJSONObject("content");
			// Reward lists are parsed before the reward panel opens so the panel reads the new
			// items.
			m_bossReward.updateInfo(contentObj);
			NGUIManager.instance.ShowPanel("GuildReward", GuildUIReward.RewardType.BossKillReward);

			m_bossInfo.statusRewForWin = contentObj.getInt("statusRewForWin");
			m_guildInfo.contribute = contentObj.getInt("contribute");
			updateMainPanel();
		} 
	}
	#endregion
	
	/// <summary>
	/// Calls "refreshPanel" on every registered panel that is visible, through MonoBehaviour.Invoke
	/// with zero delay rather than a direct call.
	/// </summary>
	private void updateShowingPanel()
	{
		UIPanelBase panel = null;
		foreach(KeyValuePair<string,UIPanelBase> p in NeedUpdatePanel)
		{
			panel = p.Value;
			if(panel.gameObject.activeSelf)
			{
				panel.Invoke("refreshPanel", 0);
			}
		}
	}

	/// <summary>
	/// A visible main panel gets a full refresh; a hidden one only refreshes its boss flag.
	/// </summary>
	public void updateMainPanel()
	{
		GuildUIMain panel = MainThread.instance.nguiManager.GetPanel("GuildMain") as GuildUIMain;
		if(panel != null)
		{
			if(panel.gameObject.activeSelf)
			{
				panel.UpdatePanel();
			}
			else
			{
				panel.RefreshBossFlag();
			}
		}
	}
	#endregion

    #region 公会动态信息
    /// <summary>
    /// 	"pkUserName":"xxxx",
    //"hpBeKill":20,
    //"hpRemain":1120
    /// </summary>
    /// <param name="packet"></param>
    public void onReceivePKInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) //成功
        {

            MapLevelInfo.LevelType type = LevelLogicManage.instance.GetLevelType();

            JSONObject jsonObj = packet.jsonObj.getJSONObject("content");
            int iBossHpRemain = jsonObj.getInt("hpRemain");
            int iBeKillHp = jsonObj.getInt("hpBeKill");
            // Remaining hp is stored whether or not the player is inside the boss level.
            m_bossInfo.hp = jsonObj.getInt("hpRemain");
            string pkName = jsonObj.getString("pkUserName");
            if (iBossHpRemain <= 0)
            {
                if (type == MapLevelInfo.LevelType.GuildBoss/**$2428 公会BOSS被队员打死是队员可以继续刷的*/)
                {
                    MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("公会BOSS被{0}击杀", pkName));
                    // When the boss dies while the player is in the guild boss level and still
                    // fighting, the level ends through OnWinLost(false).
                    if (LevelLogicManage.instance.IsBattleState())
                    {
                        LevelLogicManage.instance.m_curlogic.OnWinLost(false);
                    }
                }

                GuildUIFuben panelFuben = MainThread.instance.nguiManager.GetPanel("GuildFuben") as GuildUIFuben;
                if (panelFuben && panelFuben.gameObject.activeSelf)
                {
                    // The visible boss panel gets its win-reward status reset to 0 before it
                    // refreshes.
                    m_bossInfo.statusRewForWin = 0;
                    panelFuben.UpdatePanel();
                }
                
                GuildUIMain panel = MainThread.instance.nguiManager.GetPanel("GuildMain") as GuildUIMain;
                if (panel != null)
                {
                    panel.RefreshBossFlag();
                }
            }
            else
            {
                // Damage by others is announced only while the player is in the guild boss level.
                if (type == MapLevelInfo.LevelType.GuildBoss/**$2428 公会BOSS被队员打死是队员可以继续刷的*/)
                {
                    MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("{0}对BOSS造成了{1}伤害", pkName, iBeKillHp));
                }
            }
        }
    }
    /// <summary>
    /// 	"content":1,
    //"ret":true
    /// </summary>
    /// <param name="packet"></param>
    public void onReceiveApplyInfo( Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) //成功
        {
            int wlose = packet.jsonObj.getInt("content");
            // A count above zero turns on the new-apply flag, and zero turns it off.
            m_bNewApply = wlose > 0? true:false;
			updateMainPanel();
        }
    }
	#endregion

    /// <summary>
    /// Gates the accusation red point in checkShowFlag; Reset sets it back to true.
    /// </summary>
    public static bool bFirstOpenTanhe = true;

    /// <summary>
    /// The first panel registered under a name is kept; a later registration under that name is
    /// ignored.
    /// </summary>
    public void AddShowPanel(string panelName, UIPanelBase panel)
	{
		UIPanelBase tmp = null;
		if(!NeedUpdatePanel.TryGetValue(panelName, out tmp))
		{
			NeedUpdatePanel.Add(panelName, panel);
		}
	}

	/// <summary>
	/// Removing a name that is not registered does nothing.
	/// </summary>
	public void RemoveShowPanel(string panelName)
	{
		NeedUpdatePanel.Remove(panelName);
	}
}
