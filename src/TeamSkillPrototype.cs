/*
 * Loads per-role team-skill spawn settings from a CSV into a static table keyed by role id, for
 * lookup through Get. Init must run first; Get logs and returns null for a role without a row.
 */
using System.Collections.Generic;
using System;

public class TeamSkillPrototype
{
    public string roleId;
    public int bornPosType;
    public float offsetDistance;
    public float offsetAngle;
    public int bornDirType;
    public int bornType;

    private static Dictionary<string, TeamSkillPrototype> dicts = new Dictionary<string, TeamSkillPrototype>();
    public static void Init()
    {
        dicts.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();

        reader.LoadURL(@"Data/Config/skill/teamSkill.csv", ',', false, true);
        int n = 0;
        string[] skillParams;
        for (int i = 0; i < reader.getYCount(); i++)
        {
            n = 0;
            TeamSkillPrototype prototype = new TeamSkillPrototype();
            prototype.roleId = reader.getStr(i, n++);
            if (string.IsNullOrEmpty(prototype.roleId))
            {
                continue;
            }

            int j = 0;
            // The second column holds "posType|distance|angle|dirType|bornType", and j advances
            // only when a part exists. "1|2.5" gives position type 1 and distance 2.5, with angle
            // and direction type 0 and bornType -1.
            skillParams = reader.getStr(i, n++).Split('|');

            if (skillParams.Length <= j || !int.TryParse(skillParams[j++], out prototype.bornPosType))
            {
                prototype.bornPosType = 0;
            }

            if (skillParams.Length <= j || !float.TryParse(skillParams[j++], out prototype.offsetDistance))
            {
                prototype.offsetDistance = 0;
            }

            if (skillParams.Length <= j || !float.TryParse(skillParams[j++], out prototype.offsetAngle))
            {
                prototype.offsetAngle = 0;
            }

            if (skillParams.Length <= j || !int.TryParse(skillParams[j++], out prototype.bornDirType))
            {
                prototype.bornDirType = 0;
            }

            if (skillParams.Length <= j || !int.TryParse(skillParams[j++], out prototype.bornType))
            {
                prototype.bornType = -1;
            }

            // Using the indexer lets a later row with the same role id replace an earlier one
            // instead of throwing.
            dicts[prototype.roleId] = prototype;
        }
    }

    public static TeamSkillPrototype Get(string roleId)
    {
        TeamSkillPrototype prototype;
        if (!dicts.TryGetValue(roleId, out prototype))
        {
            Debuger.LogError("该角色没有组合技的配置信息:" + roleId);
            return null;
        }
        return prototype;
    }
}
