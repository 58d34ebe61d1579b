/*
 * Watches the battle player rather than the owning role. It meets once the player has spent at
 * least a configured time in a SkillPrepareController whose skill matches a configured type. The
 * parameter is "time|type" or "time|type|skillId". Type 4 compares skill ids and so needs the
 * third field.
 */
using UnityEngine;

public class AIConditionPreSkill : AIConditionBase
{
    public const string TYPE = "主角技能预警";

    string m_skillId = string.Empty;
    float m_judgeTime;
    int m_skillType;

    public override bool OnCreate(string para)
    {
        string[] strs = para.Split('|');
        // With two fields, type 4 has no id to compare, so the condition calls Destroy and returns
        // false. AddCondition ignores that result and still adds the condition.
        if (strs.Length == 2)
        {
            m_skillType = Csv.Util.IntParse(strs[1]);
            if (m_skillType == 4)
            {
                Debuger.LogError("ai条件参数出错 id=" + prototype.id + " (预警类型4的参数缺少技能id)");
                Destroy();
                return false;
            }
            m_judgeTime = Csv.Util.FloatParse(strs[0]);
        }
        else if (strs.Length == 3)
        {
            m_judgeTime = Csv.Util.FloatParse(strs[0]);
            m_skillType = Csv.Util.IntParse(strs[1]);
            m_skillId = strs[2];
            if (m_skillType != 4)
                Debuger.LogWarning("ai条件参数出错 id=" + prototype.id + " (非预警类型4的技能id无效)");
        }
        else
        {
            Debuger.LogError("ai条件参数出错 id=" + prototype.id);
            Destroy();
            return false;
        }

        return true;
    }

    public override bool IsMeet(BaseRole target)
    {
        //此AI条件 只用于主角的攻击时机判定 
        BaseRole player = MainThread.instance.roleManager.battlePlayer;

        // Returns false if the player, its controller chain or its prepare-state skill is missing,
        // or if the current controller is not a prepare controller.
        if (player == null || player.baseController == null
            || player.baseController.controller == null) return false;

        var ctrl = player.baseController.controller.GetCurController();
        if (!(ctrl is SkillPrepareController)) return false;

        //获取预警控制器
        var curCtrl = ctrl as SkillPrepareController;
        if (curCtrl.m_skill == null) return false;
        // With a judge time of 0.5, a prepare state that has passed 0.3 does not meet. At 0.5 or
        // later the type decides: 0 accepts any skill, 5 accepts any skill whose range tip is not
        // NONE, and unknown types return false.
        if (curCtrl.GetPassTime() >= m_judgeTime)
        {
            switch (m_skillType)
            {
                case 0:
                    return true;
                case 1://指定扇形
                    if (curCtrl.m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Sector)
                        return true;
                    break;
                case 2://指定目标
                    if (curCtrl.m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Target)
                        return true;
                    break;
                case 3://指定线
                    if (curCtrl.m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Line)
                        return true;
                    break;
                case 4://精确到技能id上
                    if (curCtrl.m_skill.prototypeId.Equals(m_skillId))
                        return true;
                    break;
                case 5://范围内
                    if (curCtrl.m_skill.skillPrototype.m_rangetip.pointType != SkillRangeTip.PointType.NONE)
                        return true;
                    break;
            }
        }

        return false;
    }
}
