/*
 * Manages the client side of a guild war over network module 56, sending numbered requests and
 * handling the replies and pushed notices registered in the constructor. Incoming handlers parse
 * JSON content into shared state, chiefly battleData, the hero dictionaries and the chat history.
 * They then refresh whichever UI panels are open. Hero selection is a two-step flow:
 * BeginDekaronBattle stores the spot and team in static fields of GWSelectBattleHero before
 * sending request 4, and GetGuildTeamInfo reads them back when the reply arrives. Several handlers
 * end by calling OnOpenBattlePanel, which asks again for the overall guild state (request 1).
 */
using UnityEngine;
using System.Collections.Generic;
using GW;
using System;
using NetCore;

public class GuildWarMgr : Singleton<GuildWarMgr> 
{
	const byte GUILDBATTLE_MODULE = 56;

	/// <summary>
	/// Set to true by the handler for command 7. This class never resets it.
	/// </summary>
	public bool isEndBattle = false;

	/// <summary>
	/// Single instance shared across handlers: GetGuildInfo fills it per stage, GetGuildLocalInfo
	/// and SetGuildBattle update limitBattle, and GetGuildWarInfo reads its state.
	/// </summary>
	GWGuildBattleData battleData = new GWGuildBattleData();
	/// <summary>
	/// Keyed by hero id and rebuilt on every EnterBattle reply, together with enemyList.
	/// </summary>
	public Dictionary<string,HeroData> selfList = new Dictionary<string, HeroData>();
	public Dictionary<string,HeroData> enemyList = new Dictionary<string, HeroData>();
	/// <summary>
	/// Holds the same list object that was last passed to EnterBattle, not a copy. GetGuildTeamInfo
	/// hands it to the selection panel as the preselected heroes.
	/// </summary>
	public List<string> lastEnterHeros = new List<string>();
	/// <summary>
	/// Chat history of war notices, each ending in "#r". It stays null until AddChatByLocalInfo
	/// first creates it.
	/// </summary>
	public List<string> dataList{ get; protected set; }
	public GWGuildBattleData GetBattleData()
	{
		return battleData;
	}

	/// <summary>
	/// Clears only the chat history. battleData and the hero dictionaries keep their contents.
	/// </summary>
	public void Release(){
		if (dataList != null)
						dataList.Clear ();
	}

	/// <summary>
	/// Each handler is bound to a command id in module 56. Where a send method and a handler share
	/// a name, the delegate type picks the overload that takes a Packet.
	/// </summary>
	public GuildWarMgr()
	{
		RegisterMessage (GetGuildInfo, 	        1);
		RegisterMessage (SetGuildBattle,        2);
		RegisterMessage (GetGuildLocalInfo, 	3);
		RegisterMessage (GetGuildTeamInfo, 	    4);
		RegisterMessage (SetGuildTeamInfo, 	    5);
		RegisterMessage (EnterBattle, 		    6);
		RegisterMessage (EndBattle, 		    7);
		RegisterMessage (GetGuildWarInfo, 	    8);
		RegisterMessage (GetGuildRankingInfo,   9);
		RegisterMessage (GetGuildMemberRankingInfo, 10);
		RegisterMessage (GetGuildWarProgress,   11);

		// Commands -1, -2 and -3 are registered here, and this class has no matching send method
		// for them.
		RegisterMessage (UpdateLocalInfo, 		-1);
		RegisterMessage (FactionNotice, 		-2);
		RegisterMessage (FireNotify, 	        -3);
		RegisterMessage (OnFireResult, 	        13);
		RegisterMessage (OnRecRemoveLocalTeam, 	12);
		RegisterMessage (OnRecHeroRelive, 	    14);

		// Passes the method itself, not its current result, so the red point check can be
		// evaluated again later.
		GameGuildAgent.setShowRedPoint(isBeginGuildWar);
	}

	private void RegisterMessage(NetDispatcher.OnMessage fun,int cmdid,byte moduleid = GUILDBATTLE_MODULE)
	{
		Singleton<NetDispatcher>.Instance.registerMessage (cmdid, moduleid, fun);
	}

	/// <summary>
	/// If MainThread has no instance, the request is dropped without any error. A null json is
	/// passed through as the packet body.
	/// </summary>
	private void SendMessage(int cmdid, JSONObject json, byte moduleid = GUILDBATTLE_MODULE)
	{
		if (MainThread.instance == null) return;
		Packet packet = new Packet (cmdid, moduleid, json);
		MainThread.instance.net.SocketSend(packet);
	}


	/// <summary>
	/// Removes a team from the stronghold panel only when the panel is showing the same spot as the
	/// packet, as decided by isSame.
	/// </summary>
	public void OnRecRemoveLocalTeam(Packet packet)
	{
		// A non-zero code means the server refused, and nothing changes.
		if (packet.jsonObj.getInt ("code") != 0) return;
		Local local = new Local ();
		var content = packet.jsonObj.getJSONObject("content");
		local.InitByJson (content);
		int teamid = content.getInt ("teamId");
		if (GWStrongHold.instance != null && GWStrongHold.instance.storngData != null && GWStrongHold.instance.storngData.isSame (local)) {
			GWStrongHold.instance.Remove(teamid);
		}
	}

	/// <summary>
	/// The relive is applied only while the hero selection panel is active. Otherwise the message
	/// is ignored.
	/// </summary>
	void OnRecHeroRelive(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		var content = packet.jsonObj.getJSONObject("content");
		string heroid = content.getString ("heroId");
		if (GWSelectBattleHero.instance != null && GWSelectBattleHero.instance.gameObject.activeSelf) {
			GWSelectBattleHero.instance.Relive(heroid);
		}
	}

	/// <summary>
	/// Returns a specific message key if ClientCodeMessage has one, otherwise the shared fallback.
	/// For example, 3 gives "guildwar_k_3" when that text exists, else "guildwar_k_d".
	/// </summary>
	static string GetMessageKey(int num)
	{
		string key = "guildwar_k_" + num;
		if (ClientCodeMessage.Get (key) != null)
						return key;
		return "guildwar_k_d";
	}

	/// <summary>
	/// Announces the outcome of a fight at a spot: plays the map animation and adds up to two chat
	/// lines.
	/// </summary>
	void FactionNotice(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		var content = packet.jsonObj.getJSONObject("content");
		Local local = new Local ();
		local.InitByJson (content);
		string attckName = content.getString ("attckName");
		string defendName = content.getString ("defendName");
		int attckSkillNum = content.getInt ("attckSkillNum");
		bool attionWin = content.getBoolean ("isWin");
		// attckFlag 0 means our guild was the attacker. isGuildWin turns the attacker's result
		// into our own, so a defended spot counts as a win when the attacker lost.
		bool isAttionGuild = content.getInt ("attckFlag") == 0;
		bool isGuildWin = isAttionGuild ? attionWin : !attionWin;
		GWConfig config = local.config;
		string winGuildName = string.Empty;
		string lostGuildName = string.Empty;

		string type = string.Empty;
		// For the defender the key is chosen by the negated attacker result, so type always
		// matches the key built below.
		if (isAttionGuild) {
			if (attionWin) type = "guildwar_attack_win";
			else type = "guildwar_attack_lost";
			winGuildName = attckName;
			lostGuildName = defendName;
		}else {
			if (!attionWin) type = "guildwar_define_win";
			else type = "guildwar_define_lost";
			winGuildName = defendName;
			lostGuildName = attckName;
		}

		if (GWBattleMap.instance != null && GWBattleMap.instance.gameObject.activeSelf) {
			// The map receives our guild's name first, then the opponent's, whichever side
			// attacked.
			if(isAttionGuild)
				GWBattleMap.instance.PlayAnimByLocalTeamWin(local,attckName,defendName,isGuildWin);
			else
				GWBattleMap.instance.PlayAnimByLocalTeamWin(local,defendName,attckName,isGuildWin);
		}

		string key = null;
		if (isAttionGuild) {
			if(isGuildWin)
				key = "guildwar_attack_win";
			else 
				key = "guildwar_attack_lost";
		}else {
			if (isGuildWin)
				key = "guildwar_define_win";
			else key = "guildwar_define_lost";
		}

		string notice1 = ClientCodeMessage.GetText (key,winGuildName,lostGuildName, config.name);
		if (!string.IsNullOrEmpty (notice1))
			AddChatByLocalInfo (notice1);
		// The second notice first looks up a text for the exact skill count, such as type_2. If
		// there is none, it falls back to type_d.
		string notice2 = ClientCodeMessage.GetTextByIds (string.Format("{0}_{1}",type,attckSkillNum),type+"_d",winGuildName,lostGuildName,config.name,attckSkillNum);
		if (!string.IsNullOrEmpty (notice2))
			AddChatByLocalInfo (notice2);
	}

	/// <summary>
	/// True while the current server time lies inside the time window of notice config 11.
	/// </summary>
	public bool isBeginGuildWar()
	{
		var state = GameNoticeConfig.GetById (11);
		return state.isTimein (ServerTimeSynch.GetServerTime());
	}

	/// <summary>
	/// The line is stored even when no chat panel exists, so the history holds every notice. A hint
	/// pops up only when the chat panel exists and the battle map is active.
	/// </summary>
	void AddChatByLocalInfo(string text)
	{
		if (this.dataList == null)
						this.dataList = new List<string>();
		this.dataList.Add (text + "#r");
		if (GWChatInfo.instance != null) {
			GWChatInfo.instance.UpdateByInfo (text+"#r");
			if (GWBattleMap.instance != null && GWBattleMap.instance.gameObject.activeSelf)
				NGUIManager.instance.hintPanel.ShowHint(text, 0f);
		}
	}

	/// <summary>
	/// Marks the spot as on fire whenever the map instance exists, without checking whether it is
	/// active.
	/// </summary>
	void FireNotify(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		var content = packet.jsonObj.getJSONObject("content");
		Local local = new Local ();
		local.InitByJson (content);
		if (GWBattleMap.instance != null)
			GWBattleMap.instance.ShowFireLocal (local);
	}

	/// <summary>
	/// Type 0 means our guild took the spot, and type 1 means it was lost. Any other type is parsed
	/// and then ignored.
	/// </summary>
	void UpdateLocalInfo(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		GWBattleMap battleMap = GWBattleMap.instance;
		var content = packet.jsonObj.getJSONObject("content");
		Local local = new Local ();
		local.InitByJson (content);
		int type = content.getInt ("type");
		switch (type)
		{
		case 0:
			local.currentSelf = true;
			if (battleMap!= null && battleMap.gameObject.activeSelf){
				battleMap.LocalWinOrLost(battleData,local,EffectWinOrLost.State.Win);
				// The spot's guildScore moves from one side to the other. With a guildScore of 10,
				// type 0 passes (10, -10) and type 1 passes (-10, 10).
				battleMap.AddOrSubUpdateScore(local.config.guildScore,-local.config.guildScore);
			}

			SndManage.PlayUISnd(SndManage.UISndType.jifang_zhanling);
			AddChatByLocalInfo (ClientCodeMessage.GetText ("guildwar_notice2", local.config.name));
			break;
		case 1:
			local.currentSelf = false;
			if (battleMap!= null && battleMap.gameObject.activeSelf){
				battleMap.LocalWinOrLost(battleData,local,EffectWinOrLost.State.Lost);
				battleMap.AddOrSubUpdateScore(-local.config.guildScore,local.config.guildScore);
			}

			SndManage.PlayUISnd(SndManage.UISndType.difang_zhanling);
			AddChatByLocalInfo (ClientCodeMessage.GetText ("guildwar_notice1", local.config.name));
			break;
		}
	}

	/// <summary>
	/// Sends request 1 only when LoadingMgr's isListenNet check for command 1 of this module
	/// returns false. This avoids a second request while one is being tracked.
	/// </summary>
	public void OnOpenBattlePanel()
	{
		if (!Singleton<LoadingMgr>.Instance.isListenNet(1,GUILDBATTLE_MODULE))
		{
			SendMessage(1, null);
		}
	}

	/// <summary>
	/// Closes all seven guild war panels, for example when the player leaves the guild.
	/// </summary>
	public void OnExitGuild()
	{
		UIPanelBase.Close<GWBattleMap> ();
		UIPanelBase.Close<GWRankingInfo> ();
		UIPanelBase.Close<GWBattleInfo> ();
		UIPanelBase.Close<GWBattleProgress> ();
		UIPanelBase.Close<GWJoinBattleLimit> ();
		UIPanelBase.Close<GWSelectBattleHero> ();
		UIPanelBase.Close<GWStrongHold> ();
	}

	/// <summary>
	/// Returns false and sends nothing when the new limit equals the current one. The stored limit
	/// changes only when the reply arrives.
	/// </summary>
	public bool SetGuildBattle(int battle)
	{
		if (battleData.limitBattle == battle) return false;
		JSONObject json = new JSONObject();
		json.put ("fight", battle);
		SendMessage(2,json);
		return true;
	}

	/// <summary>
	/// Starts the fire cooldown on the chat panel, ending 60 seconds after the current server time,
	/// given in ticks.
	/// </summary>
	void OnFireResult(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		if (GWChatInfo.instance != null)
			GWChatInfo.instance.SetFireState(GWChatInfo.FireState.CD,(ServerTimeSynch.GetServerTime() + new System.TimeSpan(0,0,60)).Ticks);
	}

	/// <summary>
	/// The spot serialises itself into the request body through GetByJson. The same pattern is used
	/// by the other spot requests below.
	/// </summary>
	public void SendFireLocal(Local local)
	{
		var json = new JSONObject ();
		local.GetByJson (json);
		SendMessage (13, json);
	}

	public void SendReliveHero(string hero)
	{
		var json = new JSONObject ();
		json.put ("heroId", hero);
		SendMessage (14,json);
	}

	/// <summary>
	/// A null spot is logged and no request is sent.
	/// </summary>
	public void GetTeamLocalInfo(Local local)
	{
		if (local == null) {
			Debuger.ErrorLog ("GetTeamLocalInfo local is null");
			return;
		}
		JSONObject json = new JSONObject();
		local.GetByJson (json);
		SendMessage(3, json);
	}

	public void BeginDekaronBattle(GWSelectBattleHero.State state, Local local,int teamid)
	{
		// Only one selection can run at a time. The state returns to Null when the panel closes, and while it
		// is not Null further requests are refused.
		if(GWSelectBattleHero.state != GWSelectBattleHero.State.Null)
		{
			Debuger.LogError("GWSelectBattleHero.state:" + GWSelectBattleHero.state);
			return;
		}
		if (local == null) {
			Debuger.LogError("local = null!");
			return;
		}
		// These statics must be set before request 4 goes out, because GetGuildTeamInfo reads them
		// when the reply arrives.
		GWSelectBattleHero.state = state;
		GWSelectBattleHero.Local = local;
		GWSelectBattleHero.teamid = teamid;
		SendMessage (4, null);
	}

	/// <summary>
	/// Command 12 carries the spot fields plus the team id. The reply is handled by
	/// OnRecRemoveLocalTeam.
	/// </summary>
	public void RemoveLocalTeam(Local local, int teamid)
	{
		if (local == null) {
			Debuger.ErrorLog("SetHeroToLocal local == null!");
			return;
		}

		JSONObject json = new JSONObject();
		local.GetByJson (json);
		json.put("teamId",teamid);
		SendMessage (12,json);
	}

	public void SetHeroToLocal(GW.Local local ,int teamid,List<string> heros)
	{
		if (local == null) {
			Debuger.ErrorLog("SetHeroToLocal local == null!");
			return;
		}

		JSONObject json = new JSONObject();
		local.GetByJson (json);
		json.put("teamId",teamid);
		json.put("heros", JSONArray.Create(heros));
		SendMessage (5, json);
	}

	/// <summary>
	/// Unlike the methods above, this one has no null check, so local must not be null.
	/// </summary>
	public void EnterBattle(Local local, int teamid, List<string> heros)
	{
		JSONObject json = new JSONObject();
		local.GetByJson (json);
		json.put("teamId",teamid);
		json.put("heros", JSONArray.Create(heros));
		// Remembered so the next hero selection panel can show these heroes as preselected.
		lastEnterHeros = heros;
		SendMessage (6, json);
	}

	/// <summary>
	/// The hero and opponentHero maps are keyed by hero id with current hp as the value, serialised
	/// as JSON objects.
	/// </summary>
	public void EndBattle(Local local, int teamid, long enemyid, Dictionary<string,int> selfhps, Dictionary<string,int> enemyhps)
	{
		JSONObject json = new JSONObject();
		local.GetByJson (json);
		json.put("opponentId",enemyid);
		json.put("teamId",teamid);
		json.put("hero", JSONObject.Create<int>(selfhps));
		json.put("opponentHero", JSONObject.Create<int>(enemyhps));
		SendMessage (7, json);
	}

	public void GetGuildWarBattleInfo()
	{
		SendMessage (8, null);
	}

	public void SendGuildRanking()
	{
		SendMessage (9, null);
	}

	public void SendGuildMemberRanking()
	{
		SendMessage (10, null);
	}

	/// <summary>
	/// Ignored outside the main city, so battleData keeps its old contents there.
	/// </summary>
	void GetGuildInfo(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		if (!MainThread.instance.IsMainCity ()) return;
		var content = packet.jsonObj.getJSONObject("content");
		battleData.limitBattle = content.getInt ("fight");
		// isHeader is true only when the player's guild pos equals 3.
		battleData.isHeader = NGUIManager.instance.gameGuildAgent.m_guildInfo.pos == 3;
		battleData.season = content.getInt ("season");
		// Stages 0 and 4 both show the stop state. Stage 4 also marks the war as ended and records
		// the guild id. Stage 1 is preparation, stage 2 is battling and stage 3 is the finished
		// battle. An unknown stage leaves the state unchanged but still refreshes the map.
		switch (content.getInt ("stage"))
		{
		case 4:
			battleData.state = GWBattleMap.State.Stop;
			battleData.stop.endTime = content.getLong ("startDate");
			battleData.stop.isCanBattle = content.getBoolean ("isDeserve");
			battleData.stop.isEnd = true;
			battleData.stop.guildid = content.getLong ("factionId");
			break;
		case 0:
			battleData.state = GWBattleMap.State.Stop;
			battleData.stop.endTime = content.getLong ("startDate");
			battleData.stop.isCanBattle = content.getBoolean ("isDeserve");
			battleData.stop.isEnd = false;
			break;
		case 1:
			battleData.state = GWBattleMap.State.Prepare;
			InitGuildData (content, battleData.prepare);
			JSONArray spots = content.getJSONArray ("factionSpotInfos");
			// During preparation every spot in the list belongs to our side.
			InitLocals (spots, 0, spots.length (), battleData.prepare.selfList, true);
			break;
		case 2:
			battleData.state = GWBattleMap.State.Battling;
			if (battleData.battling.fireLocal == null)
				battleData.battling.fireLocal = new Local ();
			battleData.battling.fireLocal.InitByJson (content);
			InitBattleData (battleData, battleData.battling, content);
			break;
		case 3:
			battleData.state = GWBattleMap.State.Battled;
			battleData.battled.endtime = content.getLong ("startDate");
			InitBattleData (battleData, battleData.battled, content);
			// The winner is taken from isWin: our own guild id when true, otherwise the enemy's.
			battleData.battled.winGuildid = content.getBoolean ("isWin") ? battleData.battled.self.id : battleData.battled.enemy.id;
			break;
		}
		UIPanelBase.Update<GWBattleMap> (battleData, false);
	}

	/// <summary>
	/// The spot list is split in half: the first half is ours and the second half is the enemy's.
	/// With 10 spots, indices 0–4 go to selfList and 5–9 to enemyList. With 7 spots, the split is
	/// 0–2 and 3–6.
	/// </summary>
	static void InitBattleData(GWGuildBattleData data, GWGuildBattleData.BattlingData bd, JSONObject json)
	{
		InitGuildData (json, bd);
		JSONArray spots = json.getJSONArray ("factionSpotInfos");
		InitLocals (spots, 0, spots.length () / 2, bd.selfList, true);
		InitLocals (spots, spots.length () / 2, spots.length (), bd.enemyList, false);
	}

	/// <summary>
	/// Fields without a suffix describe our guild, and fields ending in 1 or prefixed with opponent
	/// describe the enemy.
	/// </summary>
	static void InitGuildData(JSONObject json, GWGuildBattleData.PrepareData data)
	{
		data.self.id = json.getLong ("factionId");
		data.self.name = json.getString ("factionName");
		data.self.score = json.getInt ("factionPoint");
		data.self.level = json.getInt ("lv");
		data.self.headerName = json.getString ("name");
		data.enemy.id = json.getLong ("opponentFactionId");
		data.enemy.name = json.getString ("opponentFactionName");
		data.enemy.score = json.getInt ("opponentFactionPoint");
		data.enemy.level = json.getInt ("lv1");
		data.enemy.headerName = json.getString ("name1");
		data.endtime = json.getLong ("startDate");
	}

	/// <summary>
	/// length is a count from start, clamped to the array end. In the second half call, start 5
	/// with length 10 on 10 spots stops at 10. Spot ids must be unique, because Add throws on a
	/// duplicate key.
	/// </summary>
	static void InitLocals(JSONArray slots, int start, int length, SortedDictionary<int, Local> maps, bool ownerSelf)
	{
		maps.Clear ();
		int end = Mathf.Min (start + length, slots.length ());
		JSONObject jsonobj = null;
		for (int i = start; i < end; i++) {
			jsonobj = slots.getJSONObject (i);
			Local local = new Local ();
			local.InitByJson (jsonobj);
			local.isOwnerSelf = ownerSelf;
			maps.Add (local.id, local);
		}
		// When length is 0, which happens when the spot list is empty, every configured spot is
		// added with zero totals and owned by the given side, so the map still has entries.
		if (length == 0) {
			SortedDictionary<int, GWConfig> configs = GWConfig.GetAll ();
			foreach (KeyValuePair<int, GWConfig> pair in configs) {
				Local local = new Local ();
				local.id = pair.Key;
				local.protectTime = 0;
				local.isOwnerSelf = ownerSelf;
				local.currentSelf = ownerSelf;
				local.currentTotal = 0;
				maps.Add (local.id, local);
			}
		}
	}

	/// <summary>
	/// The response content is the new limit itself, and the code is not checked. A negative value
	/// leaves the limit unchanged, but the limit panel is still closed.
	/// </summary>
	void SetGuildBattle(Packet packet)
	{
		int fight = packet.jsonObj.getInt ("content");
		if (fight >= 0)
			battleData.limitBattle = fight;
		UIPanelBase.Get<GWJoinBattleLimit> ().ClosePanel ();
	}


	#region 获取局部战的基本信息

	void GetGuildLocalInfo(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		var content = packet.jsonObj;
		var stuff = content.getJSONObject ("content");
		// Builds the stronghold panel data for one spot from the reply. The required fight value
		// from the reply also overwrites the shared limit.
		GWStrongData storngdata = new GWStrongData();
		storngdata.isGuildHeader = battleData.isHeader;
		battleData.limitBattle = stuff.getInt ("needFight");
		storngdata.battleData = battleData;
		storngdata.InitByJson(stuff);
		reliveMoney = stuff.getInt ("stone");
		// If the reply has no protect time, it is copied from the matching spot already stored in
		// battleData, when one exists.
		if (!stuff.has ("protectTime")) {
			Local local = battleData.GetLocal (storngdata.id,storngdata.isOwnerSelf);
			if(local != null)
				storngdata.protectTime = local.protectTime;
		}
		var teams = stuff.getJSONArray ("factionSpotPlayers");
		JSONObject jsonteam = null;
		for (int i = 0; i < teams.Count(); i++) {
			jsonteam = teams.getJSONObject(i);
			var teamdata = new GWStrongData.Team();
			teamdata.sumid = jsonteam.getLong("uId");
			teamdata.teamid = jsonteam.getInt("teamId");
			teamdata.name = jsonteam.getString("name");
			teamdata.battle = jsonteam.getInt("fight");
			teamdata.level = jsonteam.getInt("lv");
			teamdata.heros = new List<string>();
			teamdata.isBattling = jsonteam.getBoolean("isFight");
			var heros = jsonteam.getJSONArray("heros");
			for(int j= 0; j < heros.Count();j++)
			{
				teamdata.heros.Add(heros.getString(j));
			}
			storngdata.Teams.Add(teamdata);
		}
		// The parameters are swapped in the lambda, so teams end up in descending fight order.
		// Fights 500 and 800 are shown as 800 first.
		storngdata.Teams.Sort((y,x)=>{
			return x.battle.CompareTo(y.battle);
		});

		// A spot held by the enemy with no teams does not open the stronghold panel. No follow-up
		// request 1 is sent either.
		if (storngdata.Teams.Count == 0 && !storngdata.currentSelf)
			return;
		UIPanelBase.Update<GWStrongHold>(storngdata, false);
		OnOpenBattlePanel ();
	}

	/// <summary>
	/// Set from the stone field of each spot info reply.
	/// </summary>
	public int reliveMoney { get; protected set; }
	#endregion

	#region 获取队伍信息
	/**
	 * GuildTeamInfo客户端请求数据
	 * {}
	 * GuildTeamInfo服务端返回数据
	 * [list玩家队伍英雄集合{o:{heroId:String英雄id,teamId:number英雄所属队伍id,currentHp:number英雄当前血量,
	 * pos:number英雄队伍站位,time:英雄复活时间,如果是0表示没死亡, fight:number英雄战斗力, 
	 * flag:string 英雄出战状态,BE已出战,N未出战, J将离开,isDeath:boolean死亡}}]
	 */
	void GetGuildTeamInfo(Packet packet)
	{
		// Replies that arrive when no selection was started through BeginDekaronBattle are
		// dropped.
		if (GWSelectBattleHero.state == GWSelectBattleHero.State.Null) {
			return;
		}
		GWSelectBattleData selecthero = new GWSelectBattleData ();
		selecthero.currentLocal = GWSelectBattleHero.Local;
		selecthero.teamid = GWSelectBattleHero.teamid;
		selecthero.selects = lastEnterHeros;
		var stuff = packet.jsonObj.getJSONArray ("content");
		for(int i = 0; i < stuff.Count(); i++) {
			JSONObject jsonobj = stuff.getJSONObject(i);
			GWHeroInfo heroinfo = new GWHeroInfo ();
			heroinfo.heroid = jsonobj.getString ("heroId");
			heroinfo.currentHp = jsonobj.getInt ("currentHp");

			// Max hp comes from the local summoner data, not from the reply.
			heroinfo.maxHp = GameData.instance.summoner.GetRoleMaxHp (heroinfo.heroid);

			heroinfo.local = new Local ();
			heroinfo.local.InitByJson (jsonobj);
			heroinfo.teamid = jsonobj.getInt ("teamId");
			heroinfo.sortid = jsonobj.getInt ("pos");
			heroinfo.battle = jsonobj.getInt ("fight");
			heroinfo.relivetime = GetDeathTime (jsonobj);
			selecthero.heroList.Add (heroinfo);
		}
		UIPanelBase.Update<GWSelectBattleHero> (selecthero,false);


		OnOpenBattlePanel ();
	}

	/// <summary>
	/// A living hero reports 0; otherwise the "time" field is used as the relive time.
	/// </summary>
	static long GetDeathTime(JSONObject json)
	{
		if (!json.getBoolean("isDeath")) return 0;
		return json.getLong("time");
	}

	/// <summary>
	/// After teams are saved, the selection panel closes. An open stronghold panel reloads its spot
	/// with request 3, then the overall state is requested again.
	/// </summary>
	void SetGuildTeamInfo(Packet packet)
	{
		UIPanelBase.Close<GWSelectBattleHero> ();
		GWStrongHold strong = UIPanelBase.Get<GWStrongHold> ();
		if (strong != null && strong.gameObject.activeSelf && strong.storngData != null)
			GetTeamLocalInfo (strong.storngData);
		OnOpenBattlePanel ();
	}
	#endregion

	/// <summary>
	/// Ids of our heroes in the order they appear in the last EnterBattle reply.
	/// </summary>
	public List<string> selfs { get; protected set; }
	public SummonerData enemySummoner { get ; protected set; }
	public EnterBattleData  enterBattleData { get; protected set; }
	public class HeroData
	{
		public string id;
		public int currenthp;
	}
	public class EnterBattleData
	{
		public int teamid;
		public long dbid;
		public Local current = new Local ();
	}
	/// <summary>
	/// Prepares the guild war fight and then switches to the play_unionWar level.
	/// </summary>
	void EnterBattle(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		var jsonobj = packet.jsonObj.getJSONObject("content");
		// enemyType 0 is written into the content before SummonerDataParse reads it.
		jsonobj.put ("enemyType", 0);

		if (enterBattleData == null)
			enterBattleData = new EnterBattleData ();
		enterBattleData.current.InitByJson (jsonobj);
		enterBattleData.teamid = jsonobj.getInt ("teamId");
		// Both dictionaries are cleared first, because InitHeroDataList uses Add, which throws if
		// a hero id appears twice.
		selfList.Clear ();
		enemyList.Clear ();
		enemySummoner = SummonerDataParse.ParseSummonerBattle (jsonobj);
		enterBattleData.dbid = enemySummoner.id.dbid;

		if (selfs == null)
			selfs = new List<string> ();
		else
			selfs.Clear ();

		InitHeroDataList (jsonobj.getJSONArray ("factionHeros"), selfList,selfs);
		// Enemy heroes go only into enemyList. Only our own heroes are also listed in selfs.
		InitHeroDataList (jsonobj.getJSONArray ("opponentFactionHeros"), enemyList);
		MainThread.instance.ChangeLevel ("play_unionWar",null);
	}

	/// <summary>
	/// The optional list collects hero ids in array order, alongside the dictionary.
	/// </summary>
	static void InitHeroDataList(JSONArray array, Dictionary<string,HeroData> maps, List<string> heors = null)
	{
		for (int i = 0; i < array.Count(); i++)
		{
			var herostuff = array.getJSONObject(i);
			HeroData herodata = new HeroData ();
			herodata.id = herostuff.getString ("heroId");
			herodata.currenthp = herostuff.getInt ("currentHp");
			if (heors != null)
				heors.Add(herodata.id);
			maps.Add (herodata.id, herodata);
		}
	}

	#region 结束战斗，上报到服务器结束此据点的战斗
	/**
	 * EndGuildBattle客户端请求数据
	 * {opponentId:number目标玩家唯一标识, hero:{heroId:number自己英雄的i}, 
	 * opponentHero:{heroId:number目标玩家英雄的id}}
	 */
	void EndBattle(Packet packet)
	{
		isEndBattle = true;
	}
	#endregion

	#region 获取战争信息
	void GetGuildWarInfo(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		var content = packet.jsonObj.getJSONObject("content");
		GWBattleData data = new GWBattleData ();
		data.self = new GWGuidData ();
		data.enemy = new GWGuidData ();
		var list = content.getJSONArray ("fallingInfos");
		// The fallingInfos array is read by position: index 0 is our guild and index 1 is the
		// enemy. It must hold at least two entries.
		InitByJson (list.getJSONObject (0),data.self);
		InitByJson (list.getJSONObject (1),data.enemy);
		// Once the battle is over, both score rates are shown as 0, whatever the server sent.
		if (battleData.state == GWBattleMap.State.Battled) {
			data.self.scoreSpeed = 0;
			data.enemy.scoreSpeed = 0;
		}
		UIPanelBase.Show<GWBattleInfo> (data, false);
	}

	static void InitByJson(JSONObject json,GWGuidData data)
	{
		data.id = json.getLong ("factionId");
		data.Name = json.getString ("factionName");
		data.Score = json.getInt ("point");
		data.scoreSpeed = json.getInt ("minutePoint");
		data.localNum = json.getInt ("spotNum");
		var list = json.getJSONArray ("fallings");
		for(int i = 0; i < list.Count(); i++)
		{
			var jsonobj = list.getJSONObject (i);
			var member = new GW.MemberInfo ();
			member.id = jsonobj.getLong ("id");
			member.level = jsonobj.getInt ("lv");
			member.name = jsonobj.getString ("name");
			member.score = jsonobj.getInt ("point");
			member.iconid = jsonobj.getString ("iconId");
			data.Members.Add (member);
		}
		// With the parameters swapped, members end up in descending score order.
		data.Members.Sort((y,x)=>{
			return x.score.CompareTo(y.score);
		});
	}
	#endregion

	#region 获取仲长单位排名列表
	/**
	 * GuildRankInfo客户端请求数据
	 * {}
	 * GuildRankInfo服务端返回数据 
	 * [list{o:{factionId:number仲长单位唯一标识, name:String仲长单位名称, rank:number排名, 
	 * faictionLv:number仲长单位等级, playerName:String会长名称, winNum:number胜利场数, 
	 * totalNum:number总场次数,point:number总积分}}]
	 */
	void GetGuildRankingInfo(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		GWRankingInfo rankInfo = UIPanelBase.Get<GWRankingInfo> ();
		// The reply is dropped unless the ranking panel is active and currently showing the guild
		// page.
		if (rankInfo == null || !rankInfo.gameObject.activeSelf)
			return;
		GWGuildRankingPage rankPage = rankInfo.getShowPage() as GWGuildRankingPage;
		if (rankPage != null)
		{
			var content = packet.jsonObj.getJSONArray("content");
			List<GWRankingGuildData> datas = new List<GWRankingGuildData>();
			for(int i = 0; i < content.Count(); i++) {
				var jsonobj = content.getJSONObject(i);
				GWRankingGuildData data = new GWRankingGuildData();
				data.id = jsonobj.getLong("factionId");
                data.ranking = jsonobj.getInt("rank");
				data.name = jsonobj.getString("name");
				data.headerName =jsonobj.getString("playerName");
				data.winTotal = jsonobj.getInt("winNum");
				data.scoreTotal = jsonobj.getInt("point");
				// playNum is filled from the dan field.
				data.playNum = jsonobj.getInt("dan");
				datas.Add(data);
			}
			rankPage.UpdateData(datas);
		}
	}
	#endregion

	#region 获取个人排名列表
	/**
	 * GuildMemberRank客户端请求数据
	 * {}
	 * GuildMemberRank服务端返回数据
	 * [list{o:o:{uId:number玩家唯一标识, name:String玩家名称, rank:number排名, fight:number战力, 
	 * lv:number玩家等级, winNum:number胜利场数, totalNum:number总得场次, point:number总积分,
	 * vipLv:number会员等级, heroRefId:number最强英雄id}}]
	 */
	void GetGuildMemberRankingInfo(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		GWRankingInfo rankInfo = UIPanelBase.Get<GWRankingInfo> ();
		if (rankInfo == null || !rankInfo.gameObject.activeSelf)
			return;
		// Filled only when the member page is the one shown. A reply that arrives after switching
		// pages is discarded.
		GWMemberRankingPage rankPage = rankInfo.getShowPage() as GWMemberRankingPage;
		if (rankPage != null)
		{
			var content = packet.jsonObj.getJSONArray("content");
			List<GWMemberRankingData> datas = new List<GWMemberRankingData>();
			for(int i = 0; i < content.Count(); i++) {
				var jsonobj = content.getJSONObject(i);
				GWMemberRankingData data = new GWMemberRankingData();
				data.id = jsonobj.getLong("uId");
				data.ranking = jsonobj.getInt("rank");
				data.name = jsonobj.getString("name");
				data.battle = jsonobj.getInt("fight");
				data.level = jsonobj.getInt("lv");
				data.scoreTotal = jsonobj.getInt("point");
				data.vipLv = jsonobj.getInt("vipLv");
				datas.Add(data);
			}
			rankPage.UpdateData(datas);
		}
	}
	#endregion

	#region 获取战争进度
	/**
	 * GuildProgress客户端请求数据
	 * {}
	 * GuildProgress服务端返回数据 
	 * {winNum:number胜利总场次, isWin:number输赢,0胜利,1失败,3未开始,为了将来可能会加平局, 
	 * dan:number段位, schedules:list{o{name:String本次战斗名称,starTime:number战斗开始时间}},
	 * endTime:number战争总体结束时间}
	 */
	void GetGuildWarProgress(Packet packet)
	{
		if (packet.jsonObj.getInt ("code") != 0) return;
		var content = packet.jsonObj.getJSONObject("content");
		GWProgressData data = new GWProgressData ();
		// The server's dan is converted to a zero-based index, so dan 3 becomes 2.
		data.current = content.getInt ("dan")-1;
		data.hasJoin = content.getBoolean ("isDeserve");
		data.winNum = 0;
		var schedules = content.getJSONArray ("schedules");
		for(int i = 0; i < schedules.Count(); i++)
		{
			GWProgressData.Result res  = new GWProgressData.Result ();
			var jsonobj = schedules.getJSONObject (i);
			res.name = jsonobj.getString ("name");
			// isWin is cast directly to RT. winNum is recounted from the schedule entries whose
			// value is Win, not taken from the server's winNum field.
			res.winType = (GWProgressData.Result.RT)(jsonobj.getInt ("isWin"));
			res.begintime = jsonobj.getLong ("starTime");
			res.pretime = jsonobj.getLong ("time");
			data.Results.Add (res);
			if (res.winType == GWProgressData.Result.RT.Win)
				data.winNum ++;
		}
		data.endtime = content.getLong ("endTime");
		UIPanelBase.Update<GWBattleProgress> (data,false);
	}

	/// <summary>
	/// The reply to request 11 is handled by GetGuildWarProgress.
	/// </summary>
	public void SendProgressTime()
	{
		SendMessage(11, null);
	}
	#endregion
}
