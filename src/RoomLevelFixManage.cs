/*
 * Loads four CSV tables of range-keyed attack and damage multipliers into one shared instance,
 * then picks multipliers for a room from the player's team capacity. Init fills the lists and has
 * to run before InitLevel, which reads them. InitLevel sets the public attackMul and damageMul
 * from a capacity-ratio row and then adds a capacity-difference row. GetFightDesc reuses the
 * normal ratio table to return a text description.
 */
using System.Collections.Generic;

public class RoomLevelFixManage
{
    public static RoomLevelFixManage instance = new RoomLevelFixManage();

    /// <summary>
    /// Current multipliers written by InitLevel; 1 means no change.
    /// </summary>
    public float attackMul = 1f;
    public float damageMul = 1f;

    List<Info> m_normalFixList = new List<Info>();
    List<InfoCZ> m_normalCampFixList = new List<InfoCZ>();

    List<Info> m_ringFixList = new List<Info>();
    List<InfoCZ> m_ringCampFixList = new List<InfoCZ>();

    public static void Init()
    {
		//普通关卡数值修正
		instance.m_normalFixList.Clear();
		// Clearing every list first lets Init run again without duplicating rows.
		instance.m_normalCampFixList.Clear();

		instance.m_ringFixList.Clear();
		instance.m_ringCampFixList.Clear();
		Csv.CsvReader reader = new Csv.CsvReader();
        string url = "Data/Config/GuanQiaXiuZheng.csv";
        // One reader is reused for all four files, and each LoadURL call replaces the rows read
        // before.
        reader.LoadURL(url, ',', false, true);
        for (int i = 0; i < reader.getYCount(); ++i)
        {
            int col = 0;

            int key;
            // The first cell is parsed only as a filter, and its value is never used. A row whose
            // first cell isn't an integer, such as a text row, is skipped.
            if (false == int.TryParse(reader.getStr(i, col++), out key))
            {
                continue;
            }

            Info val = new Info();
            // The columns are key, min, max, attackMul, damageMul and then a description. If any
            // numeric cell fails to parse, the whole row is dropped.
            if (false == float.TryParse(reader.getStr(i, col++), out val.min))
            {
                continue;
            }

            if (false == float.TryParse(reader.getStr(i, col++), out val.max))
            {
                continue;
            }

            if (false == float.TryParse(reader.getStr(i, col++), out val.attackMul))
            {
                continue;
            }

            if (false == float.TryParse(reader.getStr(i, col++), out val.damageMul))
            {
                continue;
            }

			// The description cell is taken as-is, with no check.
			val.tipFightDesc = reader.getStr(i, col++);
			instance.m_normalFixList.Add(val);
        }

		//普通关卡阵法数值修正
		url = "Data/Config/GuanQiaXiuZhengcz.csv";
		reader.LoadURL(url, ',', false, true);
		for (int i = 0; i < reader.getYCount(); ++i)
		{
			int col = 0;

			int key;
			if (false == int.TryParse(reader.getStr(i, col++), out key))
			{
				continue;
			}

			InfoCZ val = new InfoCZ();
			// These bounds are integers because they are matched against a capacity difference,
			// not a ratio.
			if (false == int.TryParse(reader.getStr(i, col++), out val.min))
			{
				continue;
			}

			if (false == int.TryParse(reader.getStr(i, col++), out val.max))
			{
				continue;
			}

			if (false == float.TryParse(reader.getStr(i, col++), out val.attackMul))
			{
				continue;
			}

			if (false == float.TryParse(reader.getStr(i, col++), out val.damageMul))
			{
				continue;
			}
			instance.m_normalCampFixList.Add(val);
		}

		//天梯关卡数值修正
		url = "Data/Config/ring/RingRankbz.csv";
		reader.LoadURL(url, ',', false, true);
		for (int i = 0; i < reader.getYCount(); ++i)
		{
			int col = 0;
			int key;
			if (false == int.TryParse(reader.getStr(i, col++), out key))
			{
				continue;
			}

			Info val = new Info();
			if (false == float.TryParse(reader.getStr(i, col++), out val.min))
			{
				continue;
			}

			if (false == float.TryParse(reader.getStr(i, col++), out val.max))
			{
				continue;
			}

			if (false == float.TryParse(reader.getStr(i, col++), out val.attackMul))
			{
				continue;
			}

			if (false == float.TryParse(reader.getStr(i, col++), out val.damageMul))
			{
				continue;
			}

			val.tipFightDesc = reader.getStr(i, col++);
			instance.m_ringFixList.Add(val);
		}

		//天梯关卡阵法数值修正
		url = "Data/Config/ring/RingRankcz.csv";
		reader.LoadURL(url, ',', false, true);
		for (int i = 0; i < reader.getYCount(); ++i)
		{
			int col = 0;

			int key;
			if (false == int.TryParse(reader.getStr(i, col++), out key))
			{
				continue;
			}

			InfoCZ val = new InfoCZ();
			if (false == int.TryParse(reader.getStr(i, col++), out val.min))
			{
				continue;
			}

			if (false == int.TryParse(reader.getStr(i, col++), out val.max))
			{
				continue;
			}

			if (false == float.TryParse(reader.getStr(i, col++), out val.attackMul))
			{
				continue;
			}

			if (false == float.TryParse(reader.getStr(i, col++), out val.damageMul))
			{
				continue;
			}
			instance.m_ringCampFixList.Add(val);
		}
	}

    public void InitLevel(Room room)
    {
        // Resetting to 1 gives neutral multipliers for other level types, for a zero reference
        // capacity and when no row matches.
        attackMul = 1f;
        damageMul = 1f;
        if (room.mMapLevelInfo.levelType == MapLevelInfo.LevelType.Normal)
        {
            // Returning here avoids dividing by zero.
            if (0 == room.mMapLevelInfo.standardCapacity)
            {
                return;
            }
            // Example: a team capacity of 120 against a standard of 100 gives a rate of 1.2, which
            // matches a row with min 1.0 and max 1.5.
            float rate = (float)GameData.instance.summoner.GetTeamCapacity() / room.mMapLevelInfo.standardCapacity;
            foreach (var kv in m_normalFixList)
            {
                // The range excludes min and includes max. Because of the break, the first
                // matching row in file order wins when ranges overlap.
                if (kv.min < rate && rate <= kv.max)
                {
                    attackMul = kv.attackMul;
                    damageMul = kv.damageMul;
                    break;
                }
            }

            // With the same example, 120 - 100 gives 20, which can be negative when the team is
            // under the standard.
            int campRate = GameData.instance.summoner.GetTeamCapacity() - room.mMapLevelInfo.standardCapacity;
            foreach (var kv in m_normalCampFixList)
            {
                if (kv.min < campRate && campRate <= kv.max)
                {
                    // Camp rows add to the ratio result. For example, 1.1 + 0.05 gives 1.15.
                    attackMul += kv.attackMul;
                    damageMul += kv.damageMul;
                    break;
                }
            }
        }
        else if (room.mMapLevelInfo.levelType == MapLevelInfo.LevelType.Leitai)
        {
            // For Leitai levels the reference capacity comes from the ring agent's summoner data,
            // not from the level config.
            int standardCapacity = NGUIManager.instance.ringNewAgent.m_summonerData.GetTeamCapacity();
            if (0 == standardCapacity)
            {
                return;
            }

            float rate = (float)GameData.instance.summoner.GetTeamCapacity() / standardCapacity;
            foreach (var kv in m_ringFixList)
            {
                if (kv.min < rate && rate <= kv.max)
                {
                    attackMul = kv.attackMul;
                    damageMul = kv.damageMul;
                    break;
                }
            }

            int campRate = GameData.instance.summoner.GetTeamCapacity() - standardCapacity;
            foreach (var kv in m_ringCampFixList)
            {
                if (kv.min < campRate && campRate <= kv.max)
                {
                    attackMul += kv.attackMul;
                    damageMul += kv.damageMul;
                    break;
                }
            }
        }
    }

    public string GetFightDesc(float rate)
    {
        foreach (var kv in m_normalFixList)
        {
            // Unlike InitLevel, this range includes min and excludes max.
            if (rate >= kv.min && rate < kv.max)
            {
                return kv.tipFightDesc;
            }
        }

        // This fallback needs at least one loaded row; with an empty list, the index throws.
        return m_normalFixList[0].tipFightDesc;
    }

    /// <summary>
    /// A ratio-table row with an optional description.
    /// </summary>
    class Info
    {
        public float min;
        public float max;
        public float attackMul;
        public float damageMul;
		public string tipFightDesc = string.Empty;
    }

    /// <summary>
    /// A difference-table row with integer bounds and no description.
    /// </summary>
    class InfoCZ
    {
        public int min;
        public int max;
        public float attackMul;
        public float damageMul;
    }
}
