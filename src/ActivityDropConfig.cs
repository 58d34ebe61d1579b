/*
 * Loads per-level, per-role activity drop settings from a CSV into a static table keyed by level
 * ID and then by role ID, and answers lookups against that table. LoadTable has to run before
 * IsHasActivityDrop or GetRoleDropData can find anything, because the table starts empty and is
 * only filled there. Each call to LoadTable rebuilds the table from scratch.
 */
using System.Collections.Generic;

/// <summary>
///与策划约定协议需与服务器统一配置协议.注意属性的先后顺序.
/// </summary>
public class ActivityDropConfig
{
  public class ActivityRoleDropData
  {
    public Dictionary<string, ActivityRoleDropItem> m_roleDropDict = new Dictionary<string, ActivityRoleDropItem>();

    /// <summary>
    /// Returns null when the role has no row for this level; a null roleID makes the dictionary
    /// throw ArgumentNullException.
    /// </summary>
    public ActivityRoleDropItem GetRoleDrop(string roleID)
    {
      ActivityRoleDropItem item = null;
      if (m_roleDropDict.TryGetValue(roleID, out item))
      {
        return item;
      }
      return null;
    }
  }

  public class ActivityRoleDropItem
  {
    public string levelID;
    public string roleID;
    public float minPercent;
    public float maxPercent;
    public float percentClamp;
    public string dropID;
    public string percentEffect = string.Empty;
  }

  /// <summary>
  /// 检查关卡是否有活动
  /// </summary>
  public static bool IsHasActivityDrop(string levelID)
  {
    if (s_activityRoleDropTable.ContainsKey(levelID))
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// 按关卡ID 取对应活动数据
  /// </summary>
  public static ActivityRoleDropData GetRoleDropData(string levelID)
  {
    if (s_activityRoleDropTable.ContainsKey(levelID))
    {
      return s_activityRoleDropTable[levelID];
    }
    return null;
  }

  private static Dictionary<string, ActivityRoleDropData> s_activityRoleDropTable = new Dictionary<string, ActivityRoleDropData>();

  public static void LoadTable()
  {
    s_activityRoleDropTable.Clear();
    Csv.CsvReader file = new Csv.CsvReader();
    file.LoadURL("Data/Config/ActivityDrop/ActivityRoleDropTable.csv", ',', false, true);

    int index = 0;
    // Columns are read in a fixed order through the index counter: level, role, percent pair,
    // clamp, drop ID, effect. Inserting a column shifts every later field.
    for (int i = 0; i < file.getYCount(); i++)
    {
      index = 0;
      string levelID = file.getStr(i, index++);
      // Rows with an empty level ID are skipped and create no level entry.
      if (string.IsNullOrEmpty(levelID))
      {
        continue;
      }

      if (!s_activityRoleDropTable.ContainsKey(levelID))
      {
        s_activityRoleDropTable.Add(levelID, new ActivityRoleDropData());
      }
     
      string roleID = file.getStr(i, index++);

      // The level entry already exists at this point. For a repeated level/role pair the first row
      // is kept and later rows are only logged.
      if (s_activityRoleDropTable[levelID].m_roleDropDict.ContainsKey(roleID))
      {
        Debuger.LogError("活动分数表的角色配置重复, levelID: " + levelID + ", roleID:" + roleID);
        continue;
      }

      ActivityRoleDropItem item = new ActivityRoleDropItem();
      item.levelID = levelID;
      item.roleID = roleID;
      // The percent cell holds two comma-separated numbers, e.g. "0.2,0.8" gives min 0.2 and max
      // 0.8. Any other count of parts leaves both fields at 0.
      string[] percentData = file.getStr(i, index++).Split(',');
      if (percentData.Length == 2)
      {
        item.minPercent = Csv.Util.FloatParse(percentData[0], 0);
        item.maxPercent = Csv.Util.FloatParse(percentData[1], 0);
      }
      item.percentClamp = file.getFloat(i, index++, 1);
      item.dropID = file.getStr(i, index++);
      item.percentEffect = file.getStr(i, index++);

      s_activityRoleDropTable[levelID].m_roleDropDict.Add(roleID, item);
    }
  }

}
