/*
 * Holds the role-selection table from a CSV file in a static dictionary keyed by role ID, and
 * answers lookups by model ID or by screen position. LoadTable must run before HasConfig or either
 * lookup returns anything. Both lookups scan every entry and return the first match in dictionary
 * enumeration order; a missing model is logged as an error, a missing position is not.
 */
using System.Collections.Generic;
using Csv;

public class UISelectPlayerConfig
{
    public class SelectPlayerConfigItem
    {
        public string m_roleID;
        public string m_modelID;
        public string m_roleName;                     // 名称
        public string m_description;                  // 内容简述
        public string m_description02;                // 英雄介绍
        public string m_pos;                          // 所在位置
        public string m_camAnimName;                  // 摄像机动画名称
        public string m_idleAnimName;                 // 站立动画名称
        public string m_showAnimName;                 // 角色展示动画
    }
    /// <summary>
    /// Starts empty with capacity 0 and is filled only by LoadTable.
    /// </summary>
    private static Dictionary<string, SelectPlayerConfigItem> s_playerConfigDict = new Dictionary<string, SelectPlayerConfigItem>(0);

    public static bool HasConfig() 
    {
        return s_playerConfigDict.Count == 0 ? false : true;
    }
    // 角色模型
    public static bool IsHasRoleModel(string modelName, out SelectPlayerConfigItem outItem)
    {
        foreach (var s in s_playerConfigDict)
        {
            if (s.Value.m_modelID.Equals(modelName))
            {
                outItem = s.Value;
                return true;
            }
        }
        outItem = null;
        Debuger.LogError("没有找到角色模型配置信息：" + modelName);
        return false;
    }
    // 角色在角色选择界面的位置
    public static bool IsHasPosModel(string pos, out SelectPlayerConfigItem outItem)
    {
        foreach (var s in s_playerConfigDict)
        {
            if (s.Value.m_pos.Equals(pos))
            {
                outItem = s.Value;
                return true;
            }
        }
        outItem = null;
        return false;
    }

    public static void LoadTable()
    {
        // Clearing first makes a second call replace the table instead of adding to it.
        s_playerConfigDict.Clear();

        CsvReader csvTable = new CsvReader();
        csvTable.LoadURL("Data/Config/SelectPlayerConfigTable.csv", ',');

        // x advances after every read, so the assignments below must stay in the file's column
        // order; for example, m_pos comes from column 5, counting the role ID as column 0.
        int x = 0, y = 0;
        for (y = 0; y < csvTable.getYCount(); y++)
        {
            x = 0;
            string roleID = csvTable.getStr(y, x++);
            // Rows with an empty first column are skipped, and a repeated role ID keeps only its
            // first row.
            if (string.IsNullOrEmpty(roleID))
            {
                continue;
            }
            if (s_playerConfigDict.ContainsKey(roleID))
            {
                continue;
            }
            SelectPlayerConfigItem item = new SelectPlayerConfigItem();
            item.m_roleID = roleID;
            item.m_modelID = csvTable.getStr(y, x++);
            item.m_roleName = csvTable.getStr(y, x++);
            item.m_description = csvTable.getStr(y, x++);
            item.m_description02 = csvTable.getStr(y, x++);
            item.m_pos = csvTable.getStr(y, x++);
            item.m_camAnimName = csvTable.getStr(y, x++);
            item.m_idleAnimName = csvTable.getStr(y, x++);
            item.m_showAnimName = csvTable.getStr(y, x++);
            s_playerConfigDict.Add(roleID, item);
        }
    }
}
