/*
 * Meets based on the target's skill state as tracked by its AIListenerSkill. The parameter is
 * "frame|type" or "frame|type|skillId". Frame 0 checks the update when a skill begins, -1 checks
 * when a skill has ended, and any other value must equal the current skill's timeFrame. Type 0 to
 * 2 select normal, active or DuosanSkill skills, 3 accepts any skill, and 4 matches a skill id.
 */
using UnityEngine;

public class AIConditionSkillJudge : AIConditionBase
{
    public const string TYPE = "技能释放";

    string m_skillId = string.Empty;
    int m_skillType;
    int m_judgeFrame;
    public override bool OnCreate(string para)
    {
        // int.Parse throws on non-numeric fields, so a malformed parameter raises an exception out
        // of OnCreate instead of being logged.
        string[] strs = para.Split('|');
        if (strs.Length == 2)
        {
            m_skillType = int.Parse(strs[1]);
            // With two fields, type 4 has no id, so the condition calls Destroy and returns false.
            // AddCondition still adds it to the event.
            if (m_skillType == 4)
            {
                Debuger.LogError("ai条件参数出错 id=" + prototype.id + " (技能类型4的参数缺少技能id)");
                Destroy();
                return false;
            }
            m_judgeFrame = int.Parse(strs[0]);
        }
        else if (strs.Length == 3)
        {
            m_judgeFrame = int.Parse(strs[0]);
            m_skillType = int.Parse(strs[1]);
            m_skillId =strs[2];
            if(m_skillType != 4)
             Debuger.LogWarning("ai条件参数出错 id=" + prototype.id + " (非技能类型4的技能id无效)");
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
        // The listener comes from the target's own AI agent, so the target needs an aiAgent.
        // RoleAIAgent updates events before listeners, so this reads the state left by the
        // previous listener update.
        AIListenerSkill skillListener = target.aiAgent.m_listenerMgr.m_skill;
        // IsSkillBegin holds only from the listener update that saw a new skill until the next
        // one, which clears m_beginSkillId.
        if (m_judgeFrame == 0)
        {
            if (skillListener.IsSkillBegin()&& skillListener.m_curSkill!=null)
            {
                switch (m_skillType)
                {
                    case 0://普通技能
                        if (skillListener.m_curSkill.m_isNormalSkill)
                            return true;
                        break;
                    case 1://主动技能
                        if (skillListener.m_curSkill.m_isActiveSkill)
                            return true;
                        break;
                    case 2://独占技能
                        if (skillListener.m_curSkill.m_skillType == Skill.SkillType.DuosanSkill)
                            return true;
                        break;
                    case 3:
                        return true;
                    case 4:
                        if (skillListener.m_curSkill.prototypeId.Equals(m_skillId))
                            return true;
                        break;
                }
            }
        }
        else if (m_judgeFrame == -1)
        {
            // The end case uses the type and id recorded for the skill that just ended, not the
            // current skill.
            if (skillListener.IsSkillEnd())
            {
                switch (m_skillType)
                {
                    case 0://普通技能
                        if (skillListener.m_lastSkillType == 0)
                            return true;
                        break;
                    case 1://主动技能
                        if (skillListener.m_lastSkillType == 1)
                            return true;
                        break;
                    case 2://独占技能
                        if (skillListener.m_lastSkillType == 2)
                            return true;
                        break;
                    case 3:
                        return true;
                    case 4:
                        if (skillListener.m_lastSkillId.Equals(m_skillId))
                            return true;
                        break;
                }
            }
        }
        else if (skillListener.m_curSkill != null
            && m_judgeFrame == skillListener.m_curSkill.timeFrame)
        {
            switch (m_skillType)
            {
                case 0://普通技能
                    if (skillListener.m_curSkill.m_isNormalSkill)
                        return true;
                    break;
                case 1://主动技能
                    if (skillListener.m_curSkill.m_isActiveSkill)
                        return true;
                    break;
                case 2://独占技能
                    if (skillListener.m_curSkill.m_skillType == Skill.SkillType.DuosanSkill)
                        return true;
                    break;
                case 3:
                    return true;
                case 4:
                    if (skillListener.m_curSkill.prototypeId.Equals(m_skillId))
                        return true;
                    break;
            }
        }

        return false;
    }
}
