/*
 * Reads MysteryTemplate.csv rows into a static dictionary keyed by id and looks entries up by that
 * id.
 */
using System.Collections.Generic;
using Csv;

public class MysteryTemplateConfigLoad
{
    public static Dictionary<int, MysteryTemplateConfig> mysteryTemplateDic = new Dictionary<int, MysteryTemplateConfig>();

    public static void Init()
    {
        mysteryTemplateDic.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/MysteryTemplate.csv");
        for (int y = 0; y < reader.getYCount(); y++)
        {
            int x = 0;
            MysteryTemplateConfig combat = new MysteryTemplateConfig();
            combat.id = reader.getInt(y, x++);
            combat.colorId = reader.getInt(y, x++);
            combat.rewardId = reader.getStr(y, x++);
            // Column 3 is skipped; column 4 holds the broadcast flag, which is true only when it
            // equals 1.
            x++;
            combat.isBroadcast = reader.getInt(y, x++) == 1 ? true : false;
            // Add throws on a repeated id within one file; clearing the dictionary first lets Init
            // run again without throwing.
            mysteryTemplateDic.Add(combat.id, combat);
        }
    }

    public static MysteryTemplateConfig Get(int id)
    {
        MysteryTemplateConfig config = null;
        if (!mysteryTemplateDic.TryGetValue(id, out config))
        {
            // A missing id is logged and null is returned, so callers must check the result.
            Debuger.LogError("MysteryTemplate.csv表内不存在id" + id + "的数据");
        }
        return config;
    }
}

public class MysteryTemplateConfig
{
    public int id;
    public int colorId;
    public string rewardId;
    public bool isBroadcast;
}
