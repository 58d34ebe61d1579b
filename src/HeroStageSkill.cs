/*
 * Represents one talent of a hero: its type, and its level kept in an ObscuredInt. Level 0 means
 * the talent is unlearned. Config for the current and next level comes from HeroStageConfig.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class HeroStageSkill
{
    public int type;
    public ObscuredInt lv;

    public HeroStageSkill(int type, int lv)
    {
        this.type = type;
        this.lv = lv;
    }

    public bool IsMax
    {
        get { return (int)lv == HeroStageConfig.topSkillLv; }
    }

    public HeroStageSkillCfg GetCfg()
    {
        // Returning null here skips GetSkill's error log for level 0.
        if ((int)lv == 0) {
            return null;
        }
        return HeroStageConfig.GetSkill(type, lv);
    }

    public HeroStageSkillCfg GetNextCfg()
    {
        if ((int)lv == HeroStageConfig.topSkillLv) {
            return null;
        }
        return HeroStageConfig.GetSkill(type, (int)lv + 1);
    }
}
