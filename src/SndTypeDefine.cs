/*
 * Loads sound settings for flying objects and buffs from one CSV table into two lookups keyed by
 * type id. Init must run before the getters, which return null for unknown ids.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using Csv;
using System;


public class SndTypeDefine
{
    public class TypeInfo
    {
        public bool isFollow;
        public bool isLoop;
        public string typeID = string.Empty;
        public string sndID = string.Empty;
    }

    private Dictionary<string, TypeInfo> m_ufoInfosDict;
    private Dictionary<string, TypeInfo> m_buffInfosDict;

    public void Init()
    {
        m_ufoInfosDict = new Dictionary<string, TypeInfo>();
        m_buffInfosDict = new Dictionary<string, TypeInfo>();

        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/Snd/flySndDefine.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            TypeInfo config = new TypeInfo();
            int nX = 0;

            // The columns are type id, category, sound id, follow flag and loop flag; a flag is
            // true only for the exact text "1".
            config.typeID = reader.getStr(i, nX++);
            string type = reader.getStr(i, nX++);
            config.sndID = reader.getStr(i, nX++);
            config.isFollow = reader.getStr(i,nX++).Equals("1") ? true : false;
            config.isLoop = reader.getStr(i, nX++).Equals("1") ? true : false;

            // Rows with a category other than "ufo" or "buff" are skipped, and a repeated id in
            // the same category makes Dictionary.Add throw.
            if (type.Equals("ufo"))
                m_ufoInfosDict.Add(config.typeID, config);
            else if (type.Equals("buff"))
                m_buffInfosDict.Add(config.typeID, config);
        }
    }

    public TypeInfo GetUFOSndInfo(string id)
    {
        TypeInfo config;
        if (m_ufoInfosDict.TryGetValue(id, out config))
        {
            return config;
        }
        return null;
    }

    public TypeInfo GetBuffSndInfo(string id)
    {
        TypeInfo config;
        if (m_buffInfosDict.TryGetValue(id, out config))
        {
            return config;
        }
        return null;
    }
}
