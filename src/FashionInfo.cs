/*
 * Reads fashion rows from a CSV into two static lookups: one keyed by prop id and one grouping
 * rows by role id. It also turns each row's "role|value" pieces into acquisition way ids and
 * descriptions for the summoner's first hero. Init must run before any lookup. On each call,
 * GetWayId and GetWayDes parse the row into shared static dictionaries, copy the result and then
 * pick the entry keyed by the first hero id. GetFirstId scans a role's rows for the one flagged as
 * the initial fashion.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Csv;

public class FashionInfo
{
    /// <summary>
    /// Holds one row per prop id. When a prop id repeats, the first row in the file is kept and
    /// later rows are dropped from both lookups.
    /// </summary>
    private static Dictionary<string, FashionInfo> infoRoleDic = new Dictionary<string, FashionInfo>();
    /// <summary>
    /// Maps each role id to its rows in CSV order, and fills in step with infoRoleDic.
    /// </summary>
    private static Dictionary<string, List<FashionInfo>> infoDic = new Dictionary<string, List<FashionInfo>>();
    /// <summary>
    /// Scratch buffer that ResolveGetWayInfo clears and refills on every call. The returned
    /// reference is shared, so callers copy it before the next call.
    /// </summary>
    private static Dictionary<string, GetWayInfo> getWayInfo = new Dictionary<string, GetWayInfo>();
    /// <summary>
    /// Scratch buffer that ResolveGetDesInfo clears and refills on every call. Callers copy it for
    /// the same reason as getWayInfo.
    /// </summary>
    private static Dictionary<string, GetDesInfo> getDesinfo = new Dictionary<string, GetDesInfo>();

    public string m_prop_id;                       //主键
    public string m_roleID;                      //侠客ID
    public string m_fashion_modle;               //时装模型
    public float m_capacityValue;               //战斗力 值
    public float m_capacityRate;                //战斗力 结算比例
    public string[] m_getItemWay;               //获取途径
    public string[] m_DesStr;                   //描述
    public int m_isFormer;                      //是否是初始时装
    public string m_price;                        //寻宝价格
    public int m_limitTime;                     //限时时间
    public int m_rankNum;                       //排名加速
    public int m_vip;                            //VIP条件

    public static void Init()
    {
        infoDic.Clear();
        infoRoleDic.Clear();
        Csv.CsvReader mCsvReader = new Csv.CsvReader();
        mCsvReader.LoadURL("Data/Config/fashionNew.csv", ',', false, true);
        FashionInfo info;
        int row = 0;
        for (int i = 0; i < mCsvReader.getYCount(); i++)
        {
            row = 0;
            info = new FashionInfo();
            info.m_prop_id = mCsvReader.getStr(i, row++);
            info.m_roleID = mCsvReader.getStr(i, row++);
            info.m_fashion_modle = mCsvReader.getStr(i, row++);
            info.m_capacityValue = mCsvReader.getFloat(i, row++, 0f);
            info.m_capacityRate = mCsvReader.getFloat(i, row++, 0f);
            char[] trimChars = new char[] { ',' };
            // TrimEnd drops trailing commas before Split, so "a|1,b|2," gives two pieces and no
            // empty tail. An empty cell still gives one empty piece, which the Resolve methods
            // skip because it has no '|'.
            info.m_getItemWay = mCsvReader.getStr(i, row++).TrimEnd(trimChars).Split(',');
            info.m_DesStr = mCsvReader.getStr(i, row++).TrimEnd(trimChars).Split(',');
            info.m_isFormer = mCsvReader.getInt(i, row++, 0);
            info.m_price = mCsvReader.getStr(i, row++);
            // Skips one column between the price and the limit time; that column is not read.
            row += 1;
            info.m_limitTime = mCsvReader.getInt(i, row++, 0);
            info.m_rankNum = mCsvReader.getInt(i, row++, 0);
            info.m_vip = mCsvReader.getInt(i, row++, 0);
            // Drops rows with an empty prop id, and drops any prop id that was already added.
            if (!string.IsNullOrEmpty(info.m_prop_id) && !infoRoleDic.ContainsKey(info.m_prop_id))
            {
                AddToDic(info);

                infoRoleDic.Add(info.m_prop_id, info);
            }
        }
    }

    static void AddToDic(FashionInfo info)
    {
        List<FashionInfo> infoList = null;
        // The list for a role id is created the first time that role id appears.
        if (!infoDic.TryGetValue(info.m_roleID, out infoList))
        {
            infoList = new List<FashionInfo>();
            infoDic.Add(info.m_roleID, infoList);
        }
        infoList.Add(info);
    }

    public static FashionInfo GetInfo(string propID)
    {
        // Returns null for a null id or an unknown id. The null check matters because
        // Dictionary.TryGetValue throws on a null key.
        if (propID == null) return null;
        FashionInfo info = null;
        if (infoRoleDic.TryGetValue(propID, out info))
        {
            return info;
        }

        return null;
    }

    public static List<FashionInfo> GetInfoList(string roleID)
    {
        List<FashionInfo> info = null;
        // Returns the stored list itself, not a copy, or null when the role has no rows.
        if (infoDic.TryGetValue(roleID, out info))
        {
            return info;
        }
        return null;
    }

    static Dictionary<string, GetWayInfo> ResolveGetWayInfo(string propid)
    {
        getWayInfo.Clear();
        FashionInfo fashioninfo = FashionInfo.GetInfo(propid);
        if (fashioninfo == null) return getWayInfo;
        // Each piece must be exactly "role|wayId": for example, "1001|2" gives key "1001" and way
        // 2. Pieces with more or fewer '|' are skipped. A way that is not a number becomes 0,
        // because TryParse sets 0 when it fails. If a role id repeats, its first piece is kept.
        for (int i = 0; i < fashioninfo.m_getItemWay.Length; i++)
        {
            GetWayInfo waydata = new GetWayInfo();
            string[] tempstr = fashioninfo.m_getItemWay[i].Split('|');
            if (tempstr.Length == 2)
            {
                waydata.m_roleId = tempstr[0];
                int.TryParse(tempstr[1], out waydata.m_wayId);

                if (propid != null && !getWayInfo.ContainsKey(waydata.m_roleId))
                {
                    getWayInfo.Add(waydata.m_roleId, waydata);
                }
            }
        }
        return getWayInfo;
    }

    static Dictionary<string, GetDesInfo> ResolveGetDesInfo(string propid)
    {
        getDesinfo.Clear();
        FashionInfo fashioninfo = FashionInfo.GetInfo(propid);
        if (fashioninfo == null) return getDesinfo;
        // Uses the same "role|text" split as ResolveGetWayInfo. Pieces without exactly one '|' are
        // skipped, and the first description for a role id is kept.
        for (int i = 0; i < fashioninfo.m_DesStr.Length; i++)
        {
            GetDesInfo desinfo = new GetDesInfo();
            string[] tempstr = fashioninfo.m_DesStr[i].Split('|');
            if (tempstr.Length == 2)
            {
                desinfo.m_roleId = tempstr[0];
                desinfo.m_Des = tempstr[1];

                if (propid != null && !getDesinfo.ContainsKey(desinfo.m_roleId))
                {
                    getDesinfo.Add(desinfo.m_roleId, desinfo);
                }
            }
        }
        return getDesinfo;
    }

    /// <summary>
    /// 根据时装物品获取途径ID
    /// </summary>
    /// <param name="propid"></param>
    /// <returns></returns>
    public static int GetWayId(string propid)
    {
        // Returns 1 when the row is missing or has no piece for the first hero.
        int id = 1;//获取途径=寻宝
        // The copy keeps the result from being cleared by the next ResolveGetWayInfo call.
        Dictionary<string, GetWayInfo> tempdic = new Dictionary<string, GetWayInfo>(ResolveGetWayInfo(propid));
        string Firstroleid = GameData.instance.summoner.firstHeroId;
        GetWayInfo getwaydata = new GetWayInfo();
        if (tempdic.TryGetValue(Firstroleid, out getwaydata))
        {
            id = getwaydata.m_wayId;
        }

        return id;
    }

    public static string GetWayDes(string propid)
    {
        // Returns an empty string when the row is missing or has no description for the first
        // hero.
        string des = string.Empty;
        Dictionary<string, GetDesInfo> tempdic = new Dictionary<string, GetDesInfo>(ResolveGetDesInfo(propid));
        string Firstroleid = GameData.instance.summoner.firstHeroId;
        GetDesInfo getdesdata = new GetDesInfo();
        if (tempdic.TryGetValue(Firstroleid, out getdesdata))
        {
            des = getdesdata.m_Des;
        }

        return des;
    }

    public class GetWayInfo
    {
        public string m_roleId;                 //主键——查询参数
        public int m_wayId;                 //获取途径
    }

    public class GetDesInfo
    {
        public string m_roleId;                 //主键——查询参数
        public string m_Des;                    //描述
    }

    /// <summary>
    /// 暂时用来获得时装的初始ID，用于记录
    /// </summary>
    /// <param name="roleData"></param>
    /// <returns></returns>
    public static string GetFirstId(RoleData roleData)
    {
        string str = string.Empty;
        List<FashionInfo> tempList = new List<FashionInfo>();


        // If several rows for the role have m_isFormer equal to 1, the last one wins. The result
        // is an empty string when the role is unknown or no row is flagged.
        if (infoDic.TryGetValue(roleData.roleid, out tempList))
        {
            for (int i = 0; i < tempList.Count; i++)
            {
                if (tempList[i].m_isFormer == 1)
                {
                    str = tempList[i].m_prop_id;
                }
            }
        }
        return str;
    }
}
