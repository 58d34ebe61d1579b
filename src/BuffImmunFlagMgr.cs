/*
 * Tracks immunity entries by integer id and keeps a count per flag type string, so a flag stays in
 * m_immunFlagTypsDict while at least one stored entry names it. AddImmunInfo stores the array,
 * raises each flag's count and returns the new id. RemoveImmunInfo lowers or drops those counts
 * and deletes the entry. Ids come from a counter that is raised on each add and never reset here,
 * so a removed id is not handed out again by later adds.
 */
using System;
using System.Collections.Generic;


public class BuffImmunFlagMgr
{
    // 免疫信息的计数，用于产生id用于定位免疫信息
    private Int32 m_addImmunInfoCnt;

    // 免疫信息
    private Dictionary<Int32, ImmunInfo> m_immunInfosDict;
    /// <summary>
    /// Maps flag type to the number of stored entries listing it; a flag repeated inside one array
    /// is counted twice, and removal lowers it twice as well.
    /// </summary>
    public Dictionary<string, int> m_immunFlagTypsDict;

    public BuffImmunFlagMgr()
    {
        m_immunInfosDict = new Dictionary<Int32, ImmunInfo>();
        m_immunFlagTypsDict = new Dictionary<string, int>();
    }

    /// <summary>
    /// 增加免疫信息
    /// </summary>
    /// <returns>免疫信息id</returns>
    public Int32 AddImmunInfo(String[] flagTypes)
    {
        var immunInfo = new ImmunInfo(flagTypes);

        // 在免疫信息列表增加
        m_immunInfosDict.Add(m_addImmunInfoCnt, immunInfo);

        // 增加免疫mask
        for (int i = 0; i < flagTypes.Length; i++)
        {
            if (m_immunFlagTypsDict.ContainsKey(flagTypes[i]))
            {
                m_immunFlagTypsDict[flagTypes[i]]++;
            }
            else
            {
                m_immunFlagTypsDict.Add(flagTypes[i], 1);
            }
        }

        // 增加免疫信息
        m_addImmunInfoCnt++;

        // Returns the id the entry was stored under: the first call stores under 0, moves the
        // counter to 1 and returns 0.
        return m_addImmunInfoCnt - 1;
    }


    /// <summary>
    /// 移除免疫信息
    /// </summary>
    /// <param name="infoID"></param>
    /// <returns>移除是否成功</returns>
    public Boolean RemoveImmunInfo(Int32 infoID)
    {
        if (m_immunInfosDict.ContainsKey(infoID))
        {
            // 取免疫信息
            var immunInfo = m_immunInfosDict[infoID];

            // 移除免疫标志
            for (int i = 0; i < immunInfo.m_immunFlagTypes.Length; i++)
            {
                if (m_immunFlagTypsDict.ContainsKey(immunInfo.m_immunFlagTypes[i]))
                {
                    // At a count of 1 the key is removed instead of lowered to 0, so ContainsKey
                    // alone tells whether a flag is active.
                    if (m_immunFlagTypsDict[immunInfo.m_immunFlagTypes[i]] > 1)
                    {
                        m_immunFlagTypsDict[immunInfo.m_immunFlagTypes[i]]--;
                    }
                    else
                    {
                        m_immunFlagTypsDict.Remove(immunInfo.m_immunFlagTypes[i]);
                    }
                }
            }

            // 移除免疫信息
            m_immunInfosDict.Remove(infoID);

            return true;
        }

        return false;
    }



    public class ImmunInfo
    {
        //免疫标志组三个，取或
        public String[] m_immunFlagTypes;


        public ImmunInfo(string[] flagTypes)
        {
            // The caller's array is kept by reference, so editing it after adding changes which
            // counts RemoveImmunInfo lowers.
            m_immunFlagTypes = flagTypes;
        }



    }
}
