/*
 * Loads each role's voice lines from a CSV table and looks them up by role id; all ids in one row
 * share a single SndWordData.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Csv;


public class SndWordDefine
{
    public class SndWordData
    {
        public string selectedSndId;
        public string startSndId;
        public string deadSndId;
        public string winSndId;
        public string hitedSndId;
    }
	
    private Dictionary<string, SndWordData> m_wordSndDict = new Dictionary<string, SndWordData>();

    public SndWordData GetSndWordData(string roleId)
    {
        SndWordData wordData;
        if (m_wordSndDict.TryGetValue(roleId, out wordData))
            return wordData;
        else
            return null;
    }

    public void Init()
    {
        m_wordSndDict.Clear();

        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/Snd/roleWordSndDefine.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            int nX = 0;

            string[] keys = reader.getStr(i, nX++).Split(',');
            if (keys.Length == 0)
                continue;

            SndWordData wordSndData = new SndWordData();
            // The columns after the ids are read in the order selected, start, win, dead, hit,
            // which differs from the field order in SndWordData.
            wordSndData.selectedSndId = reader.getStr(i, nX++);
            wordSndData.startSndId = reader.getStr(i, nX++);
            wordSndData.winSndId = reader.getStr(i, nX++);
            wordSndData.deadSndId = reader.getStr(i, nX++);
            wordSndData.hitedSndId = reader.getStr(i, nX++);

            foreach (string key in keys)
            {
                // A repeated role id is logged and keeps its first row; GetSndWordData returns
                // null for ids that were not loaded.
                if (m_wordSndDict.ContainsKey(key))
                    Debuger.LogError("角色台词定义表存在重复的角色id，roleid:" + key);
                else
                    m_wordSndDict.Add(key, wordSndData);
            }
        }
    }
}
