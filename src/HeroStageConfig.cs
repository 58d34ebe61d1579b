/*
 * Loads three CSV tables in Init into static lookups. The first gives each hero's advancement
 * stages, indexed by stage number. The second gives each talent type's levels, indexed by level.
 * The third lists which talent types each hero has and at which stage they unlock. Init must run
 * before any getter. The getters assume a row's list position equals its stage or level, and Init
 * only logs when that fails. topStage and topSkillLv are maxima over all heroes and all types, and
 * the getters use them as upper bounds before indexing.
 */
using System.Collections.Generic;
using System;

public class HeroStageCfg
{
    public int id;
    public string roleId;
    public int stage;
    public string name;
    public int needLevel;
    public List<CostMaterial> cost;
    public List<string> buffs;
    public int roleSkillLismit;
    public List<string> buffs2;
    public List<string> descs;
    public string icon;
    public float capacityValue;
    public float capacityRate;
}

public class HeroStageSkillCfg
{
    public int id;
    public int type;
    public string name;
    public string icon;
    public int lv;
    public List<string> buffs;
    public List<CostMaterial> cost;
    public float capacityValue;
    public float capacityRate;
    public List<CostMaterial> resetCost;
}

public class HeroStageSkillUnlockCfg
{
    public int id;
    public string roleId;
    public List<int> types;
    public int stage;
}

public class HeroStageConfig
{
    /// <summary>
    /// Stays -1 until Init runs, and Init resets it to 0 before scanning rows.
    /// </summary>
    public static int topStage = -1;
    public static int topSkillLv = 0;
    public static Dictionary<string, List<HeroStageCfg>> heroStages = new Dictionary<string, List<HeroStageCfg>>();
    public static Dictionary<int, List<HeroStageSkillCfg>> heroSkills = new Dictionary<int, List<HeroStageSkillCfg>>();
    public static List<HeroStageSkillUnlockCfg> skillUnlocks = new List<HeroStageSkillUnlockCfg>();
    /// <summary>
    /// Receives one entry per talent row, so a type appears once for each level row it has.
    /// </summary>
    public static List<int> skillTypes = new List<int>();

    public static void Init()
    {
        heroStages.Clear();
        Csv.CsvReader csv = new Csv.CsvReader();
        // The fields below read columns strictly left to right, with idx advancing by one per
        // field, so their order must match the file's column order.
        csv.LoadURL("Data/Config/heroUp/HeroUpGrade.csv", ',', false, true);
        topStage = 0;
        int idx = 0;
        for (int i = 0; i < csv.getYCount(); i++) {
            idx = 0;
            var cfg = new HeroStageCfg();
            cfg.id = csv.getInt(i, idx++, -1);
            // A row without a readable id is logged and skipped, and none of its other columns are
            // read.
            if (cfg.id == -1) {
                Debuger.LogError("英雄进阶表解析不到id");
                continue;
            }
            cfg.roleId = csv.getStr(i, idx++);
            cfg.stage = csv.getInt(i, idx++, 0);
            cfg.name = csv.getStr(i, idx++);
            cfg.needLevel = csv.getInt(i, idx++, 0);
            cfg.cost = CostMaterial.Parse(csv.getStr(i, idx++));
            cfg.buffs = StringUtils.ParseStrList(csv.getStr(i, idx++), ',');
            cfg.roleSkillLismit = csv.getInt(i, idx++, 0);
            cfg.buffs2 = StringUtils.ParseStrList(csv.getStr(i, idx++), ',');
            cfg.descs = StringUtils.ParseStrList(csv.getStr(i, idx++), '|');
            cfg.icon = csv.getStr(i, idx++);
            cfg.capacityValue = csv.getFloat(i, idx++, 0);
            cfg.capacityRate = csv.getFloat(i, idx++, 0);

            List<HeroStageCfg> stages;
            if (!heroStages.TryGetValue(cfg.roleId, out stages)) {
                stages = new List<HeroStageCfg>();
                heroStages[cfg.roleId] = stages;
            }
            // A hero's rows must come in stage order starting at 0, so that stage N sits at index
            // N. A gap or misordered row is logged but still appended, which shifts the lookups
            // that follow.
            if (stages.Count != cfg.stage) {
                Debuger.LogError("英雄进阶，数据获取方式出错");
            }
            stages.Add(cfg);
            // Only stages whose needLevel can be reached under Const.MAX_ROLE_LEVEL count. For
            // example, if rows run from stage 0 to 5 and stage 5 needs a level above the max,
            // topStage is 4.
            if (topStage < cfg.stage && cfg.needLevel <= Const.MAX_ROLE_LEVEL) {
                topStage = cfg.stage;
            }
        }

        heroSkills.Clear();
        HashSet<int> allSkills = new HashSet<int>();
        csv.LoadURL("Data/Config/heroUp/HeroUpGradeskill.csv", ',', false, true);
        topSkillLv = 0;
        for (int i = 0; i < csv.getYCount(); i++) {
            idx = 0;
            var cfg = new HeroStageSkillCfg();
            cfg.id = csv.getInt(i, idx++, -1);
            if (cfg.id == -1) {
                Debuger.LogError("英雄进阶表解析不到id2");
                continue;
            }
            cfg.type = csv.getInt(i, idx++, 0);
            cfg.name = csv.getStr(i, idx++);
            cfg.icon = csv.getStr(i, idx++);
            // Keeps only the text after the first colon, so "a:b" becomes "b". An icon without a
            // colon is kept whole.
            var index = cfg.icon.IndexOf(':');
            if (index != -1) {
                cfg.icon = cfg.icon.Substring(index + 1);
            }
            cfg.lv = csv.getInt(i, idx++, 0);
            cfg.buffs = StringUtils.ParseStrList(csv.getStr(i, idx++), ',');
            cfg.cost = CostMaterial.Parse(csv.getStr(i, idx++));
            cfg.capacityValue = csv.getFloat(i, idx++, 0);
            cfg.capacityRate = csv.getFloat(i, idx++, 0);
            cfg.resetCost = CostMaterial.Parse(csv.getStr(i, idx++));

            List<HeroStageSkillCfg> skills;
            if (!heroSkills.TryGetValue(cfg.type, out skills)) {
                skills = new List<HeroStageSkillCfg>();
                // Slot 0 holds null, so level N lands at index N and levels start at 1.
                skills.Add(null);
                heroSkills[cfg.type] = skills;
            }
            // Levels of each type must appear in ascending order from 1. A mismatch is logged with
            // the id, the current count and the level.
            if (skills.Count != cfg.lv) {
                Debuger.LogError(string.Format("英雄进阶，数据获取方式出错,id：{0}，数量:{1},等级:{2}", cfg.id, skills.Count, cfg.lv));
            }
            skills.Add(cfg);
            // One maximum shared by all talent types.
            if (topSkillLv < cfg.lv) {
                topSkillLv = cfg.lv;
            }
            skillTypes.Add(cfg.type);
        }

        skillUnlocks.Clear();
        csv.LoadURL("Data/Config/heroUp/HeroGradeskillMap.csv", ',', false, true);
        for (int i = 0; i < csv.getYCount(); i++) {
            idx = 0;
            var cfg = new HeroStageSkillUnlockCfg();
            cfg.id = csv.getInt(i, idx++, -1);
            if (cfg.id == -1) {
                Debuger.LogError("英雄进阶表解析不到id3");
                continue;
            }
            cfg.roleId = csv.getStr(i, idx++);
            // One row can unlock several talent types at the same stage.
            cfg.types = StringUtils.ParseIntList(csv.getStr(i, idx++), ',');
            cfg.stage = csv.getInt(i, idx++, 0);
            skillUnlocks.Add(cfg);
        }
    }
    public static HeroStageCfg GetStage(string roleId, int stage)
    {
        // This role id returns null without logging, so callers like GetCapacityValue treat it as
        // having no stage data.
        if (roleId == "xs_hero") {
            return null;
        }
        if (stage > topStage) {
            Debuger.LogError(string.Format("获取的时候超过了最高阶段，{0}  {1}", roleId, stage));
            return null;
        }
        List<HeroStageCfg> stages;
        if (!heroStages.TryGetValue(roleId, out stages)) {
            Debuger.LogError(string.Format("没有找到这个阶段，{0}  {1}", roleId, stage));
            return null;
        }
        // Indexing by stage works because Init appends each hero's rows in stage order starting at
        // 0.
        return stages[stage];
    }

    public static HeroStageSkillCfg GetSkill(int type, int lv)
    {
        // Level 0 means the talent is not learned and has no row, and index 0 holds Init's null
        // placeholder.
        if (lv == 0 || lv > topSkillLv) {
            Debuger.LogError(string.Format("天赋里没有这个等级，{0}  {1}", type, lv));
            return null;
        }
        List<HeroStageSkillCfg> skills;
        if (!heroSkills.TryGetValue(type, out skills)) {
            Debuger.LogError(string.Format("没有找到这个类型的天赋，{0}  {1}", type, lv));
            return null;
        }
        return skills[lv];
    }

    /// <summary>
    /// Returns the stage of the first unlock row that lists this type for the hero. It returns -1
    /// when no row does, and every stage of 0 or more passes that check in CanSkillUp.
    /// </summary>
    public static int GetSkillOpenStage(string roleId, int type)
    {
        foreach (var cfg in skillUnlocks) {
            if (cfg.roleId == roleId && cfg.types.Contains(type)) {
                return cfg.stage;
            }
        }
        return -1;
    }

    public static List<int> GetHeroSkillTypes(string roleId)
    {
        // The set removes types that appear in several rows for the same hero.
        HashSet<int> set = new HashSet<int>();
        foreach (var cfg in skillUnlocks) {
            if (cfg.roleId == roleId) {
                foreach (var t in cfg.types) {
                    set.Add(t);
                }
            }
        }
        return new List<int>(set);
    }

}
