/*
 * Holds the player's title data. Init rebuilds a per-id state map from a server JSON array, plus a
 * display list of the matching table rows that TitileNameInfo loads from a CSV config into a
 * static lookup. State codes are plain ints stored per id and read back by ReturnTitleState, which
 * also drives the display sort in AllTitleName. m_currentId keeps the worn title as a string, with
 * "-1" meaning none, and the capacity getters look it up in the table. InitStart must run before
 * UpdateTotalAttribute, because it sets the summoner that attribute refreshes are handed to.
 */
using System;
using System.Collections.Generic;

public class TitileNameData
{
    /// <summary>通过协议拿到的玩家个人的称号的数据</summary>
    private Dictionary<string, TitleState> m_stateDic = new Dictionary<string, TitleState>();

    public class TitleState
    {
        public string titleId;             // 主键

        public int state ;      // 0为不可以点，1为使用，2为可用，3为锁定
    }
    
    /// <summary>显示的  推荐次序 表格字段</summary>
    public List<TitileNameInfo> m_titleList = new List<TitileNameInfo>();

    /// <summary>战队的称号ID,有的时候为string.empty;</summary>
    public string m_currentId = "-1";

    private SummonerData m_summoner;

    /// <summary>称号效果导致的总属性加成
    /// 当所有的称号列表或者使用的称号发生改变时改变</summary>
    public ComAttribute m_runeTotalAttribute = new ComAttribute();

    /// <summary>对于roleManager中的测试</summary>
    public bool IsHaveTitle
    {
        get { return m_currentId != "-1"; }
    }

    /// <summary>
    /// 当前战队的名称，初始化的时候来一下，后面范围性到治标中再更新，
    /// 还有就是当皮肤改变后会 引起属性的改变，当佩戴的搜有发生改变时发生改变
    /// 可以从summoner这个SummonerData中取到
    /// </summary>
    /// <param name="nowId"></param>
    public void InitStart(SummonerData summoner, int nowId)//这步操作比较重要，操作顺序要保证
    {
        // Ids of zero or below are stored as the "-1" sentinel, which IsHaveTitle and
        // ChangeNowName treat as no title.
        if (nowId > 0)
        {
            m_currentId = nowId.ToString();
        }
        else
        {
            m_currentId = "-1";
        }
        // The summoner is kept for later UpdateTotalAttribute calls, so this must run before any
        // of them; this first attribute rebuild shows no hint.
        m_summoner = summoner;
        m_summoner.InitRoleAttribute(false); 
    }

    /// <summary>
    /// 从服务器拿到数据进行数组的的初始化
    /// </summary>
    /// <param name="jsonArr"></param>
    public void Init(JSONArray jsonArr)
    {
        // Both collections are rebuilt from scratch, so states and rows from an earlier push do
        // not survive.
        m_stateDic.Clear();
        m_titleList.Clear();
        
            TitleState ts;

            TitileNameInfo info;

        for (int i = 0; i < jsonArr.Count(); i++)
        {
            JSONObject obj = jsonArr.getJSONObject(i);
                ts = new TitleState();
                ts.titleId = obj.getString("id");
                ts.state = obj.getInt("state");

                // Entries with an empty id are dropped and a repeated id keeps only its first
                // state. An id missing from the local table still gets a state entry but no list
                // row.
                if (!string.IsNullOrEmpty(ts.titleId))
                {
                    if (!m_stateDic.ContainsKey(ts.titleId))
                    {
                        m_stateDic.Add(ts.titleId, ts);
                        info = TitileNameInfo.GetTitleInfo(ts.titleId);

                        if (info != null)
                        {
                            m_titleList.Add(info);
                        }
                        else
                        {
                            Debuger.LogError("称号服务器数据和本地表格不一致，称号id=" + ts.titleId);
                        }
                    }
                }            
            }
        
    }

    /// <summary> 所有影响属性的数量发生改变时刷新属性 </summary>
    public void UpdateTotalAttribute(bool showHint)
    {
        m_summoner.InitRoleAttribute(showHint);
    }

    /// <summary>
    /// Sorts the shared list in place and returns that same list rather than a copy, so a caller
    /// holding it sees later sorts.
    /// </summary>
    public List<TitileNameInfo> AllTitleName()
    {
        if (m_titleList.Count > 0)
        {
            m_titleList.Sort(CompareItemID);
        }
        return m_titleList;
    }

    /// <summary>
    /// Orders by state ascending: 0, then 1 (in use), 2 (available), 3 (locked). Within state 2
    /// lower activityOrder comes first, within state 3 lower noActivityOrder, and equal states 0 or
    /// 1 compare as equal. Example: A locked with noActivityOrder 5, B available with activityOrder
    /// 9 and C locked with noActivityOrder 2 sort as B, C, A.
    /// </summary>
    int CompareItemID(TitileNameInfo infoOne, TitileNameInfo infoTwo)
    {
        if (infoOne == null || infoTwo == null) return 0;

        int typeOne = ReturnTitleState( infoOne.titleId);
        int typeTwo = ReturnTitleState(infoTwo.titleId);
        if (typeOne == typeTwo)
        {
            if (typeOne == 2)
            {
                if (infoOne.activityOrder > infoTwo.activityOrder) return 1;
                if (infoOne.activityOrder < infoTwo.activityOrder) return -1;
            }
            if (typeOne == 3)
            {
                if (infoOne.noActivityOrder > infoTwo.noActivityOrder) return 1;
                if (infoOne.noActivityOrder < infoTwo.noActivityOrder) return -1;
            }
        }
        else
        {
            if (typeOne < typeTwo) return -1;
            if (typeOne > typeTwo) return 1;
        }
        return 0;
    }

    /// <summary>改变名称状态</summary>
    public void ChangeTitleState(string id, int stateId)
    {
        // Updates the entry whose titleId matches; an id with no entry is ignored and no new state
        // is added.
        foreach (var item in m_stateDic)
        {
            if (item.Value.titleId == id)
                item.Value.state = stateId;
        }
    }

    /// <summary>通过ID获取 这种称号的状态</summary>
    public int ReturnTitleState(string id)
    {
        // Ids absent from the map report 0, the same value as the not-clickable state.
        TitleState ts = null;
        if (m_stateDic.TryGetValue(id, out ts))
        {
            return ts.state;
        }
        return 0;
    }

    /// <summary>是否有正在使用的称号，如果有则返回id，没有返回空字符串</summary>
    public string IsUseName()
    {
        // Returns the first in-use entry met in dictionary enumeration order.
        foreach (var item in m_stateDic)
        {
            if (item.Value.state == 1)
                return item.Value.titleId;
        }
        return string.Empty;
    }
    /// <summary>判断是否拥有称号,成就，0不可用_1正在使用_2可用_3锁定===========不是那么精确</summary>
    public bool IsHaveTtielName()
    {
        // True as soon as any title is in state 2; in-use and locked titles do not count.
        foreach (var item in m_stateDic)
        {
            if (item.Value.state == 2)
                return true;
        }
        return false;
    }
    /// <summary> 是否有 这个称号 是否是刚刚的 </summary>
    public bool IsHaveName(string id)
    {
        // False only when the id is present and locked (state 3); an unknown id gives true.
        // UITitileNameAgent calls this before storing a pushed state, so it sees the earlier
        // state.
        foreach (var item in m_stateDic)
        {
            if (item.Value.titleId == id && item.Value.state == 3)
                return false;

        }
        return true;
    }
    /// <summary>判断成就里面是否有新称号</summary>
    public bool IsHaveNew()
    {
        for (int i = 0; i < m_titleList.Count; i++)
        {
           
        }
        return false;
    }

    /// <summary>
    /// 更换名称
    /// </summary>
    /// <param name="id"></param>
    public void ChangeNowName(string id)
    {
        // Stores the id as given, with no check against the table or the state map; "-1" clears
        // it.
        m_currentId = id;
    }

    /// <summary>得到当前值对于装备评分的影响</summary>
    public float GetCapacityRate()
    {
        // Returns 0 when the current id has no table row.
        TitileNameInfo info = TitileNameInfo.GetTitleInfo(m_currentId);

        if (info != null)
            return info.capacityRate;
        else
            return 0;
    }

    /// <summary>
    /// Same lookup as GetCapacityRate, but gives the flat contribution instead of the rate; 0 when
    /// there is no table row.
    /// </summary>
    public float GetCapacityValue()
    {
        TitileNameInfo info = TitileNameInfo.GetTitleInfo(m_currentId);
        if (info != null)
            return info.capacityValue;
        else
            return 0;
    }
}

/// <summary>从表格读取</summary>
public class TitileNameInfo
{
    /// <summary>主键</summary>
    public string titleId;

    /// <summary>1非战队称号，2战队称号【非玩家称号】</summary>
    public int titleType = 0;

    /// <summary>称号名称</summary>
    public string titleName;

    /// <summary>称号说明</summary>
    public string titleInfomtion;

    /// <summary>称号的URL</summary>
    public string titleURL;

    /// <summary>称号的排序1</summary>
    public int noActivityOrder;

    /// <summary>称号的排序2</summary>
    public int activityOrder;

    /// <summary>属性增加提升，结合BuffPrototype表得到状态</summary>
    public string[] titleStateId;

    /// <summary>对搜藏评分的贡献值</summary>
    public float capacityValue;

    /// <summary>收藏评分的加成百分比</summary>
    public float capacityRate;

    /// <summary>特效ID，防止特效不正确，静态化处理</summary>
    public int effectId;

    /// <summary>
    /// Reads the CSV row by row, one field per column in a fixed order. The static lookup is
    /// cleared first, so a second call replaces the data instead of merging it.
    /// </summary>
    public static void Init()
    {
        infoTitleDic.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/TitleName.csv",',',false,true);

        TitileNameInfo info;
        int line = 0;
        for (int i = 0; i < reader.getYCount(); i++)
        {
            line = 0;
            info = new TitileNameInfo();
            info.titleId = reader.getStr(i,line++);
            info.titleType = reader.getInt(i,line++,0);
            info.titleName = reader.getStr(i, line++);
            info.titleInfomtion = reader.getStr(i,line++);
            info.titleURL = reader.getStr(i, line++);
            info.noActivityOrder = reader.getInt(i,line++,0);
            info.activityOrder = reader.getInt(i, line++, 0);

            // Skips one column that no field here reads.
            ++line;
            string str = reader.getStr(i, line++);
           
            // The cell is a comma list of buff ids. A trailing comma is trimmed first, so
            // "101,102," gives two ids; an empty cell gives one empty entry.
            info.titleStateId = str.TrimEnd(',').Split(',');
            info.capacityValue = reader.getFloat(i,line++,0);
            info.capacityRate = reader.getFloat(i,line++,0);
            info.effectId = reader.getInt(i, line++, 0);
            // Rows with an empty id are dropped and a repeated id keeps its first row.
            if (!string.IsNullOrEmpty(info.titleId))
            {
                if (!infoTitleDic.ContainsKey(info.titleId))
                {
                    infoTitleDic.Add(info.titleId, info);
                }
            }
        }
    }

    static private Dictionary<string, TitileNameInfo> infoTitleDic = new Dictionary<string, TitileNameInfo>();

    /// <summary>
    /// Returns null for an id with no row.
    /// </summary>
    static public TitileNameInfo GetTitleInfo(string id)
    {
        TitileNameInfo info = null;

        if (infoTitleDic.TryGetValue(id, out info))
        {
            return info;
        }
        return info;
    }
}
