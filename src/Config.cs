/*
 * Holds global client settings behind a static instance: the selected server's address, values
 * from baseEtc.csv read through a ConfigLoad, and attribute tables keyed by id. InitEtc fills the
 * public limits and also sets Const.MAX_ROLE_LEVEL. InitAttributes loads the rate and value
 * attribute files into one dictionary through the static ImplLoadAttr, which AttributeAllotParam
 * also uses. InitCapacityRatio fills capacityRatio from CharacterComWeight.csv. GetValue and the
 * TryGet methods only see keys loaded by InitEtc.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Config {
	/// <summary>
	/// The constructor assigns this, so it refers to the most recently constructed Config.
	/// </summary>
	public static Config instance;
	public enum GAME_MODE
	{
		SINGLE,
		NETWORK
	}
    string currentServerIP = string.Empty;
    string currentServerPort = string.Empty;
    string currentServerName = string.Empty;
    GAME_MODE mode = GAME_MODE.NETWORK;

	//描述，id-value
	Dictionary<string, ComAttribute> attrs = new Dictionary<string, ComAttribute>();
	public List<Hashtable> serverList;//服务器列表
	public string city = string.Empty;
    //英雄品质等级下限
    public int slaveQualityLimit;
    //进入英雄副本的等级限制
    public int slaveGradeLimit;
    /// <summary>
    /// The NEAR_PLAYER fields are filled by InitEtc; a missing key leaves 0 for the ints and an
    /// empty string for NEAR_PLAYER_MOVE.
    /// </summary>
    public int NEAR_PLAYER_SHOW_LIMIT;
    public int NEAR_PLAYER_SHOW_DEFAULT;
    public int NEAR_PLAYER_REAL;
    public string NEAR_PLAYER_MOVE;
    public int NEAR_PLAYER_REAL_MAX;
    //各种配置表
    ConfigLoad m_baseConfig = new ConfigLoad();
    //战力供AI伙伴的
    public ComAttribute capacityRatio = new ComAttribute();
    public QteConfig qteConfig = new QteConfig();
    public Config() {
        instance = this;
    }
    public bool IsSingleMode()
    {
        return false;
    }
    public void SetSingleMode(bool isSingle)
    {
        mode = GAME_MODE.SINGLE;
    }
    /// <summary>
    /// 随便拿一个字段
    /// </summary>
    /// <param name="code">Code.</param>
    public string GetValue(string code)
    {
        return m_baseConfig.GetValue(code);
    }
    public bool TryGetFloatValue(string code, out Single value, Single defaultValue)
    {
        return m_baseConfig.TryGetFloatValue(code, out value, defaultValue);
    }
    public bool TryGetIntValue(string code, out Int32 value, Int32 defaultValue)
    {
        return m_baseConfig.TryGetIntValue(code, out value, defaultValue);
    }
	/// <summary>
	/// The values are stored as given; the getters return empty strings until this is called.
	/// </summary>
	public void SetServerAddress(string ip,string port,string name)
	{
        currentServerPort = port;
        currentServerIP = ip;
        currentServerName = name;
	}
	public string GetServerIP()
	{
		return currentServerIP;
	}
    public string GetServerName()
    {
        return currentServerName;
    }
	/// <summary>
	/// Reads "username" from Unity PlayerPrefs, which returns an empty string when nothing is
	/// stored.
	/// </summary>
	public string GetAccountName()
	{
        return UnityEngine.PlayerPrefs.GetString("username");
	}

	public string GetServerPort()
	{
		return currentServerPort;
	}

    /// <summary>
    /// A missing key in GetIntValue or GetValue logs an error and yields 0 or an empty string
    /// rather than throwing.
    /// </summary>
    public void InitEtc()
    {
        m_baseConfig.Load("Data/Config/baseEtc.csv");
        slaveQualityLimit = m_baseConfig.GetIntValue("slaveQualityLimit");
        slaveGradeLimit = m_baseConfig.GetIntValue("slaveGradeLimit");
        city = m_baseConfig.GetValue("city");
        NEAR_PLAYER_SHOW_LIMIT = m_baseConfig.GetIntValue("NEAR_PLAYER_SHOW_LIMIT");
        NEAR_PLAYER_SHOW_DEFAULT = m_baseConfig.GetIntValue("NEAR_PLAYER_SHOW_DEFAULT");
        NEAR_PLAYER_REAL = m_baseConfig.GetIntValue("NEAR_PLAYER_REAL");
        NEAR_PLAYER_REAL_MAX = m_baseConfig.GetIntValue("NEAR_PLAYER_REAL_MAX");
        NEAR_PLAYER_MOVE = m_baseConfig.GetValue("NEAR_PLAYER_MOVE");
        // Writes straight into Const.MAX_ROLE_LEVEL, using 99 when SummonerMaxLevel is missing or
        // not an integer.
        m_baseConfig.TryGetIntValue("SummonerMaxLevel", out Const.MAX_ROLE_LEVEL, 99);
    }

    /// <summary>
    /// Returns the stored object itself, so changes to it alter the table for later callers; an
    /// unknown name gets a new empty ComAttribute that is not stored.
    /// </summary>
    public ComAttribute GetAttributeData(string name)
    {
        ComAttribute cattribute;
        if (!attrs.TryGetValue(name, out cattribute))
        {
            cattribute = new ComAttribute();
        }
        return cattribute;
    }
    /// <summary>
    /// Unlike GetAttributeData, this returns Clone of the stored entry, and a fresh ComAttribute
    /// for an unknown name.
    /// </summary>
    public ComAttribute GetAttributeCopy(string name)
    {
        ComAttribute cattribute;
        if (!attrs.TryGetValue(name, out cattribute))
        {
            return new ComAttribute();
        }
        return cattribute.Clone();
    }
    /// <summary>
    /// Each row gives an id in column 0 and six cells in columns 1 to 6, which go to attribute
    /// indices 0 to 5.
    /// </summary>
    public static void ImplLoadAttr(Dictionary<string, ComAttribute> d, string filepath, bool isRate)
    {
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL(filepath);
        int i = 0; string id = string.Empty;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            i = 0;
            ComAttribute cattribute = new ComAttribute();
            id = reader.getStr(y, i++);
            for (int k = 0; k <= 5; k++)
            {
                cattribute.SetAttributeByString(k, reader.getStr(y, i++));
            }
            // Rows with an empty id are dropped; a repeated id is logged and the first row is
            // kept.
            if (id.Length > 0)
            {
                if (isRate)
                {
                    //因为属性是直接加算，值是小数，所以省略除法。加之用int乘算计算效率极高
                    cattribute.MultiplyValue(0.00001f);
                }
                if (d.ContainsKey(id))
                {
					Debuger.LogError("属性重复 id=" + id);
                }
                else
                {
                    d.Add(id, cattribute);
                }
            }
        }
    }
    /// <summary>
    /// Both files feed one dictionary and the rate file loads first, so an id present in both keeps
    /// its rate row and the value row is logged as a duplicate.
    /// </summary>
    public void InitAttributes()
    {
        attrs.Clear();
        //读取属性
        ImplLoadAttr(attrs, "Data/Config/Attribute/AttributesRate.csv",true);
        ImplLoadAttr(attrs, "Data/Config/Attribute/AttributesValue.csv", false);
    }
    /// <summary>
    /// Column 0 of each row is consumed as an id. Every row writes into the same capacityRatio, so
    /// with several rows a later row overwrites an earlier one at shared indices.
    /// </summary>
    public void InitCapacityRatio()
    {
        capacityRatio.Reset();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/role/CharacterComWeight.csv");
        int i = 0; string id = string.Empty;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            i = 0;
            id = reader.getStr(y, i++);
            // Runs getXCount(y) - 1 times so the id column is not counted; a row of 5 cells sets
            // indices 0 to 3.
            for (int k = 0; k<reader.getXCount(y) - 1;k++)
            {
                capacityRatio.SetAttributeByString(k, reader.getStr(y, i++));
            }
        }
    }
}
