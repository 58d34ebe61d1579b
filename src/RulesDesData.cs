/*
 * Loads the rule table from RuleConfig.csv into a static dictionary keyed by the first column,
 * keeping id, name and description for each row, and answers lookups by id. Init must run before
 * GetRuleInfo; it clears earlier entries, and a repeated id keeps its first row.
 */
using System.Collections.Generic;
using Csv;

public class RulesDesData 
{
    public string m_id;
    public string m_name;
    public string m_des;
    private static Dictionary<string, RulesDesData> m_dic = new Dictionary<string, RulesDesData>();
    public static void Init()
    {
        m_dic.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/RuleConfig.csv", ',', false, true);
        int x = 0;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            x =0;
            RulesDesData info = new RulesDesData();
            info.m_id = reader.getStr(y, x++);
            info.m_name = reader.getStr(y, x++);
            info.m_des = reader.getStr(y, x);
            if (info.m_id != null && !m_dic.ContainsKey(info.m_id))
            {
                m_dic.Add(info.m_id, info);
            }
        }
    }
    public static RulesDesData GetRuleInfo(string id)
    {
        // TryGetValue overwrites sdata, so a missing id yields null rather than this new empty
        // entry.
        RulesDesData sdata = new RulesDesData();
        if (m_dic.TryGetValue(id, out sdata))
        {
            return sdata;
        }
        return null;
    }

}
