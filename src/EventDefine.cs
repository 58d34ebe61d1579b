/*
 * Loads the event type table from a CSV config into a static map from event name to category, and
 * looks categories up by name. Load must run before GetType; it clears earlier entries, so it can
 * be run again.
 */
using System.Collections.Generic;

using Csv;
using UnityEngine;

public class EventDefine
{
    static Dictionary<string, Info> m_types = new Dictionary<string, Info>();

    public class Info
    {
        public int handelType;//事件分类：1 技能事件，2 buff事件，3 位移事件，4 移动控制事件，5 角色相关事件，6 角色属性变化事件
    }

    public static void Load()
    {
        m_types.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/skill/EventTypeData.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            Info info = new Info();
            string name = reader.getStr(i, 1);
            if (string.IsNullOrEmpty(name)) continue;

            // Name is read from column 1 and category from column 3; an unparsable category leaves
            // handelType at 0.
            int.TryParse(reader.getStr(i, 3), out info.handelType);
            
            if (!m_types.ContainsKey(name))
            {
                m_types.Add(name, info);
            }
            else
            {
                // The first row with a name is kept and later duplicates are only logged.
                Debuger.LogError("事件说明表重复 name=" + name);
            }
        }
    }
    
    public static Info GetType(string name)
    {
        // Unknown names return null.
        Info ret = null;
        m_types.TryGetValue(name, out ret);
        return ret;
    }
}
