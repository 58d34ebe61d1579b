/*
 * Drives the client side of 超神之路: it keeps per-difficulty progress from the server, sends info,
 * start, wave-end and sweep requests in message group 34, and turns the replies into scene changes
 * and reward panels. A run flows NextWave → SendStartHard → OnStartHard → NextWave → level change,
 * then SendWaveEnd → OnWaveEnd. The reward panel's callbacks then either call NextWave again or
 * return to the main city. m_curHard selects the progress entry that GetCur, wave-end handling and
 * buff setup all read. Before the first level is entered from the main city, the real role data
 * and battle list are saved; a go-back-to-city event handler restores them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CE;

/// <summary>
/// 超神之路管理器
/// </summary>
public class CSZLAgentNew
{
	/// <summary>
	/// Per-difficulty progress keyed by CSZLHardInfo.hard, rebuilt from scratch on every info
	/// reply.
	/// </summary>
	private Dictionary<int, CSZLHardInfo> m_hardInfos = new Dictionary<int, CSZLHardInfo>();

	/// <summary>
	/// 奖励信息
	/// </summary>
	private Dictionary<int, Dictionary<int, CSZLSmallWaveRewardInfo>> m_rewards = new Dictionary<int, Dictionary<int, CSZLSmallWaveRewardInfo>>();

	/// <summary>
	/// 当前小关(用于记录结算界面)
	/// </summary>
	private int m_curSmallWave = 5;

	/// <summary>
	/// 保存进入关卡时 真实的角色数据 和 各英雄的出战位置
	/// 开始进入的时候 标记true  当后续关卡跳转在主城的时候 说明还是在超神关卡里面(角色信息和实际的不一样) 结束超神之路非主城 重置为false 在前往主城会回复数据
	/// </summary>
	private RoleData m_oldRoleRata;
	/// <summary>
	/// Battle list saved together with m_oldRoleRata in NextWave and restored together with it in
	/// the go-back-to-city handler.
	/// </summary>
	private List<string> m_oldChooseList;

	/// <summary>
	/// 当前难度
	/// </summary>
	private int m_curHard = 0;

	/// <summary>
	/// Captured from AutoPlayManage each time a wave end is sent; cleared by Reset.
	/// </summary>
	private bool m_isAutoPlay = false;

	public bool m_lastLevelFight = false;
	public bool IsAutoPlay { get { return m_isAutoPlay; } }
	/// <summary>
	/// Clears only the auto-play and last-level flags; progress, rewards and saved role data are
	/// kept.
	/// </summary>
	public void Reset()
	{
		m_isAutoPlay = false;
		m_lastLevelFight = false;
	}

	public CSZLAgentNew()
	{
		// Each handler pairs with a sender below that uses the same first id in group 34: 1 info,
		// 3 start, 4 wave end, 6 sweep.
		NetCore.NetDispatcher.RegisterMessage(1, 34, OnGetInfo);
		NetCore.NetDispatcher.RegisterMessage(3, 34, OnStartHard);
		NetCore.NetDispatcher.RegisterMessage(4, 34, OnWaveEnd);
		NetCore.NetDispatcher.RegisterMessage(6, 34, OnSaoDang);

		// Restores the snapshot taken in NextWave and nulls it, so a later go-back event changes
		// nothing; the handler always returns true.
		CE.GlobalEventSet.SubscribeEvent(CE.eEventType.guide_playerGobackCity_pre, (e)=>
		{
			if(m_oldRoleRata != null)
			{
				GameData.instance.summoner.roleData = m_oldRoleRata;
				GameData.instance.summoner.SetBattleList(m_oldChooseList);
				m_oldRoleRata = null;
			}
			return true;
		}, -1);
	}

	#region 消息
	public void SendGetInfo()
	{
		JSONObject content = new JSONObject();

		MainThread.instance.net.SocketSend(new Packet(1, 34, content));
	}
	private void OnGetInfo(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		// A non-zero code drops the reply without touching any state; every handler here follows
		// this pattern.
		if (code != 0)
		{
			return;
		}

		var content = packet.jsonObj.getJSONObject("content");

		var levels = content.getJSONArray("levels");
		// Clearing first means a difficulty missing from the reply also disappears from GetInfo.
		m_hardInfos.Clear();
		for (int i = 0; i < levels.Count(); i++)
		{
			CSZLHardInfo info = new CSZLHardInfo(levels.getJSONObject(i));
			m_hardInfos[info.hard] = info;
		}
		CSZLMain.Open();
	}

	private void SendStartHard(int hard)
	{
		JSONObject content = new JSONObject();
		content.put("difficulty", hard);

		MainThread.instance.net.SocketSend(new Packet(3, 34, content));
	}
	private void OnStartHard(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if (code != 0)
		{
			return;
		}

		var content = packet.jsonObj.getJSONObject("content");
		int hard = content.getInt("difficulty");
		var info = GetInfo(hard);
		if (info == null)
		{
			Debuger.LogError(string.Format("超神之路进入的时候逻辑错误 难度为:{0} 层数:{1}", hard, info != null ? info.wave : 0));
			return;
		}
		// A fresh start resets the wave to 1 and takes the room from the reply. It then re-enters
		// NextWave to load that room.
		info.wave = 1;
		info.roomId = content.getInt("roomId");

		NextWave(hard);
	}

	/// <summary>
	/// 布阵界面挑战调用
	/// </summary>
	public void SendWaveEnd(bool win, int smallWave)
	{
		var info = GetCur();
		// Captured before sending because OnWaveEnd uses m_curSmallWave as the panel's end small
		// stage.
		m_isAutoPlay = AutoPlayManage.instance.IsAutoPlay();
		m_curSmallWave = smallWave;
		// Stores the main hero and the current hp of each role the battle logic returns.
		// SetHeroBloodAndBuffs reads these values back when the next wave starts.
		info.SetMainHero(MainThread.instance.roleManager.battlePlayer.m_initPrototypeId);
		var heros = MainThread.instance.roleManager.battlePlayer.m_battleTeam.battleLogic.GetRoles();
		foreach (var hero in heros)
		{
			info.SetHero(hero.m_initPrototypeId, hero.hp);
		}

		JSONObject content = new JSONObject();
		content.put("isWin", win);
		content.put("wave", info.wave);
		content.put("smallWave", smallWave);
		content.put("heroInfo", info.HerosToString());
		content.put("fightState", info.HunZhiBuffsToString());
		content.put("soulVal", (int)info.hunZhi);
		content.put("difficulty", m_curHard);
		content.put("roomId", info.roomId);	//Room
		LevelLogicBattle.AddBattleInfo(content);	// 记录自动战斗 的层 小关 Room

		MainThread.instance.net.SocketSend(new Packet(4, 34, content));
	}
	private void OnWaveEnd(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if (code != 0)
		{
			return;
		}

		var content = packet.jsonObj.getJSONObject("content");
		int hard = content.getInt("difficulty");
		if (m_curHard != hard)
		{
			Debuger.LogError(string.Format("逻辑错误 m_curHard:{0} hard:{1}", m_curHard, hard));
		}
		var info = GetCur();
		CSZLReward2.Cxt cxt = new CSZLReward2.Cxt();
		// Wave numbers for the panel are read before the increment below. For example, ending wave
		// 2 with over false shows wave 2, while info.wave becomes 3.
		cxt.beginWave = info.wave;
		cxt.endWave = info.wave;
		cxt.endSmallWave = m_curSmallWave;
		info.over = content.getBoolean("over");
		info.win = content.getBoolean("win");
		if (!info.over)
		{
			info.wave++;
			info.roomId = content.getInt("roomId");
		}

		var rewards = content.getJSONArray("rewards");
		// Rewards are replaced, not merged, and grouped as wave → smallWave; GetReward reads this
		// map.
		m_rewards.Clear();
		for (int i = 0; i < rewards.Count(); i++)
		{
			var it = rewards.getJSONObject(i);
			CSZLSmallWaveRewardInfo reward = new CSZLSmallWaveRewardInfo();
			reward.wave = it.getInt("wave");
			reward.smallWave = it.getInt("smallWave");
			reward.reward = CostMaterial.Parse(it.getJSONArray("itemList"));
			m_rewards.GetNewIfNo(reward.wave)[reward.smallWave] = reward;
		}

		// In the main city or during a scene change the button only logs. After the last wave it
		// returns to the city; otherwise it starts the next wave of the current difficulty.
		cxt.onFight = () =>
		{
			if (MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
			{
				Debuger.LogError("领完奖励后在主城，扔请求继续打");
			}
			else if (info.over)
			{
				Debuger.LogError("打完最后一波，扔请求继续打");
				MainThread.instance.ChangeZhucheng();
			}
			else
			{
				NextWave(GetCur().hard);
			}
		};
		cxt.onLeave = () =>
		{
			if (MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
			{
				Debuger.LogError("领完奖励后在主城，扔请求继续打2");
			}
			else
			{
				MainThread.instance.ChangeZhucheng();
			}
		};
		CSZLReward2.Open(cxt);
	}

	/// <summary>
	/// 扫荡请求
	/// </summary>
	public void SaoDang(int hard)
	{
		// Sweeping makes this difficulty current as soon as the request is sent.
		m_curHard = hard;
		JSONObject content = new JSONObject();
		content.put("difficulty", hard);
		MainThread.instance.net.SocketSend(new Packet(6, 34, content));
	}

	private void OnSaoDang(Packet packet)
	{
		int code = packet.jsonObj.getInt("code");
		if (code != 0)
		{
			return;
		}

		var content = packet.jsonObj.getJSONObject("content");
		int hard = content.getInt("difficulty");
		var info = GetInfo(hard);
		// A sweep marks the difficulty finished and won, and leaves its wave as it was.
		info.over = true;
		info.win = true;
		var rewards = content.getJSONArray("rewards");
		m_rewards.Clear();
		for (int i = 0; i < rewards.Count(); i++)
		{
			var it = rewards.getJSONObject(i);
			CSZLSmallWaveRewardInfo reward = new CSZLSmallWaveRewardInfo();
			reward.wave = it.getInt("wave");
			reward.smallWave = it.getInt("smallWave");
			reward.reward = CostMaterial.Parse(it.getJSONArray("itemList"));
			m_rewards.GetNewIfNo(reward.wave)[reward.smallWave] = reward;
		}

		// The panel spans from the stored wave, clamped to at least 1, up to wave 3, small stage
		// 5. Both buttons only refresh the main panel.
		CSZLReward2.Open(new CSZLReward2.Cxt()
		{
			beginWave = Mathf.Max(info.wave, 1),
			endWave = 3,
			endSmallWave = 5,
			onFight = () => {
				// 扫荡结算 不提供 立刻挑战功能
				Debuger.LogError("逻辑错误，扫荡不能点击立即挑战");
				CSZLMain.Fresh();
			},
			onLeave = () => {
				CSZLMain.Fresh();
			}
		});
	}
	#endregion
	#region 逻辑
	/// <summary>
	/// 获取某难度
	/// </summary>
	public CSZLHardInfo GetInfo(int hard)
	{
		return m_hardInfos.Get(hard);
	}
	/// <summary>
	/// Walks difficulties 1..TopOpenHard and picks the first one not over; if that one is locked,
	/// the search stops. With no pick it falls back to difficulty 1. E.g. 1 over, 2 open → 2; 1
	/// over, 2 locked → 1.
	/// </summary>
	public CSZLHardInfo GetDefault()
	{
		CSZLHardInfo defaultSelectHard = null;
		for (int i = 1, count = CSZLHardConfig.TopOpenHard; i <= count; ++i)
		{
			var info = GetInfo(i);
			if (info.over)
				continue;
			if (info.IsLock)
				break;
			defaultSelectHard = info;
			break;
		}
		if (defaultSelectHard == null)
		{
			defaultSelectHard = GetInfo(1);
		}
		return defaultSelectHard;
	}
	public CSZLHardInfo GetCur()
	{
		return GetInfo(m_curHard);
	}
	public void NextWave(int hard)
	{
		var info = GetInfo(hard);
		// Finished or locked difficulties are refused with a log.
		if (info.IsLock || info.over)
		{
			Debuger.LogError(string.Format("结束或者锁定状态下不可以挑战，难度:{0}", hard));
			return;
		}
		if (info.IsFighting == false)
		{
			SendStartHard(hard);
			return;
		}

		m_curHard = hard;
		// The snapshot is taken only when leaving the main city, so later waves entered from a
		// level keep the original data.
		if (MainThread.instance.IsMainCity())
		{
			m_lastLevelFight = true;
			m_oldRoleRata = GameData.instance.summoner.roleData;
			m_oldChooseList = GameData.instance.summoner.GetBattleList();
		}

        CSZLRoomConfig roomCfg = info.RoomCfg;
		MainThread.instance.sceneChange.ChangeLevel(roomCfg.roomId);
	}
	/// <summary>
	/// 进入战斗前设置血量和buff
	/// </summary>
	public void SetHeroBloodAndBuffs(BaseRole role)
	{
		var info = GetCur();
		var hero = info.FindHeroByRoleId(role.m_initPrototypeId);
		if (hero == null)
		{
			Debuger.LogError(string.Format("超神之路 换人时 找不到上阵英雄：{0}", role.m_initPrototypeId));
			return;
		}
		int maxHp = role.max_hp;
		// -1 means full hp; any stored value is capped at max_hp, e.g. 1200 stored with max_hp
		// 1000 gives 1000.
		if (hero.blood == -1)
		{
			role.hp = maxHp;
		}
		else
		{
			role.hp = hero.blood <= maxHp ? hero.blood : maxHp;
		}

		UpdateHunZhiBuff(role);
	}
	
	/// <summary>
	/// 魂值状态 和 buff运算
	/// </summary>
	public void UpdateHunZhiBuff(BaseRole role)
	{
		// Reconciles the role's buffs with the difficulty's active 魂值 states. Each config that has
		// a buffId is checked against the active set and against the role's buffs, keyed by
		// prototype id.
		var info = GetCur();
		Dictionary<CSZLHunZhiConfig, bool> hunZhiBuffs = new Dictionary<CSZLHunZhiConfig, bool>();
		foreach(var hun in info.hunZhiBuffs.Values)
		{
			hunZhiBuffs[hun] = true;
		}
		
		var buffs = role.buffAgent.GetBuffs();
		Dictionary<string, Buff> roleBuffs = new Dictionary<string, Buff>();
		foreach(var buff in buffs)
		{
			roleBuffs[buff.prototype.id] = buff;
		}
		
		foreach(var it in CSZLConfigNew.hunZhiCfgs.Values)
		{
			if (string.IsNullOrEmpty(it.buffId))
				continue;
			Buff buff;
			if (!roleBuffs.TryGetValue(it.buffId, out buff))
			{
				buff = null;
			}
			
			bool find;
			bool canUse = hunZhiBuffs.TryGetValue(it, out find);
			// An entry flips from true to false once it is handled in this pass, so meeting the
			// same config again logs instead of creating a second buff.
			if (canUse && find == false)
			{
				Debuger.LogError("超神之路魂值状态表里有重复的状态id 找张三" + it.buffId);
			}
			else if (buff == null && canUse)
			{
				var prototype = MainThread.instance.buffManager.GetBuffPrototype(it.buffId);
				// Prototypes of type 增减血 are not created, but the config is still marked as
				// handled.
				if (prototype != null && prototype.type != "增减血")
				{
					role.buffAgent.CreateAndBuffTemp(it.buffId, null);
				}
				hunZhiBuffs[it] = false;
			}
			else if (buff != null && canUse == false)
			{
				// BuffChangeHp instances stay on the role even when their state is inactive.
				if (buff is BuffChangeHp)
					continue;
				role.buffAgent.RemoveBuff(buff, false);
			}
			else if (buff != null && canUse)
			{
			}
		}
	}
	#endregion

	#region 奖励
	public CSZLSmallWaveRewardInfo GetReward(int idx)
	{
		// Maps a flat index to wave and small stage, 5 per wave: idx 7 → wave 2, small 3; idx 0 →
		// wave 1, small 1.
		return GetReward(idx / CSZLWaveConfig.smallWaveCount + 1, idx % CSZLWaveConfig.smallWaveCount + 1);
	}
	public CSZLSmallWaveRewardInfo GetReward(int wave, int smallwave)
	{
		// Null when the last reward reply had nothing for this wave.
		var waveInfo = m_rewards.Get(wave);
		if (waveInfo == null)
			return null;
		return waveInfo.Get(smallwave);
	}
	#endregion
}
