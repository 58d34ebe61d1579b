/*
 * Loads the main-city NPC table from CSV into a static dictionary keyed by role id, and hands out
 * one CityNpcData per NPC. Init must run before GetById, which returns null for any id that was
 * not loaded. Each entry carries the NPC's talk ids, its NPC and system module types, the text and
 * parameter passed to its panel, and an optional active date range that is checked against server
 * time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主城npc读取配置表数据
/// </summary>
public class CityNpcConfig
{
    #region 数据结构
    /// <summary>
    /// One parsed CSV row. The int type columns are kept both as raw values and cast to their
    /// enums.
    /// </summary>
    public class CityNpcData
    {
        public string m_roleId;                     //角色在角色表的id
        public string[] m_talkIds;                  //随机不同的npc对话
        public int m_npcType;                       //npc是否有关联系统功能
        public CityNpcController.NpcType m_npcModuleType;       //npc类型枚举
        public int m_moduleType;                    //条目枚举值
        public SystemManager.SystemEnum m_sysModuleType;                 //系统枚举
        public string m_moduleParam;                //模块默认值
        public string m_moduleName;                 //模块名称
        public string m_entryName;                  //条目名称
        public string m_activeDatesContent;
        public DateTime m_startDate;                //npc显示开启时间
        public DateTime m_endDate;                  //npc显示结束时间
        //只有是随机对话组的npc需要活动时间限制，不是随机对话组的npc本身没有时间限制，活动需要的时间限制，由活动系统管理

        //npcType类型默认为NPC的话，就读取对话表的数据
        //npc类型为模块类型的读取模块类型

        /// <summary>
        /// 解析活动时间
        /// </summary>
        /// <param name="dataParams"></param>
        public void ParseActiveDates(string dataParams)
        {
            m_activeDatesContent = dataParams;
            if (!string.IsNullOrEmpty(dataParams))
            {
                // Only an exact start,end pair is parsed. Any other count leaves both dates at
                // their default value.
                string[] dates = dataParams.Split(',');
                if (dates.Length == 2)
                {
                    // A failed TryParse sets its date to DateTime.MinValue, which for the end date
                    // makes IsOnActiveDate report false.
                    DateTime.TryParse(dates[0], out m_startDate);
                    DateTime.TryParse(dates[1], out m_endDate);
                }
            }
        }

        public bool IsOnActiveDate()
        {
            if (!string.IsNullOrEmpty(m_activeDatesContent))
            {
                DateTime now = ServerTimeSynch.GetServerTime();
                // Both bounds are inclusive: a server time equal to the start or the end still
                // counts as active.
                if (now < m_startDate || now > m_endDate)
                {     
                    return false;
                }
             }
            return true;
        }

        public string GetRandomTalkId()
        {
            if (m_talkIds.Length == 1)
            {
                return m_talkIds[0];
            }
            else if (m_talkIds.Length > 1)
            {
                // Range with int bounds excludes the upper bound, so with three ids, index 0, 1 or
                // 2 is picked with equal chance.
                return m_talkIds[UnityEngine.Random.Range(0, m_talkIds.Length)];
            }
            // Zero ids yields an empty string, which ShowModuleDialog treats as nothing to show.
            return string.Empty;
        }
    }
    #endregion
//----------------------------------------------------------------------

    private static Dictionary<string, CityNpcData> s_cityNpcDataDict = new Dictionary<string, CityNpcData>();

    /// <summary>
    /// 根据角色的id获取相关角色的跳转功能模块信息
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    public static CityNpcData GetById(string roleId)
    {
        CityNpcData cityInfo;
        if (s_cityNpcDataDict.TryGetValue(roleId, out cityInfo))
        {
            return cityInfo;
        }
        return null;
    }

    /// <summary>
    /// 加载csv配置表
    /// </summary>
    public static void Init()
    {
        // Clearing first makes a second Init replace the table instead of adding to it.
        s_cityNpcDataDict.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/story/CityNpcConfig.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); ++i)
        {
            int j = 0;
            // Columns are read left to right by the running index j: role id, talk ids, NPC type,
            // module type, module parameter, module name, entry name, active dates.
            string roleid = reader.getStr(i, j++);
            if (string.IsNullOrEmpty(roleid))
            {
                continue;
            }
            //防止配置重复值
            if (s_cityNpcDataDict.ContainsKey(roleid))
            {
                // The first row for a role id wins; later duplicates are logged and dropped.
                Debuger.LogError("存在重复的主城npc功能配置：" + roleid);
                continue;
            }
            //解析对话列表id
            string talkContent = reader.getStr(i, j++);
            if (string.IsNullOrEmpty(talkContent))
            {
                // A row with no talk ids is logged and skipped, so every loaded NPC has a
                // non-empty talk id column.
                Debuger.LogError("主城npc对话列表为空，id:" + roleid);
                continue;
            }
            //解析npc模块跳转类型
            CityNpcData data = new CityNpcData();
            data.m_roleId = roleid;     //角色表的id
            // Talk ids are separated by semicolons; for example, a;b gives two ids.
            data.m_talkIds = talkContent.Split(';');
            data.m_npcType = reader.getInt(i, j++);     //表明这个npc是否继承了功能系统
            data.m_npcModuleType = (CityNpcController.NpcType)data.m_npcType;       //npc功能枚举
            data.m_moduleType = reader.getInt(i, j++);      //模块功能枚举
            data.m_sysModuleType = (SystemManager.SystemEnum)data.m_moduleType;     //系统功能枚举
            data.m_moduleParam = reader.getStr(i, j++);
            data.m_moduleName = reader.getStr(i, j++);  
            data.m_entryName = reader.getStr(i, j++);
            //活动时间
            string dataParams = reader.getStr(i, j++);
            data.ParseActiveDates(dataParams);

            s_cityNpcDataDict.Add(roleid, data);
        }
    }
}
