/*
 * Client side of the MOBA ranked-challenge mode. Each Send method builds a JSON request under the
 * MOBA faction. Each On handler, registered in the constructor, parses the server reply into
 * public fields and then opens or refreshes the matching UI. A challenge runs in this order:
 * SendGetInfo fills the opponent list, SendEnterFight loads the opponent into m_fightSummonerData,
 * the battle callback stores m_lastBattleData and calls SendFinishFight, and OnFinishFight reads
 * both fields to build the score screen. Every handler returns without touching any state when the
 * reply's code is non-zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MobaAgent {
	/// <summary>
	/// Decides, when the info reply arrives, whether the main MOBA panel is opened (false) or
	/// refreshed (true); each SendGetInfo call sets it.
	/// </summary>
	public bool m_getInfoFresh = false;

	public int m_score = 0;
	/// <summary>
	/// Stage held before the latest SendGetInfo; it stays -1 until a stage is known, as it does
	/// after Reset.
	/// </summary>
	public int m_oldStage = -1;
	public int m_curStage = -1;

	public bool m_isStageUp = false;
	public bool m_isNewRecord = false;

	public int m_rank = 0;
	public int m_winCount = 0;
	public int m_buyCount = 0;
	public int m_fightCount = 0;

	public bool m_lastLevelFight = false;
	public SummonerData m_fightSummonerData;
	/// <summary>
	/// Battle result handed from the battle callback to OnFinishFight, which passes it on and then
	/// clears it.
	/// </summary>
	MobaBattleFinalData m_lastBattleData;

	/// <summary>
	/// Opponents from the last info reply, kept sorted by ascending rank.
	/// </summary>
	public List<FighterInfo> m_fights = new List<FighterInfo>();
	public List<Record> m_records = new List<Record>();

	// 协议注册
    public MobaAgent() {
		// All six reply handlers share the MOBA faction, so only the command id tells them apart.
		// Tapping the MOBA entry in the main city calls SendGetInfo with fresh set to false, so
		// the panel opens once the reply arrives.
		NetCore.NetDispatcher.RegisterMessage((int)MobaCmd.MobaGetInfo,(int)MsgFaction.MOBA,new NetCore.NetDispatcher.OnMessage(OnGetInfo));
		NetCore.NetDispatcher.RegisterMessage((int)MobaCmd.MobaFight, (int)MsgFaction.MOBA, new NetCore.NetDispatcher.OnMessage(OnEnterFight));
		NetCore.NetDispatcher.RegisterMessage((int)MobaCmd.MobaFightFinish, (int)MsgFaction.MOBA, new NetCore.NetDispatcher.OnMessage(OnFinishFight));
		NetCore.NetDispatcher.RegisterMessage((int)MobaCmd.MobaGetRecord, (int)MsgFaction.MOBA, new NetCore.NetDispatcher.OnMessage(OnGetRecord));
		NetCore.NetDispatcher.RegisterMessage((int)MobaCmd.MobaBuyCount, (int)MsgFaction.MOBA, new NetCore.NetDispatcher.OnMessage(OnBuyCount));
		NetCore.NetDispatcher.RegisterMessage((int)MobaCmd.MobaCheckPlayerInfo, (int)MsgFaction.MOBA, new NetCore.NetDispatcher.OnMessage(OnCheckPlayerInfo));
		MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.Moba, () => SendGetInfo());
	}

	public void SendGetInfo(bool fresh = false) {
		m_getInfoFresh = fresh;
		// Saves the current stage before the request because OnGetInfo overwrites m_curStage, so
		// both the old and the new stage are available afterwards.
		m_oldStage = m_curStage;
		JSONObject jsonObject = new JSONObject();
		Packet packet = new Packet((int)MobaCmd.MobaGetInfo, (int)MsgFaction.MOBA, jsonObject);
		MainThread.instance.net.SocketSend(packet);
	}

	public void Reset() {
		// Returns both stages to -1, the same state as a new instance.
		m_oldStage = -1;
		m_curStage = -1;
	}

	void OnGetInfo(Packet packet) {
		int code = packet.jsonObj.getInt("code");
		if (code != 0) {
			return;
		}
		JSONObject json = packet.jsonObj.getJSONObject("content");
		
		m_curStage = json.getInt("dan");
		m_score = json.getInt("integral");

		m_isStageUp = json.getInt("isAdvanced") == 1;
		m_isNewRecord = json.getInt("isNewRecord") == 1;

		m_rank = json.getInt("rank");
		m_winCount = json.getInt("winNum");
		m_buyCount = json.getInt("buyNum");
		m_fightCount = json.getInt("challengesNum");

		// The list is rebuilt, not merged: opponents missing from this reply are dropped.
		m_fights.Clear();
		JSONArray fights = json.getJSONArray("challengesInfos");
		for (int i = 0; i < fights.Count(); i++) {
			m_fights.Add(new FighterInfo(fights.getJSONObject(i)));
		}
		SortFighters();

		// A default SendGetInfo call opens the panel, while SendGetInfo(true) only refreshes a
		// panel that is already open.
		if (!m_getInfoFresh) {
			UIMobaMain.Open();
		} else {
			UIMobaMain.Fresh();
		}
	}

	/// <summary>
	/// Sorts in place by ascending rank, e.g. ranks 7, 2, 5 become 2, 5, 7. List.Sort is not
	/// stable, so opponents with equal rank may swap order.
	/// </summary>
	public void SortFighters() {
		if (m_fights != null && m_fights.Count > 0) {
			m_fights.Sort(new Comparison<FighterInfo>(CompareRanking));
		}
	}

	int CompareRanking(FighterInfo infoOne, FighterInfo infoTwo) {
		return infoOne.rank.CompareTo(infoTwo.rank);
	}

	public void SendEnterFight(long fighterId) {
		JSONObject jsonObject = new JSONObject();
		jsonObject.put("id", fighterId);
		Packet packet = new Packet((int)MobaCmd.MobaFight, (int)MsgFaction.MOBA, jsonObject);
		MainThread.instance.net.SocketSend(packet);
	}

	void OnEnterFight(Packet packet) {
		int code = packet.jsonObj.getInt("code");
		if (code != 0) {
			return;
		}

		// The parsed opponent is kept in a field because both the battle callback and
		// OnFinishFight read it after this method returns.
		m_fightSummonerData = SummonerDataParse.ParseBattle(packet.jsonObj.getJSONObject("content"));
		SummonerData summoner = GameData.instance.summoner;

		List<RoleData> lefts = new List<RoleData>();
		List<RoleData> rights = new List<RoleData>();
		// The left side is the player's battle list and the right side is the opponent's, each
		// turned into RoleData in list order.
		foreach (string uni in summoner.GetBattleList()) {
			lefts.Add(summoner.GetRoleData(uni));
		}
		foreach (string uni in m_fightSummonerData.GetBattleList()) {
			rights.Add(m_fightSummonerData.GetRoleData(uni));
		}
		// The battle starts only from RingStart's callback. When the battle ends, its result is
		// stored and reported with the opponent's dbid. If m_fightSummonerData has been cleared in
		// the meantime, it only logs an error and sends nothing.
		RingStart.Open(lefts, rights, 4, delegate() {
			LevelLogicMoba.GotoBattle(MobaConfig.Level_Id, m_fightSummonerData, delegate(bool win, MobaBattleFinalData data) {
				if (m_fightSummonerData == null) {
					Debug.LogError("对手的数据丢失");
					return;
				}
				m_lastBattleData = data;
				m_lastLevelFight = true;
				SendFinishFight(m_fightSummonerData.id.dbid, win);
			});
		}, RingStart.FightType.None);
	}

	public void SendFinishFight(long fighterId,bool win) {
		JSONObject jsonObject = new JSONObject();
		jsonObject.put("id", fighterId);
		// The outcome goes to the server as 1 for a win and 0 for a loss.
		int winInt = win ? 1 : 0;
		jsonObject.put("isWin", winInt);
		// Battle info is added to the same JSON object before the packet is built, so it is sent
		// together with the id and the result.
		LevelLogicBattle.AddBattleInfo(jsonObject);
		Packet packet = new Packet((int)MobaCmd.MobaFightFinish, (int)MsgFaction.MOBA, jsonObject);
		MainThread.instance.net.SocketSend(packet);
	}

	void OnFinishFight(Packet packet) {
		int code = packet.jsonObj.getInt("code");
		if (code != 0) {
			return;
		}

		RingScore.Cxt cxt = new RingScore.Cxt();
		JSONObject json = packet.jsonObj.getJSONObject("content");

		int stageOld = json.getInt("beforeDan");
		int stageNow = json.getInt("currentDan");
		int score = json.getInt("integral");
		bool isWin = json.getInt("isWin") == 1;

		// Rewards listed by the server come first, followed by the win or loss reward configured
		// for the stage reached after this fight. For example, two server items plus a three-item
		// config reward give five entries in that order.
		JSONArray array = json.getJSONArray("list");
		for (int i = 0; i < array.Count(); i++) {
			JSONObject item = array.getJSONObject(i);
			cxt.rewards.Add(new RingScore.ItemData(item.getInt("id").ToString(), item.getInt("nums")));
		}

		MobaStageConfig cfgCur = MobaConfig.GetStageCfg(stageNow);

		RewardData.Reward reward = RewardData.GetRewardAutoFillByID(isWin? cfgCur.fightWinRewordId:cfgCur.fightLostRewordId);
		for (int i = 0; i < reward.itemsList.Count; i++) {
			cxt.rewards.Add(new RingScore.ItemData(reward.itemsList[i].itemId, reward.itemsList[i].itemCnt));
		}
		// The score bar runs from 0 up to the integral value in the reply.
		cxt.scoreFrom = 0;
		cxt.scoreTo = score;

		cxt.lefts = new List<string>(GameData.instance.summoner.GetBattleList());
		// The opponent side is read from m_fightSummonerData, which OnEnterFight set.
		cxt.rights = new List<string>(m_fightSummonerData.GetBattleList());

		cxt.fight_mode = RingScore.OverScoreFlag.MOBA_FIGHT;
		cxt.win = isWin;
		cxt.battleData = m_lastBattleData;
        // Cleared after being handed to the score screen, so a later result never shows this
        // fight's data.
        m_lastBattleData = null;

        // When the score screen ends, nothing happens if the player is already in the main city or
        // a room change is under way; otherwise ChangeZhucheng(null) is called.
        cxt.onEnd = () => {
            if (MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
            {
                Debuger.LogError("回城中，不弹出界面");
                return;
            }
            MainThread.instance.ChangeZhucheng(null);
        };

        RingScore.Open(cxt);
	}

	public void SendGetRecord() {
		JSONObject jsonObject = new JSONObject();
		Packet packet = new Packet((int)MobaCmd.MobaGetRecord, (int)MsgFaction.MOBA, jsonObject);
		MainThread.instance.net.SocketSend(packet);
	}

	void OnGetRecord(Packet packet) {
		int code = packet.jsonObj.getInt("code");
		if (code != 0) {
			return;
		}

		m_records.Clear();
		JSONArray array = packet.jsonObj.getJSONArray("content");
		for (int i = 0; i < array.Count(); i++) {
			m_records.Add(new Record(array.getJSONObject(i)));
		}
		// Sorts newest first by Ticks: the comparer returns -1 when r1 is later, so ticks 100,
		// 300, 200 become 300, 200, 100.
		m_records.Sort(delegate(Record r1, Record r2) {
			return r1.time.Ticks == r2.time.Ticks ? 0 : r1.time.Ticks > r2.time.Ticks ? -1 : 1; 
		});

		// Outside the main city, the records are stored but no panel opens and the new-record flag
		// stays set.
		if (MainThread.instance.IsMainCity()) {
			m_isNewRecord = false;
			UIMobaMain.Fresh();
			UIMobaRecord.Open();
		}
	}

	public void SendBuyCount() {
		JSONObject jsonObject = new JSONObject();
		Packet packet = new Packet((int)MobaCmd.MobaBuyCount, (int)MsgFaction.MOBA, jsonObject);
		MainThread.instance.net.SocketSend(packet);
	}

	void OnBuyCount(Packet packet) {
		int code = packet.jsonObj.getInt("code");
		if (code != 0) {
			return;
		}

		bool result = packet.jsonObj.getBoolean("content");

		if (result) {
			// A successful purchase adds one to both counters locally instead of requesting the
			// info again.
			m_buyCount++;
			m_fightCount++;
			NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("购买次数成功"), 0f);
			UIMobaMain.Fresh();
		} else {
			NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("购买次数失败"), 0f);
		}
	}

	public void SendCheckPlayerInfo(PlayerInfo info) {
		// Always passes the Moba robot type, whatever info.type holds.
		SendCheckPlayerInfo(info.id, SummonerDataParse.RobotType.Moba);
	}

	public void SendCheckPlayerInfo(long id, SummonerDataParse.RobotType robotType = SummonerDataParse.RobotType.Moba) {
		// Positive ids go to the friend agent's player lookup. Zero or negative ids go to the MOBA
		// request, whose reply OnCheckPlayerInfo flags as a robot.
		if (id > 0) {
			NGUIManager.instance.friendAgent.SendGetPlayInfoById(id);
		} else {
			JSONObject json = new JSONObject();
			json.put("id", id);
			json.put("type", (int)robotType);
			Packet packet = new Packet((int)MobaCmd.MobaCheckPlayerInfo, (int)MsgFaction.MOBA, json);
			MainThread.instance.net.SocketSend(packet);
		}
	}

	void OnCheckPlayerInfo(Packet packet) {
		int code = packet.jsonObj.getInt("code");
		if (code != 0) {
			return;
		}

		SummonerData data = SummonerDataParse.ParseSummonerBattle(packet.jsonObj.getJSONObject("content"));
        data.m_isRobot = true;
		UIPlayerInfoPanel.Open(data,false);
	}

	/// <summary>
	/// Fields shared by opponent, record and ranking entries; the server's uuid is stored as id.
	/// </summary>
	public class PlayerInfo {
		public long id;
		public int type;
		public PlayerInfo(JSONObject json) {
			type = json.getInt("type");
			id = json.getLong("uuid");
		}
	}

	public class FighterInfo : PlayerInfo {
		public List<string> heros = new List<string>();
		public int fight;
		public string name;
		public int rank;

		public FighterInfo(JSONObject json) : base(json) {
			fight = json.getInt("maxFight");
			name = json.getString("name");
			rank = 0;
			rank = json.getInt("rank");

			// The hero list starts with currentHero, then adds each non-empty secondHero entry, so
			// currentHero a with secondHero [b, empty, c] gives a, b, c. If currentHero is empty
			// while secondHero is not, it logs an error and the list stays empty, though fight,
			// name and rank are already set.
			string hero = json.getString("currentHero");
			if (!string.IsNullOrEmpty(hero)) {
				heros.Add(hero);
			}

			JSONArray array = json.getJSONArray("secondHero");
			if (array.Count() != 0 && heros.Count == 0) {
				Debug.LogError("主战英雄不存在，而备战战英雄存在");
				return;
			}

			for (int i = 0; i < array.Count(); i++) {
				hero = array.getString(i);
				if (string.IsNullOrEmpty(hero)) {
					Debug.LogError("备战英雄取到空");
					continue;
				}
				heros.Add(hero);
			}
		}
	}

	public class Record : PlayerInfo {
		public DateTime time;
		public bool win;
		public int lv;
		public string name;
		public string iconId;
		public Record(JSONObject json) : base(json) {
			win = json.getInt("isWin") == 1;
			lv = json.getInt("lv");
			name = json.getString("name");
			// The date is converted with UIHelper.JavaTicks2DateTime, and OnGetRecord sorts
			// records by the resulting Ticks.
			time = UIHelper.JavaTicks2DateTime(json.getLong("date"));
			iconId = json.getString("iconId");
		}
	}

	public class RankInfo : PlayerInfo {
		public List<string> heros = new List<string>();

		public int score;
		public string name;
		public int rank;

		/// <summary>
		/// Follows the same hero-list rules as FighterInfo, but score and rank come from the
		/// integral and ranking keys.
		/// </summary>
		public RankInfo(JSONObject json) : base(json) {
			score = json.getInt("integral");
			name = json.getString("name");
			rank = json.getInt("ranking");

			string hero = json.getString("currentHero");
			if (!string.IsNullOrEmpty(hero)) {
				heros.Add(hero);
			}

			JSONArray array = json.getJSONArray("secondHero");
			if (array.Count() != 0 && heros.Count == 0) {
				Debug.LogError("主战英雄不存在，而备战战英雄存在");
				return;
			}

			for (int i = 0; i < array.Count(); i++) {
				hero = array.getString(i);
				if (string.IsNullOrEmpty(hero)) {
					Debug.LogError("备战英雄取到空");
					continue;
				}
				heros.Add(hero);
			}
		}
	}
}
