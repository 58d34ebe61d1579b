/*
 * Loads entries keyed by id from a CSV into a static sorted dictionary and serves them through Get
 * and GetAll. Init reads each row's columns in order with a running index. It also picks out
 * AuraID, the id of the entry whose attrib2 is filled. An entry's Type comes from its id alone.
 */
using UnityEngine;
using System.Collections.Generic;

public class GWConfig
{
	public enum Type
	{
		Normal,
		Ogre
	}
	
	public int id;
	public string name;
	public int teamTotal;
	public string attrib1;
	public string attrib2;
	public int heroTotal;
	public int guildScore;
	public int protectTime;
	public int heroScore;
	public string attInfo1_1;
	public string attInfo2_1;
	public string attInfo1_2;
	public string attInfo2_2;
	public string[] xmls;
	public bool isOgre;
	public float scale = 1;

	public Type type
	{
		get
		{
			// Ids above 10 are Ogre: 11 is Ogre and 10 is Normal. Init copies this into isOgre.
			return id>10?Type.Ogre:Type.Normal;
		}
	}

    public string UnionAttInfo()
    {
        // When both parts are present they are joined on a new line, so "x" and "y" give "x\ny".
        // Otherwise the other part is returned as is.
        if (string.IsNullOrEmpty(attInfo1_1)) return attInfo2_1;
        if (string.IsNullOrEmpty(attInfo2_1)) return attInfo1_1;
        else
            return string.Format("{0}\n{1}", attInfo1_1, attInfo2_1); ;
    }

    static System.Collections.Generic.SortedDictionary<int, GWConfig> Lists = 
        new System.Collections.Generic.SortedDictionary<int, GWConfig> ();
	public static GWConfig Empty = new GWConfig ();
	public static int AuraID = -1;
	public static void Init()
	{
		Lists.Clear ();
		
		Csv.CsvReader reader = new Csv.CsvReader ();
		reader.LoadURL("Data/Config/union/FactionSpotTemplet.csv", ',', false, true);
		
		AuraID = -1;
		for (int i = 0; i < reader.getYCount(); i++)
		{
			int n = 0;
			GWConfig guanwei = new GWConfig();

			guanwei.id = reader.getInt(i,n++,0);
			// A repeated id is logged and its row skipped, so the first row with that id is kept.
			if (Lists.ContainsKey(guanwei.id))
			{
				Debuger.ErrorLog("GWConfig id:{0} repeat!",guanwei.id);
				continue;
			}

			// The entry is added before its fields are read. It is the same object, so the
			// assignments that follow still show in Lists.
			Lists.Add (guanwei.id, guanwei);

            // Split returns at least one element, so the first part is always set. "a|b" gives "a"
            // and "b", while "a" leaves the second part null.
            var list = reader.getStr(i, n++).Split('|');
            if (list.Length >= 1)
                guanwei.attInfo1_1 = list[0];
            if (list.Length >= 2)
                guanwei.attInfo1_2 = list[1];

            list = reader.getStr(i, n++).Split('|');
            if (list.Length >= 1)
                guanwei.attInfo2_1 = list[0];
            if (list.Length >= 2)
                guanwei.attInfo2_2 = list[1];

			guanwei.teamTotal = reader.getInt(i,n++,0);

			guanwei.attrib1 = reader.getStr(i,n++);//光环描述
			guanwei.attrib2 = reader.getStr(i,n++);//光环描述

			guanwei.heroTotal = reader.getInt(i,n++,0);
			guanwei.guildScore = reader.getInt(i,n++,0);
			guanwei.protectTime = reader.getInt(i,n++,0);
			guanwei.heroScore = reader.getInt(i,n++,0);
			guanwei.name = reader.getStr(i,n++);
            guanwei.scale = reader.getFloat(i, n++, 1);
            guanwei.isOgre = guanwei.type == Type.Ogre;
            // Only Ogre rows read this last column.
            if(guanwei.isOgre)
			    guanwei.xmls = reader.getStr(i,n++).Split(',');

			if(!string.IsNullOrEmpty(guanwei.attrib2))
			{
				// The first entry with attrib2 becomes AuraID; later ones are logged and don't
				// replace it.
				if(AuraID == -1)
				{
					AuraID = guanwei.id;
				}
				else
				{
					Debuger.ErrorLog("光环塔配置重复!id:{0}->{1}",AuraID,guanwei.id);
				}
			}
		}
	}
	
	public static System.Collections.Generic.SortedDictionary<int, GWConfig> GetAll()
	{
		return Lists;
	}

	public static GWConfig Get(int id)
	{
		GWConfig gw = null;
		if (Lists.TryGetValue (id, out gw))
			return gw;
		return null;
	}
}
