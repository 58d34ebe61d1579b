/*
 * Holds soul configuration from three CSV tables in one shared instance: hero rows grouped by hero
 * id, chains keyed by integer id, and soul entries keyed both by their own id and by their compose
 * item id. Init clears everything and loads in a fixed order, hero rows and chains first, because
 * soulIDInHero then walks each hero's rows, resolves their chains and collects the distinct
 * non-empty soul ids. The getters return the stored objects or lists themselves, and log and
 * return null when a key is absent.
 */
using System;
using System.Collections.Generic;

public class ConfigSoul
{ 
    /// <summary>
    /// One SoulToHero.csv row; several rows can share a heroid and are grouped into one list per
    /// hero.
    /// </summary>
    public class SoulToHero
    {
        public string id;
        public string heroid;
        public int soulChainId;
        public int openLevel;
    }
	
	// 斗魂列表
	public class SoulChain
	{
        public int id;
        public string name;
        /// <summary>
        /// soul1 to soul4 hold soul ids; an empty string marks an unused slot, and soulIDInHero
        /// skips it.
        /// </summary>
        public string soul1;
        public string soul2;
        public string soul3;
        public string soul4;
        public string attributeId;
        public float fightNum;
        public float capacityRate;
	}
	
	/// <summary>
	/// One SoulOdd.csv row; a composeItemId of "-1" keeps the entry out of the shard lookup.
	/// </summary>
	public class SoulOdd
    {
        public string id;
        public string composeItemId;
        public int composeItemNum;
        public string disposeItemId;
        public int disposeItemNum;
        public string portrait;
        public string frame;
	}

	/// <summary>
	/// The constructor has no access modifier and so is private, so all access goes through this
	/// field.
	/// </summary>
	public static ConfigSoul instance = new ConfigSoul ();
	private Dictionary<string,List<SoulToHero>> soulToHeroList;
	private Dictionary<string,List<string>> soulIDInHeroList;
    private Dictionary<int, SoulChain> soulChainList;
    private Dictionary<string, SoulOdd> soulOddList;
    /// <summary>
    /// Holds the same SoulOdd objects as soulOddList, keyed by composeItemId for lookups that start
    /// from a shard item.
    /// </summary>
    private Dictionary<string, SoulOdd> soulOddSoulShardsList;
	
	ConfigSoul ()
	{
		Reset ();
	}
	
	/// <summary>
	/// Replaces every map with a new empty one, so lists handed out before a reload keep their old
	/// contents.
	/// </summary>
	void Reset ()
	{
		soulToHeroList = new Dictionary<string,List<SoulToHero>> ();
		soulIDInHeroList = new Dictionary<string,List<string>>();
        soulChainList = new Dictionary<int, SoulChain>();
        soulOddList = new Dictionary<string, SoulOdd>();
        soulOddSoulShardsList = new Dictionary<string, SoulOdd>();
	}
	
	public List<SoulToHero> getSoulToHeros (string heroid)
	{
        if (soulToHeroList.ContainsKey(heroid))
		{
			return soulToHeroList[heroid];
		}
		else
		{
            Debuger.LogError("can't find SoulToHero：\"" + heroid + "\"");
		}
		
		return null;
	}
	
	public SoulChain getSoulChain (int id)
	{
        if (soulChainList.ContainsKey(id))
		{
			return soulChainList[id];
		}
		else
		{
            Debuger.LogError("can't find SoulChain：\"" + id + "\"");
		}
		
		return null;
	}

    public Dictionary<int, SoulChain>.Enumerator getSoulChainEnumerator()
	{
		return soulChainList.GetEnumerator ();
	}
	
	public List<string> getSoulIDInHero (string heroid)
	{
        if (soulIDInHeroList.ContainsKey(heroid))
		{
			return soulIDInHeroList[heroid];
		}
		else
		{
            Debuger.LogError("can't find Soul：\"" + heroid + "\"");
		}
		
		return null;
	}
	
	public SoulOdd getSoulOdd (string id)
	{
        // A null id is rejected first because Dictionary.ContainsKey throws ArgumentNullException
        // on a null key.
        if (id == null)
        {
            Debuger.ErrorLog("斗魂id为空!");
            return null;
        }
		if (soulOddList.ContainsKey (id))
		{
			return soulOddList[id];
		}
		else
		{
            Debuger.ErrorLog("斗魂id:{0}失败空!", id);
		}
		return null;
	}
	
	public SoulOdd getSoulOddOther (string soulShardsId)
	{
        if (soulShardsId == null)
        {
            Debuger.ErrorLog("斗魂碎片id为空!");
            return null;
        }
		if (soulOddSoulShardsList.ContainsKey (soulShardsId))
		{
			return soulOddSoulShardsList[soulShardsId];
		}
		else
		{
			Debuger.ErrorLog("斗魂碎片id:{0}不存在!", soulShardsId);
		}
		return null;
	}

	public Dictionary<string, SoulOdd>.Enumerator getSoulOddEnumerator()
	{
		return soulOddList.GetEnumerator ();
	}
	
	public static void Init ()
	{
		instance.Reset ();
		// Order matters here: soulIDInHero reads soulToHeroList and soulChainList, so both must be
		// filled first.
		instance.loadSoulToHero ();
		instance.loadSoulChain ();
		instance.loadSoulOdd ();
        instance.soulIDInHero();
        // Trims each list's capacity to its count once loading is done, which frees the spare
        // slots left by List growth.
        foreach (KeyValuePair<string, List<SoulToHero>> item in instance.soulToHeroList)
        {
            item.Value.Capacity = item.Value.Count;
        }
        foreach (KeyValuePair<string, List<string>> item in instance.soulIDInHeroList)
        {
            item.Value.Capacity = item.Value.Count;
        }
	}
	
	 /// <summary>
	 /// Gathers the soul ids of all of each hero's chains in row order and drops empty slots and
	 /// repeats. Example: chains with souls (A,B,"","") and (B,C,"","") give [A,B,C]. A chain id
	 /// missing from soulChainList is skipped after getSoulChain logs it.
	 /// </summary>
	 void soulIDInHero()
	{
		// The map is rebuilt from scratch, because Add would throw on a hero key that is already
		// present.
		soulIDInHeroList = new Dictionary<string, List<string>>();
        Dictionary<string, List<SoulToHero>>.Enumerator iter = soulToHeroList.GetEnumerator();
		while (iter.MoveNext ())
		{
			List<SoulToHero> heroSoulList = iter.Current.Value;
			List<string> soulIDs = new List<string> ();
			for(int i = 0; i < heroSoulList.Count; i++)
			{
                SoulChain soulChain = getSoulChain(heroSoulList[i].soulChainId);
                if (soulChain == null)
                {
                    continue;
                }
                if (!soulIDs.Contains(soulChain.soul1) && soulChain.soul1 != string.Empty)
				{
					soulIDs.Add(soulChain.soul1);			
				}
                if (!soulIDs.Contains(soulChain.soul2) && soulChain.soul2 != string.Empty)
				{
					soulIDs.Add(soulChain.soul2);			
				}
                if (!soulIDs.Contains(soulChain.soul3) && soulChain.soul3 != string.Empty)
				{
					soulIDs.Add(soulChain.soul3);			
				}
                if (!soulIDs.Contains(soulChain.soul4) && soulChain.soul4 != string.Empty)
				{
					soulIDs.Add(soulChain.soul4);			
				}
			}
			soulIDInHeroList.Add(iter.Current.Key, soulIDs);
		}
	}
	
	 void loadSoulChain ()
	{
		Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/SoulChain.csv", ',', false, true);
		for (int i = 0; i < reader.getYCount(); i ++)
        {
            // Each row is parsed inside its own try block, so a row that throws is logged by its
            // first column and the remaining rows still load.
            try
			{
                SoulChain sc= new SoulChain();			
                int n = 0;
				sc.id = reader.getInt(i, n++, -1);
                sc.name = reader.getStr(i, n++);
                sc.soul1 = reader.getStr(i, n++);
                sc.soul2 = reader.getStr(i, n++);
                sc.soul3 = reader.getStr(i, n++);
                sc.soul4 = reader.getStr(i, n++);
                sc.attributeId = reader.getStr(i, n++);
                sc.fightNum = reader.getFloat(i, n++, 0);
                sc.capacityRate = reader.getFloat(i, n++, 0);
				

				// On a duplicate id the first row is kept.
				if (soulChainList.ContainsKey(sc.id))
				{
                    Debuger.LogError("SoulChain.csv配置表出错：\"" + sc.id + "\" 已经存在.");
				}
				else
				{
                    soulChainList.Add(sc.id, sc);
				}
			}
			catch(Exception e)
			{
                Debuger.LogError(string.Format("SoulChain.csv id:{0} error:{1}!", reader.getStr(i, 0), e.Message));
			}
        }
	}
	
	 void loadSoulOdd ()
	{
		Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/SoulOdd.csv" , ',', false, true);
		for (int i = 0; i < reader.getYCount(); i ++)
        {
			SoulOdd so = new SoulOdd();
			int n = 0;
			so.id = reader.getStr(i, n++);
			so.composeItemId = reader.getStr(i, n++);
			so.composeItemNum = reader.getInt(i, n++, 0);
			so.disposeItemId = reader.getStr(i, n++);
			so.disposeItemNum = reader.getInt(i, n++, 0);
			so.portrait = reader.getStr(i, n++);
			so.frame = reader.getStr(i, n++);

			if (soulOddList.ContainsKey(so.id))
			{
                Debuger.LogError("SoulOdd.csv配置表出错：\"" + so.id + "\" 已经存在.");
			}
			else
			{
                soulOddList.Add(so.id, so);
			}

			// Rows whose composeItemId is "-1" stay out of the shard map; for any other compose id
			// that appears twice, the first entry is kept.
			if (so.composeItemId != "-1")
			{
				if (soulOddSoulShardsList.ContainsKey(so.composeItemId))
                {
                    Debuger.LogError("SoulOdd.csv配置表出错：\"" + so.id + "\" 已经存在.");
				}
				else
				{
                    soulOddSoulShardsList.Add(so.composeItemId, so);
				}
			}
        }
	}
	
	 void loadSoulToHero ()
	{
		Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/SoulToHero.csv", ',', false, true);
		for (int i = 0; i < reader.getYCount(); i ++)
        {
            try
			{
                SoulToHero sth = new SoulToHero();
                int n = 0;
				sth.id = reader.getStr(i, n++);
                sth.heroid = reader.getStr(i, n++);
                sth.soulChainId = reader.getInt(i, n++, -1);
                sth.openLevel = reader.getInt(i, n++, 0);
				// Rows are grouped by heroid in file order, and the list is created on the first
				// row seen for a hero; nothing checks for repeats, so duplicate rows both stay.
				List<SoulToHero> myList;
                if (!soulToHeroList.TryGetValue(sth.heroid, out myList))
                {
					myList = new List<SoulToHero>();
                    soulToHeroList.Add(sth.heroid, myList);
                }

				myList.Add(sth);
			}
			catch(Exception e)
			{
                Debuger.LogError(string.Format("SoulToHero.csv id:{0} error:{1}!", reader.getStr(i, 0), e.Message));
			}
        }
	}
}
