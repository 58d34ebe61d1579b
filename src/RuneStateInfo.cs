/*
 * Loads per-rune effect rows from FuWenEffect.csv, keyed by their first column, and finds the row
 * for a given item id and star; RuneNewData uses it for the battle bonus and same-group checks.
 */
using System.Collections.Generic;
using Csv;

public class RuneStateInfo
{
    public string m_only_id;
    public string m_item_id;
    public int m_same_id;
    public int m_start;
    public string m_state_id;
    public float m_add_fight;
    private static Dictionary<string,RuneStateInfo> runeStateInfo = new Dictionary<string,RuneStateInfo>();
    public static void Init()
    {
        runeStateInfo.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/FuWenEffect.csv", ',', false, true);
        int x = 0;
        RuneStateInfo info;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            x = 0;
            info = new RuneStateInfo();
            info.m_only_id = reader.getStr(y,x++);
            info.m_item_id= reader.getStr(y,x++);
            info.m_same_id=reader.getInt(y,x++,0);
            info.m_start = reader.getInt(y,x++,0);
            info.m_state_id= reader.getStr(y,x++);
            info.m_add_fight = reader.getFloat(y,x++,0.0f);
            // Rows without an id, or with a repeated one, are dropped and the first row is kept.
            if (info.m_only_id != null && !runeStateInfo.ContainsKey(info.m_only_id))
            {
                runeStateInfo.Add(info.m_only_id, info);
            }
        }
    }

    /// <summary>
    /// Scans every row and returns the first whose item id and star both match, or null when no row
    /// matches, such as for a star with no row.
    /// </summary>
    public static RuneStateInfo runeInfo(string itemId, int star)
    {
        foreach (var item in runeStateInfo)
        {
            if (item.Value.m_item_id == itemId&&item.Value.m_start==star)
            {
                return item.Value;
            }
        }
        return null;
    }
}
