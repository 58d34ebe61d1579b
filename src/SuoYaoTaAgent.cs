/*
 * Tracks one player's tower run: layer, soul value, fatigue, boss kills per battle and picked-up
 * items. The constructor registers handlers for two server replies. The reply to SendGetSYTInfo
 * fills the state and opens the main panel. The reply to SendBattleResult refreshes the same
 * state, merges the battle's pickups, and then either opens the end panel or starts the next
 * battle. During a battle, AddSoul raises the soul value and can fire a boss-creation callback,
 * and AddBossNum spends one soul threshold per boss.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;


public class SuoYaoTaAgent {
	/// <summary>
	/// Set when AddSoul fires the boss-creation callback; it blocks further calls until AddBossNum
	/// or SetBossNum clears it.
	/// </summary>
	bool m_isCreateBoss;
	private ObscuredInt m_layerNum = 0;	//层数
	private string m_roomId = string.Empty;
	private ObscuredInt m_soulNum = 0;	//魂值
	/// <summary>
	/// Soul value from the last server reply; SetBattleEnd puts m_soulNum back to it.
	/// </summary>
	private ObscuredInt m_lastSoulNum = 0;
	private ObscuredInt m_maxSoulNum = 0;	//最大魂值

	private ObscuredInt m_curBossNum = 0;	//当前boss杀死数量
	private ObscuredInt m_bossNumLimit = 0;	//boss数量上限
	private ObscuredInt m_tirNum = 0;	//疲劳值
	/// <summary>
	/// Run total of item id to count, merged from RoleDropManage after each accepted battle result.
	/// </summary>
	private Dictionary<string, int> m_lastPickItems = new Dictionary<string, int>();
	public SuoYaoTaConfig.RoleLevelDropData m_levelDropInfo;

	public SuoYaoTaAgent()
	{
		NetCore.NetDispatcher.RegisterMessage(18, 7, ReceiveGetSYTInfo);
		NetCore.NetDispatcher.RegisterMessage(19, 7, ReceiveBattleResult);
	}

	public int LayerNum{
		get{return m_layerNum;}
	}

	public void SetBossNum(int num)
	{
		// StartBattle calls this with 0 before each battle, so the kill count and the callback
		// flag start fresh per battle.
		m_curBossNum = 0;
		m_isCreateBoss = false;
		m_bossNumLimit = num;
	}

	/// <summary>
	/// Spends one threshold of soul per boss. For example, soul 130, max 100, limit 2 and kills 0
	/// become soul 30, kills 1, and it returns true.
	/// </summary>
	public bool AddBossNum()
	{
		if (m_soulNum >= m_maxSoulNum && m_curBossNum < m_bossNumLimit)
		{
			m_soulNum -= m_maxSoulNum;
			m_curBossNum++;
			m_isCreateBoss = false;
			return true;
		}
		return false;
	}

	public bool HasBossNum()
	{
		if (m_soulNum >= m_maxSoulNum && m_curBossNum < m_bossNumLimit)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fraction of the threshold filled, capped at 1; soul 45 of max 60 gives 0.75.
	/// </summary>
	public float SoulPrecent{
		get{
			if (m_soulNum > m_maxSoulNum)
				return 1;
			return (float)m_soulNum / m_maxSoulNum;
		}
	}

	public int AddSoul(int soulNum, System.Action creatBossEvent = null)
	{
		// Scales the gain down by fatigue. With MaxTiredNum 100 and fatigue 25, a gain of 10
		// becomes (int)(10*0.75)=7; a result of 0 or less is raised to 1.
		int ret = (int)(soulNum * (1- (float)m_tirNum / SuoYaoTaConfig.MaxTiredNum));
		if (ret <= 0)
			ret = 1;

		m_soulNum += ret;
		// The callback fires only if one was supplied, and only once while the flag stays set,
		// even if soul keeps rising.
		if (m_soulNum >= m_maxSoulNum && m_curBossNum < m_bossNumLimit && !m_isCreateBoss && creatBossEvent != null)
		{
			m_isCreateBoss = true;
			creatBossEvent.Invoke();
		}

		return ret;
	}

	public string TiredPercentText{
		get{
			// Truncated, not rounded: fatigue 2 of 3 shows 66%.
			float val = ((float)m_tirNum / SuoYaoTaConfig.MaxTiredNum) * 100;
			return string.Format("{0}%", (int)val);
		}
	}

	public int TiredValue{
		get{return m_tirNum;}
	}


	public void ClearPickItems()
	{
		m_lastPickItems.Clear();
	}

	/// <summary>
	/// With zero or one item, this returns the stored dictionary itself; otherwise it returns a new
	/// sorted one.
	/// </summary>
	public Dictionary<string, int> GetResultPickItems()
	{
		if (m_lastPickItems.Count <= 1)
			return m_lastPickItems;
		
		return SortPickItems(m_lastPickItems);
	}

	public void AddPickItems()
	{
		var itemDic = RoleDropManage.GetPickUpItems();
		foreach (var kv in itemDic)
		{
			if (m_lastPickItems.ContainsKey(kv.Key))
				m_lastPickItems[kv.Key] += kv.Value;
			else
				m_lastPickItems.Add(kv.Key, kv.Value);
		}
	}

	/// <summary>
	/// Rebuilds the map by adding keys in the sorted order; callers enumerate the result to lay out
	/// icons.
	/// </summary>
	private Dictionary<string, int> SortPickItems(Dictionary<string,int> itemsMap)
	{
		List<string> itemIdList = new List<string>();
		foreach(var kv in itemsMap)
		{
			itemIdList.Add(kv.Key);
		}

		itemIdList.Sort(CompareWithItemOrder);

		Dictionary<string, int> ret = new Dictionary<string,int>();

		for (int i = 0; i < itemIdList.Count; ++i)
		{
			string itemId = itemIdList[i];
			int nums = 0;
			if (itemsMap.TryGetValue(itemId, out nums))
			{
				ret.Add(itemId, nums);
			}
		}

		return ret;
	}

	/// <summary>
	/// Sorts by the tower item order, with ties broken by comparing the id strings.
	/// </summary>
	private int CompareWithItemOrder(string a, string b)
	{
		int aIndex = ItemTypeLoad.GetOrderSuoYaoTa(a);
		int bIndex = ItemTypeLoad.GetOrderSuoYaoTa(b);

		if (aIndex == bIndex)
			return a.CompareTo(b);

		return aIndex.CompareTo(bIndex);
	}

	/// <summary>
	/// Run total plus the current battle's pickups, built in a copy so that m_lastPickItems stays
	/// unchanged.
	/// </summary>
	public Dictionary<string, int> GetCurrentPickItems()
	{
		Dictionary<string, int> currentItemMap = new Dictionary<string, int>();

		foreach (var kv in m_lastPickItems)
		{
			currentItemMap.Add(kv.Key, kv.Value);
		}

		var itemDic = RoleDropManage.GetPickUpItems();
		foreach (var kv in itemDic)
		{
			if (currentItemMap.ContainsKey(kv.Key))
				currentItemMap[kv.Key] += kv.Value;
			else
				currentItemMap.Add(kv.Key, kv.Value);
		}

		if (currentItemMap.Count <= 1)
			return currentItemMap;

		return SortPickItems(currentItemMap);
	}

	public bool HasFinished()
	{
		if (m_tirNum >= SuoYaoTaConfig.MaxTiredNum)
			return true;

		return false;
	}

	public void Reset()
	{
		ClearPickItems();
	}

	public void SendGetSYTInfo()
	{
		JSONObject obj = new JSONObject();
		MainThread.instance.net.SocketSend(new Packet(18, 7, obj));
	}

	private void ReceiveGetSYTInfo(Packet packet)
	{
		// State changes only on code 0 with a non-empty body; any other reply is ignored.
		int result = packet.jsonObj.getInt("code");
		if (result == 0 && packet.jsonObj.Count()>0)
		{
			var jsonContent = packet.jsonObj.getJSONObject("content");

			m_roomId = jsonContent.getString("barrierId");
			m_layerNum = jsonContent.getInt("cengId");
			m_soulNum = jsonContent.getInt("soulNum");
			m_tirNum = jsonContent.getInt("tirNum");
			m_lastSoulNum = m_soulNum;

			// Threshold for the new layer; this is 0 when the config has no entry for it.
			m_maxSoulNum = SuoYaoTaConfig.GetMaxSoulNum(m_layerNum);

			// Null when no level range in the config matches the summoner level.
			m_levelDropInfo = SuoYaoTaConfig.GetLevelDropData(m_layerNum, GameData.instance.summoner.level);
			SuoYaoTaMain.Open();
		}
	}

	public void SendBattleResult()
	{
		JSONObject obj = new JSONObject();
		JSONArray dropArry = new JSONArray();
		obj.put("drops", dropArry);
		var itemMap = RoleDropManage.GetPickUpItems();
		foreach (var kv in itemMap)
		{
			JSONObject jsonItem = new JSONObject();
			jsonItem.put("id", kv.Key);
			jsonItem.put("nums", kv.Value);
			dropArry.put(jsonItem);
		}
		LevelLogicRecord.instance.AddBattleInfo(obj);

		// Sends this battle's kill count and the soul left after the AddBossNum subtractions.
		obj.put("bossKill", m_curBossNum);
		obj.put("soulNum", m_soulNum);
		MainThread.instance.net.SocketSend(new Packet(19, 7, obj));
	}

	private void ReceiveBattleResult(Packet packet)
	{
		int result = packet.jsonObj.getInt("code");
		if (result == 0 && packet.jsonObj.Count() > 0)
		{
			var jsonContent = packet.jsonObj.getJSONObject("content");

			m_roomId = jsonContent.getString("barrierId");
			m_layerNum = jsonContent.getInt("cengId");
			m_soulNum = jsonContent.getInt("soulNum");
			m_tirNum = jsonContent.getInt("tirNum");
			m_lastSoulNum = m_soulNum;

			m_maxSoulNum = SuoYaoTaConfig.GetMaxSoulNum(m_layerNum);

			m_levelDropInfo = SuoYaoTaConfig.GetLevelDropData(m_layerNum, GameData.instance.summoner.level);

			// Pickups join the run total only once the server accepts the result.
			AddPickItems();

			// Uses the fatigue just received: at the limit the end panel opens, otherwise the next
			// battle starts at once.
			if (HasFinished())
			{
				SuoYaoTaEnd.Open();
			}
			else
			{
				StartBattle();
			}
		}
	}

	public void SetBattleEnd()
	{
		// Discards soul gained since the last server reply and shows the end panel without
		// reporting to the server.
		m_soulNum = m_lastSoulNum;
		SuoYaoTaEnd.Open();
	}

	public void StartBattle()
	{
		if (HasFinished())
		{
			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("你的疲劳值已满，今天无法再进入"), 0);
			return;
		}

		SetBossNum(0);

		// The room id comes from the last server reply.
		MainThread.instance.sceneChange.ChangeLevel(m_roomId, null);
	}
}
