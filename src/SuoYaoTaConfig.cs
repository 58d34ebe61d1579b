/*
 * Loads the tower mode's tables into static maps through Init and serves the lookups SuoYaoTaAgent
 * uses. SuoYaoTaConfig.csv gives the fatigue limit and the default soul value. EvilBossConfig.csv
 * gives each layer's room and soul threshold, EvilBossDrop.csv gives per-layer drop rules split by
 * role level range, and EvilBossHunzhi.csv gives per-role soul values. Lookups on a missing key
 * return 0, null or the default, which is also what they return before Init has run.
 */
using UnityEngine;
using Csv;
using System.Collections.Generic;
using System;

public class SuoYaoTaConfig
{
	static Dictionary<int, LevelConfigInfo> s_levelConfigMap = new Dictionary<int,LevelConfigInfo>();
	static Dictionary<int, LevelDropInfo> s_levelDropMap = new Dictionary<int,LevelDropInfo>();
	private static Dictionary<string, int> s_roleSoulNumMap = new Dictionary<string, int>();

	public class LevelConfigInfo
	{
		public int m_levelId;
		public string m_roomId = string.Empty;
		public int m_nexitId;
		public int m_maxSoulNum;
	}

	public class LevelDropInfo
	{
		public int m_levelId;
		public List<RoleLevelDropData> m_levelDropList = new List<RoleLevelDropData>();

		/// <summary>
		/// Returns the first entry whose half-open range [min, max) holds the level, so level 10
		/// with entries 1-10 and 10-20 matches the second entry; returns null if none matches.
		/// </summary>
		public RoleLevelDropData GetDropData(int level)
		{
			if (m_levelDropList.Count > 0)
			{
				for (int i = 0; i < m_levelDropList.Count; ++i )
				{
					if(level >= m_levelDropList[i].m_minLevel && level < m_levelDropList[i].m_maxLevel)
					{
						return m_levelDropList[i];
					}
				}
			}

			return null;
		}
	}

	public class RoleLevelDropData
	{
		public int m_minLevel;
		public int m_maxLevel;
		public float m_bossDropRate = 1;
		public int m_bossDropCnt;
		public float m_msDropRate = 1;
		public int m_msDropCnt;

		/// <summary>
		/// Each string has the form "rate|count". A string without exactly one bar keeps the
		/// defaults (rate 1, count 0), a part that fails to parse becomes 0, and a count of -1
		/// becomes int.MaxValue with the rate forced to 1.
		/// </summary>
		public void SetData(string bossDrop, string msDrop)
		{
			string[] tmpArry = bossDrop.Split('|');
			if (tmpArry.Length == 2)
			{
				float.TryParse(tmpArry[0], out m_bossDropRate);
				int.TryParse(tmpArry[1], out m_bossDropCnt);
				if (m_bossDropCnt == -1)
				{
					m_bossDropCnt = int.MaxValue;
					m_bossDropRate = 1;
				}
			}

			tmpArry = msDrop.Split('|');
			if (tmpArry.Length == 2)
			{
				float.TryParse(tmpArry[0], out m_msDropRate);
				int.TryParse(tmpArry[1], out m_msDropCnt);
				if (m_msDropCnt == -1)
				{
					m_msDropCnt = int.MaxValue;
					m_msDropRate = 1;
				}
			}
		}
	}


	public static int RoleDefaultSoulNum = 3;
	/// <summary>
	/// Both start at 0, and Init sets them to 1 before it reads the files.
	/// </summary>
	public static int MaxLayerNum = 0;
	public static int MaxTiredNum = 0;

	public static int GetMaxSoulNum(int level)
	{
		LevelConfigInfo csv;
		if (s_levelConfigMap.TryGetValue(level, out csv))
		{
			return csv.m_maxSoulNum;
		}

		return 0;
	}

	public static RoleLevelDropData GetLevelDropData(int level, int roleLevel)
	{
		LevelDropInfo csv = null;
		if (s_levelDropMap.TryGetValue(level, out csv))
		{
			return csv.GetDropData(roleLevel);
		}

		return null;
	}

	public static int GetRoleDropSoulNum(string roleId)
	{
		int soulNum = 0;
		if (s_roleSoulNumMap.TryGetValue(roleId, out soulNum))
		{
			return soulNum;
		}

		return RoleDefaultSoulNum;
	}
	
	public static void Init()
	{
		s_levelConfigMap.Clear();
		s_levelDropMap.Clear();
		s_roleSoulNumMap.Clear();
		// MaxLayerNum only grows, ending at the largest layer id read from EvilBossConfig.csv.
		MaxLayerNum = 1;
		MaxTiredNum = 1;

		ConfigLoad config = new ConfigLoad(); 
		config.Load("Data/Config/SuoYaoTaConfig.csv");
		config.TryGetIntValue("lockEvil:tiredLimit", out MaxTiredNum, 1);
		config.TryGetIntValue("RoleDefaultSoulNum", out RoleDefaultSoulNum, 1);

		Csv.CsvReader reader01 = new CsvReader();
		reader01.LoadURL("Data/Config/EvilBossConfig.csv", ',', false, true);
		for (int i = 0; i < reader01.getYCount(); i++)
		{
			try
			{
				int col = 0;
				int id = reader01.getInt(i, col++);
				// Id 0 and repeated ids are skipped, so the first row for an id wins.
				if (id == 0 || s_levelConfigMap.ContainsKey(id))
					continue;

				var tmpData = new LevelConfigInfo();
				tmpData.m_levelId = id;
				if (id > MaxLayerNum)
				{
					MaxLayerNum = id;
				}

				tmpData.m_nexitId = reader01.getInt(i, col++);
				tmpData.m_roomId = reader01.getStr(i, col++);
				// The two columns between the room id and the soul threshold are not read.
				col += 2;
				tmpData.m_maxSoulNum = reader01.getInt(i, col++);

				s_levelConfigMap.Add(id, tmpData);
			}
			catch (Exception e)
			{
				// A failing row is logged with its raw first column and skipped, and the rows
				// after it still load.
				Debuger.LogError(string.Format("EvilBossConfig.csv id:{0} error:{1}!",reader01.getStr(i, 0), e.Message));
			}
		}

		reader01.LoadURL("Data/Config/EvilBossDrop.csv", ',', false, true);
		for (int i = 0; i < reader01.getYCount(); i++)
		{
			int col = 0;
			string itemId = reader01.getStr(i, col++);
			int levelId = reader01.getInt(i, col++);
			RoleLevelDropData tmpData = new RoleLevelDropData();
			tmpData.m_minLevel = reader01.getInt(i, col++);
			tmpData.m_maxLevel = reader01.getInt(i, col++);
			// An upper bound of -1 means no upper bound.
			if(tmpData.m_maxLevel == -1)
				tmpData.m_maxLevel = int.MaxValue;
			// Two columns are skipped before the boss and monster drop strings.
			col += 2;
			tmpData.SetData(reader01.getStr(i, col++), reader01.getStr(i, col++));


			// Rows for the same layer are appended in file order, which is the order GetDropData
			// searches.
			if(s_levelDropMap.ContainsKey(levelId))
			{
				s_levelDropMap[levelId].m_levelDropList.Add(tmpData);
			}
			else
			{
				LevelDropInfo levelInfo = new LevelDropInfo();
				levelInfo.m_levelId = levelId;
				levelInfo.m_levelDropList.Add(tmpData);
				s_levelDropMap.Add(levelId, levelInfo);
			}

		}

		reader01.LoadURL("Data/Config/EvilBossHunzhi.csv", ',', false, true);
		for (int i = 0; i < reader01.getYCount(); i++)
		{
			int col = 0;
			string roleId = reader01.getStr(i, col++);
			// Empty and duplicate role ids are logged and skipped, so the first value for a role
			// wins.
			if (string.IsNullOrEmpty(roleId) || s_roleSoulNumMap.ContainsKey(roleId))
			{
				Debuger.LogError("EvilBossHunzhi.csv 配置了相同角色魂值怪，角色：" + roleId);
				continue;
			}

			int soulNum = reader01.getInt(i, col++);
			// Values of zero or below are rejected, so the role falls back to RoleDefaultSoulNum.
			if (soulNum <= 0)
			{
				Debuger.LogError("EvilBossHunzhi.csv 配置的掉落魂值数量小于0，角色：" + roleId);
				continue;
			}

			s_roleSoulNumMap.Add(roleId, soulNum);
		}
	}
}
