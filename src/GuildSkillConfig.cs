using System.Collections.Generic;

/// <summary>
/// The guide tip shown when the player uses a skill (UISkillManage), by skill id and stage, from
/// Data/Config/GuildSkill.csv: skill id, stage, guide id, tip count (how many times it is shown;
/// -1 always), in that order.
/// </summary>
public class GuildSkillConfig
{
    public string skillId;
    public int stage;
    public string guideId;
    public int tipCount;

    static Dictionary<string, GuildSkillConfig> sConfigs = new Dictionary<string, GuildSkillConfig>();

    static string Key(string skillId, int stage)
    {
        return skillId + "_" + stage;
    }

    public static void Init()
    {
        sConfigs.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/GuildSkill.csv", ',', false, true);
        for (int y = 0; y < reader.getYCount(); y++)
        {
            int tab = 0;
            GuildSkillConfig cfg = new GuildSkillConfig();
            cfg.skillId = reader.getStr(y, tab++);
            cfg.stage = reader.getInt(y, tab++, 0);
            cfg.guideId = reader.getStr(y, tab++);
            cfg.tipCount = reader.getInt(y, tab++, 0);
            if (string.IsNullOrEmpty(cfg.skillId))
            {
                continue;
            }
            string key = Key(cfg.skillId, cfg.stage);
            if (sConfigs.ContainsKey(key))
            {
                Debuger.ErrorLog("GuildSkill.csv skill:{0} stage:{1} repeat!", cfg.skillId, cfg.stage);
                continue;
            }
            sConfigs.Add(key, cfg);
        }
    }

    public static GuildSkillConfig Get(string skillId, int stage)
    {
        GuildSkillConfig cfg;
        return sConfigs.TryGetValue(Key(skillId, stage), out cfg) ? cfg : null;
    }
}
