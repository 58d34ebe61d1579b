/*
 * Loads object sound settings from a CSV into a name-keyed table that SndManage.PlayObjectSnd
 * reads. One row can name several objects, which then share the same ObjectSndData instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Csv;

public class SndObjectDefine
{
    public class ObjectSndData
    {
        public string m_sndId;
        public float m_delayTime;
        public bool m_followObject;
        public float m_volumeMul = 100f;
    }

    Dictionary<string, ObjectSndData> m_objectSndDict = new Dictionary<string, ObjectSndData>();

    public ObjectSndData GetObjectSndData(string objectName)
    {
        ObjectSndData data;
        if (m_objectSndDict.TryGetValue(objectName, out data))
        {
            return data;
        }
        return null;
    }

    public void Init()
    {
        m_objectSndDict.Clear();
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/Snd/objectSndDefine.csv", ',', false, true);
        for (int i = 0; i < csvReader.getYCount(); ++i)
        {
            int j = 0;

            // The first cell is split on commas into object names that all map to this row.
            string[] objectNames = csvReader.getStr(i, j++).Split(new char[] { ',' });
            if (objectNames.Length == 0)
                continue;

            ObjectSndData data = new ObjectSndData();

            data.m_sndId = csvReader.getStr(i, j++);
            data.m_delayTime = csvReader.getFloat(i, j++, 0);

            // The table gives a percentage, so 50 becomes 0.5, and a missing cell defaults to 100,
            // which becomes 1.0.
            data.m_volumeMul = csvReader.getFloat(i, j++, 100);
            data.m_volumeMul *= 0.01f;

            foreach (string name in objectNames)
            {
                // A name already present keeps its earlier row, and the row's other names are
                // still added.
                if (m_objectSndDict.ContainsKey(name))
                {
                    Debuger.LogError("对象声音定义表存在重复的对象名:" + name);
                    continue;
                }

                m_objectSndDict.Add(name, data);
            }
        }
    }
}
