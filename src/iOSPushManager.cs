/*
 * Schedules local notifications on Android from a CSV table. LoadConfig fills a static list of
 * one-time and daily entries, each with a time in seconds and a text. InitLocalPushs clears all
 * scheduled notifications through the Java activity, then adds one per entry. HasAddLocalPush
 * gates the scheduling step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class iOSPushManager
{
    private const string T1SDK_JAVA_CLASS = "com.bravevan.dallavik.BravevanDallavikActivity";

    public enum LocalPushType
    {
        Once,
        Daily,
    }
    public class LocalPushData
    {
        public LocalPushType m_type;
        public string m_id;
        public int m_seconds;
        public string m_content;
    }

    /// <summary>
    /// Filled by LoadConfig and read by InitLocalPushs, so LoadConfig must run first for anything
    /// to be scheduled.
    /// </summary>
    static List<LocalPushData> m_pushDataList = new List<LocalPushData>();

    public static bool HasAddLocalPush = true;


    private static void _addLocalPushOnce(int intervalSeconds, string body)
    {
        FenroTroSDK.CallJavaClassStatic(T1SDK_JAVA_CLASS, "addLocalPushOnce", intervalSeconds, body);
    }
    private static void _addLocalPushDaily(int seconds, string body)
    {
        FenroTroSDK.CallJavaClassStatic(T1SDK_JAVA_CLASS, "addLocalPushDaliy", seconds, body);
    }

    private static void _clearAllLocalPush() 
    {
        FenroTroSDK.CallJavaClassStatic(T1SDK_JAVA_CLASS, "clearAllNotifys");
    }
    private static void AddLocalPushOnce(int intervalSeconds, string body)
    {
        _addLocalPushOnce(intervalSeconds, body);
    }
    private static void AddLocalPushDaily(int seconds, string body)
    {
        _addLocalPushDaily(seconds, body);
    }

    private static void ClearAllLocalPush()
    {
        _clearAllLocalPush();
    }

    public static void LoadConfig()
    {
        m_pushDataList.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/localPushConfig.csv", ',', false, true);
        int nX = 0;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            nX = 0;
            LocalPushData data = new LocalPushData();
            data.m_id = reader.getStr(y, nX++);
            // Type 0 means one-time and 1 means daily; any other value skips the row.
            int push_type = reader.getInt(y, nX++, 0);
            switch (push_type)
            {
                case 0:
                    data.m_type = LocalPushType.Once;
                    break;
                case 1:
                    data.m_type = LocalPushType.Daily;
                    break;
                default:
                    continue;
            }
            // The time cell is "hour|minute"; e.g. "20|30" gives 20*3600 + 30*60 = 73800 seconds.
            // Non-numeric parts count as 0, and a cell without exactly one '|' skips the row.
            string[] strTime = reader.getStr(y, nX++).Split('|');
            if (strTime.Length != 2)
                continue;
            int hour = 0;
            int min = 0;
            int.TryParse(strTime[0], out hour);
            int.TryParse(strTime[1], out min);
            data.m_seconds = hour * 60 * 60 + min * 60;

            data.m_content = reader.getStr(y, nX++);

            // Rows with empty text are not scheduled.
            if (!string.IsNullOrEmpty(data.m_content))
                m_pushDataList.Add(data);
        }
    }

    private static void InitLocalPushs()
    {
        if (!HasAddLocalPush)
            return;
        // Existing notifications are cleared first, then each entry is added again with its stored
        // seconds.
        ClearAllLocalPush();

        if (m_pushDataList.Count > 0)
        {
            foreach (LocalPushData data in m_pushDataList)
            {
                switch (data.m_type)
                {
                    case LocalPushType.Once:
                        AddLocalPushOnce(data.m_seconds, data.m_content);
                        break;
                    case LocalPushType.Daily:
                        AddLocalPushDaily(data.m_seconds, data.m_content);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
