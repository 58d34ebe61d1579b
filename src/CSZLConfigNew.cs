/*
 * Holds the static 超神之路 configuration tables and fills them from six CSV files in Init, clearing
 * and refilling each table row by row. Difficulty, wave and small-stage rows whose key reads as -1
 * are logged and skipped. Nested tables are grouped hard → wave → smallWave, and a repeated key
 * overwrites the earlier row. Init also derives TopOpenHard, the highest open difficulty, and
 * huiZhiLevelMax, the highest state level. The accessors are lookups that log when an outer level
 * is absent, plus VIP sweep checks that cache the lowest qualifying VIP level per difficulty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Csv;

#region 配置
/// <summary>
/// 超神之路 难度配置
/// </summary>
public class CSZLHardConfig
{
	public int hard;				// 难度
	public bool open;				// 是否开启
	public string name;				// 难度名字
	public string icon;				// 难度图片
	public string icon2;			// 难度图片2（半透明）

	public const int waveCount = 3;

	/// <summary>
	/// Raised in Init to the largest hard of any open row; GetDefault iterates difficulties up to
	/// it.
	/// </summary>
	public static int TopOpenHard = 0;
}
/// <summary>
/// 超神之路 波配置
/// </summary>
public class CSZLWaveConfig
{
	/// <summary>
	/// Small stages per wave; CSZLAgentNew.GetReward divides flat reward indexes by it.
	/// </summary>
	public const int smallWaveCount = 5;
	public int hard;				// 难度
	public int wave;				// 波数
	public int isBoss;				// 是否为boss
	public int levelGroupId;		// 关卡
	public string hardRate;			// 倍率表达式(仅显示)
	public float fightRate;			// 战力倍率(关卡的怪立刻乘以这个数)
	public List<CostMaterial> showRewards;	// 奖励展示
}
/// <summary>
/// 超神之路 小关配置
/// </summary>
public class CSZLSmallWaveConfig
{
	public int hard;				// 难度
	public int wave;				// 波数
	public int smallWave;			// 小关
	public string rewardId;			// 本次小关奖励
	public string firstRewardId;	// 一次性奖励
}
/// <summary>
/// 超神之路 房间配置
/// </summary>
public class CSZLRoomConfig
{
	public int id;                // 房间编号
	public int groupId;             // 组编号
	public string roomId;              // 关卡Id
}
/// <summary>
/// 超神之路 魂值状态配置
/// </summary>
public class CSZLHunZhiConfig
{
	/// <summary>
	/// Raised in Init to the largest GetLevel among the loaded state rows.
	/// </summary>
	public static int huiZhiLevelMax = 0;
	public string id;				// 状态id 末位为等级
	public int type;				// 类型 目前策划说1，2，3，这是类型id
	public string buffId;			// 状态buff
	public string nextId;			// 下一个状态id
	public int spendHunZhi;			// 消耗的魂值
	public string icon;				// 图标
	public int GetLevel()
	{
		// The last decimal digit of the id is the level, e.g. id "2013" → 3; int.Parse throws on
		// an id that is not a number.
		int idLv = int.Parse(id);
		return idLv % 10;
	}
}
/// <summary>
/// 超神之路 掉落配置
/// </summary>
public class CSZLMonsterConfig
{
	public string mstId;			// 怪物id
	public int hunZhi;				// 掉落的魂值
}
#endregion

public class CSZLConfigNew
{
	public const string ITEM_ID = "30209";				// 物品id

	public static Dictionary<int, CSZLHardConfig> hardCfgs = new Dictionary<int, CSZLHardConfig>();
	public static Dictionary<int, Dictionary<int, CSZLWaveConfig>> waveCfgs = new Dictionary<int, Dictionary<int, CSZLWaveConfig>>();
	public static Dictionary<int, Dictionary<int, Dictionary<int, CSZLSmallWaveConfig>>> smallWaveCfgs = new Dictionary<int, Dictionary<int, Dictionary<int, CSZLSmallWaveConfig>>>();
	public static Dictionary<int, CSZLRoomConfig> roomCfgs = new Dictionary<int, CSZLRoomConfig>();
	public static Dictionary<string, CSZLHunZhiConfig> hunZhiCfgs = new Dictionary<string, CSZLHunZhiConfig>();
	public static Dictionary<string, CSZLMonsterConfig> monsterCfgs = new Dictionary<string, CSZLMonsterConfig>();
	/// <summary>
	/// Cache for GetSaodangVipNeed keyed by difficulty; Init clears it.
	/// </summary>
	public static Dictionary<int, int> vipSaoDang = new Dictionary<int, int>();

	public static void Init()
	{
		var csvFile = new CsvReader();

		int index = 0;

		vipSaoDang.Clear();

		hardCfgs.Clear();
		csvFile.LoadURL("Data/Config/chaoshenzhilu/chaoshenswitch.csv", ',', false, true);
		for (int i = 0; i < csvFile.getYCount(); i++)
		{
			index = 0;
			CSZLHardConfig wave = new CSZLHardConfig();
			wave.hard = csvFile.getInt(i, index++, -1);
			// -1 is the fallback passed to getInt, so rows whose key comes out as -1 are logged
			// and skipped. Only the exact string "1" in the next column counts as open.
			if (wave.hard == -1)
			{
				Debuger.LogError("chaoshenswitch 难度异常");
				continue;
			}
			wave.open = csvFile.getStr(i, index++) == "1";
			wave.name = csvFile.getStr(i, index++);
			wave.icon = csvFile.getStr(i, index++);
			wave.icon2 = csvFile.getStr(i, index++);
			hardCfgs[wave.hard] = wave;
			if (wave.open && CSZLHardConfig.TopOpenHard < wave.hard)
			{
				CSZLHardConfig.TopOpenHard = wave.hard;
			}
		}

		waveCfgs.Clear();
		csvFile.LoadURL("Data/Config/chaoshenzhilu/chaoshenzhilu.csv", ',', false, true);
		for (int i = 0; i < csvFile.getYCount(); i++)
		{
			index = 0;
			CSZLWaveConfig wave = new CSZLWaveConfig();
			// The first column of this table is skipped; hard is read from the second.
			index++;
			wave.hard = csvFile.getInt(i, index++, -1);
			wave.wave = csvFile.getInt(i, index++, -1);
			if (wave.wave == -1 || wave.hard == -1)
			{
				Debuger.LogError("chaoshenzhilu 层异常");
				continue;
			}
			wave.isBoss = csvFile.getInt(i, index++, -1);
			wave.levelGroupId = csvFile.getInt(i, index++, -1);
			wave.hardRate = csvFile.getStr(i, index++);
			// fightRate uses 1 as its fallback value.
			wave.fightRate = csvFile.getFloat(i, index++, 1);
			wave.showRewards = CostMaterial.Parse(csvFile.getStr(i, index++));
			waveCfgs.GetNewIfNo(wave.hard)[wave.wave] = wave;
		}

		smallWaveCfgs.Clear();
		csvFile.LoadURL("Data/Config/chaoshenzhilu/chaoshenreward.csv", ',', false, true);
		for (int i = 0; i < csvFile.getYCount(); i++)
		{
			index = 0;
			CSZLSmallWaveConfig smallWave = new CSZLSmallWaveConfig();
			smallWave.hard = csvFile.getInt(i, index++, -1);
			smallWave.wave = csvFile.getInt(i, index++, -1);
			smallWave.smallWave = csvFile.getInt(i, index++, -1);
			if (smallWave.wave == -1 || smallWave.hard == -1 || smallWave.smallWave == -1)
			{
				Debuger.LogError("chaoshenzhilu 层异常");
				continue;
			}
			smallWave.rewardId = csvFile.getStr(i, index++);
			smallWave.firstRewardId = csvFile.getStr(i, index++);
			// Three-level grouping hard → wave → smallWave, matching GetSmallWaveCfg's lookup
			// order.
			smallWaveCfgs.GetNewIfNo(smallWave.hard).GetNewIfNo(smallWave.wave)[smallWave.smallWave] = smallWave;
		}

		// 房间配置
		roomCfgs.Clear();
		csvFile.LoadURL("Data/Config/chaoshenzhilu/chaoshenzhiluRoom.csv", ',', false, true);
		for (int i = 0; i < csvFile.getYCount(); i++)
		{
			index = 0;
			var beaHandle = new CSZLRoomConfig();
			// Room rows use 0 as the fallback and are not validated; a repeated id overwrites the
			// earlier row.
			beaHandle.id = csvFile.getInt(i, index++, 0);
			beaHandle.groupId = csvFile.getInt(i, index++, 0);
			beaHandle.roomId = csvFile.getStr(i, index++);

			roomCfgs[beaHandle.id] = beaHandle;
		}
		
		// 魂值状态
		hunZhiCfgs.Clear();
		// A fresh reader is used for the remaining two tables.
		csvFile = new CsvReader();
		csvFile.LoadURL("Data/Config/chaoshenzhilu/chaoshenzhiluHunzhi.csv", ',', false, true);
		for (int i = 0; i < csvFile.getYCount(); i++)
		{
			index = 0;
			var beaHandle = new CSZLHunZhiConfig();
			beaHandle.id = csvFile.getStr(i, index++);
			beaHandle.type = csvFile.getInt(i, index++, 0);
			beaHandle.buffId = csvFile.getStr(i, index++);
			beaHandle.nextId = csvFile.getStr(i, index++);
			beaHandle.spendHunZhi = csvFile.getInt(i, index++, 0);
			beaHandle.icon = csvFile.getStr(i, index++);

			hunZhiCfgs[beaHandle.id] = beaHandle;
			if (CSZLHunZhiConfig.huiZhiLevelMax < beaHandle.GetLevel())
			{
				CSZLHunZhiConfig.huiZhiLevelMax = beaHandle.GetLevel();
			}
		}
		
		// 怪物
		monsterCfgs.Clear();
		csvFile = new CsvReader();
		csvFile.LoadURL("Data/Config/chaoshenzhilu/chaoshenzhiluHunDiaoLuo.csv", ',', false, true);
		for (int i = 0; i < csvFile.getYCount(); i++)
		{
			index = 0;
			var beaHandle = new CSZLMonsterConfig();
			beaHandle.mstId = csvFile.getStr(i, index++);
			beaHandle.hunZhi = csvFile.getInt(i, index++, 0);

			// Keyed by monster id, read through GetMonsterCfg.
			monsterCfgs[beaHandle.mstId] = beaHandle;
		}
	}

	#region 配置接口
	public static CSZLHardConfig GetHardCfg(int hard)
	{
		return hardCfgs.Get(hard);
	}
	public static CSZLWaveConfig GetWaveCfg(int hard, int wave)
	{
		// Logs and returns null when the difficulty has no waves; a missing wave inside a known
		// difficulty gives no log.
		var hardInfo = waveCfgs.Get(hard);
		if (hardInfo == null)
		{
			Debuger.LogError(string.Format("GetWaveCfg 找不到 hard={0} wave={1}", hard, wave));
			return null;
		}
		return hardInfo.Get(wave);
	}
	public static CSZLSmallWaveConfig GetSmallWaveCfg(int hard, int wave, int smallWave)
	{
		var hardInfo = smallWaveCfgs.Get(hard);
		if (hardInfo == null)
		{
			Debuger.LogError(string.Format("GetSmallWaveCfg 找不到hard hard={0} wave={1} smallWave={2}", hard, wave, smallWave));
			return null;
		}

		var waveInfo = hardInfo.Get(wave);
		if (waveInfo == null)
		{
			Debuger.LogError(string.Format("GetSmallWaveCfg 找不到wave hard={0} wave={1} smallWave={2}", hard, wave, smallWave));
			return null;
		}

		return waveInfo.Get(smallWave);
	}
	
	public static CSZLRoomConfig GetRoomCfgsById(int id)
	{
		return roomCfgs.Get(id);
	}
	public static CSZLMonsterConfig GetMonsterCfg(string id)
	{
		return monsterCfgs.Get(id);
	}

	/// <summary>
	/// 获取魂值状态类型列表
	/// </summary>
	public static List<int> GetHunZhiTypeList()
	{
		// Collects each distinct type once by linear search, then sorts ascending, e.g. types
		// 2,1,2,3 → [1,2,3].
		List<int> typeList = new List<int>();
		foreach(var it in hunZhiCfgs.Values)
		{
			bool find = false;
			foreach(var k in typeList)
			{
				if (k == it.type)
				{
					find = true;
					break;
				}
			}
			if (find)
				continue;
			typeList.Add(it.type);
		}
		typeList.Sort();
		return typeList;
	}
	public static CSZLHunZhiConfig GetHunZhiCfgById(string id)
	{
		return hunZhiCfgs.Get(id);
	}
	public static CSZLHunZhiConfig GetHunZhiCfgByTypeAndLevel(int type, int level)
	{
		// Linear scan that returns the first config matching both type and last-digit level, or
		// null.
		foreach(var it in hunZhiCfgs.Values)
		{
			if (type == it.type && level == it.GetLevel())
			{
				return it;
			}
		}
		return null;
	}
	public static bool CanSaoDang(int hard)
	{
		// Sweeping is allowed for every difficulty up to the player's current VIP value for
		// CSZLSaodangHard.
		return hard <= VipConfig.GetMyVipType(VipConfig.Type.CSZLSaodangHard);
	}

	public static int GetSaodangVipNeed(int hard)
	{
		int result;
		// The first call per difficulty scans VIP levels 0..maxVipLevel for the lowest level whose
		// CSZLSaodangHard value reaches hard. It falls back to maxVipLevel and caches the result,
		// e.g. values 0,2,5 at levels 0,1,2 with hard 3 → level 2.
		if (!vipSaoDang.TryGetValue(hard, out result))
		{
			result = VipConfig.maxVipLevel;
			for (int i = 0; i <= VipConfig.maxVipLevel; i++)
			{
				var v = VipConfig.Get(i);
				if (hard <= v.GetValue(VipConfig.Type.CSZLSaodangHard))
				{
					result = i;
					break;
				}
			}
			vipSaoDang[hard] = result;
		}
		return result;
	}

	#endregion
}
