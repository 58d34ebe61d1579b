/*
 * Builds a sound-id lookup from two CSV files, sndDefine.csv and then wordSndDefine.csv, into one
 * dictionary. Init creates a new dictionary each time it is called. If an id appears in both
 * files, the error is logged and the first definition is kept. GetSndInfo returns null for an
 * empty id or an unknown id.
 */
using System;
using System.Collections.Generic;
using Csv;

public class SndDefine
{
    public class Info
    {
        public string id = String.Empty;
        public string file = String.Empty;
        public float volume = 1;
        public int level = 255;
        /// <summary>
        /// No loader here sets groupid, so every entry keeps the value 1.
        /// </summary>
        public int groupid = 1;
    }

    private Dictionary<string, Info> m_manage;

    public void Init()
    {
        m_manage = new Dictionary<string, Info>();
        CsvReader csv = new CsvReader();
        csv.LoadURL("Data/Config/Snd/sndDefine.csv", ',', false, true);
        for (int i = 0; i < csv.getYCount(); i++)
        {
            Info info = new Info();
            int j = 0;
            info.id = csv.getStr(i, j++);
            // A repeated id is logged and its row skipped, so the earlier definition, possibly
            // from the first file, wins.
            if (m_manage.ContainsKey(info.id))
            {
                Debuger.LogError("声音id重复定义，sndid: " + info.id);
                continue;
            }
            // The second column is skipped. The path and file name that follow are joined with no
            // separator added.
            j++;
            string path = csv.getStr(i, j++);
            string filename = csv.getStr(i, j++);
            info.file = path + filename;

            // The volume column is a percentage, so a cell of 80 gives 0.8.
            info.volume = csv.getInt(i, j++, 100) / 100.0f;

            info.level = csv.getInt(i, j++, 255);
            m_manage.Add(info.id, info);
        }
        // The second file is read through the same reader and written into the same dictionary as
        // the first.
        csv.LoadURL("Data/Config/Snd/wordSndDefine.csv", ',', false, true);
        for (int i = 0; i < csv.getYCount(); i++)
        {
            Info info = new Info();
            int j = 0;
            info.id = csv.getStr(i, j++);
            if (m_manage.ContainsKey(info.id))
            {
                Debuger.LogError("声音id重复定义，sndid: " + info.id);
                continue;
            }
            j++;
            string path = csv.getStr(i, j++);
            string filename = csv.getStr(i, j++);
            info.file = path + filename;

            info.volume = csv.getInt(i, j++, 100) / 100.0f;
            info.level = csv.getInt(i, j++, 255);
            m_manage.Add(info.id, info);
        }
    }

    public Info GetSndInfo(string sndid)
    {
        // Returning early also avoids passing a null key to TryGetValue, which would throw.
        if (string.IsNullOrEmpty(sndid))
        {
            return null;
        }

        Info info = null;
        if (m_manage.TryGetValue(sndid, out info))
        {
            return info;
        }
        return null;
    }
}
