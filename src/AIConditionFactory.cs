/*
 * Turns a condition prototype's type string into a new condition instance. An empty type gives a
 * plain AIConditionBase. An unknown type logs an error and gives null, which
 * RoleAIEvent.AddCondition skips. A null prototype also gives null.
 */
using System.Collections.Generic;

public class AIConditionFactory
{
    static Dictionary<string, int> atl = null;

    public static AIConditionBase Create(RoleAIManage.ConditionPrototype prototype)
    {
        if (prototype == null)
        {
            return null;
        }
        // Matching is exact and case-sensitive. Two cases use literal strings rather than a TYPE
        // constant, so those keys live only here.
        switch (prototype.m_type)
        {
            case "出生":
                return new AIConditionBorn();
            case AIConditionDead.TYPE:
                return new AIConditionDead();
            case AIConditionHP.TYPE:
                return new AIConditionHP();
            case AIConditionHurt.TYPE:
                return new AIConditionHurt();
            case "动作":
                return new AIConditionAnimation();
            case AIConditionSkillJudge.TYPE:
                return new AIConditionSkillJudge();
            case AIConditionPreSkill.TYPE:
                return new AIConditionPreSkill();
            case AIConditionSwitch.TYPE:
                return new AIConditionSwitch();
            case AIConditionHart.TYPE:
                return new AIConditionHart();
            case AIConditionRoleCount.TYPE:
                return new AIConditionRoleCount();
            default:
                // A null m_type also lands in default, fails this check, and is logged and
                // returned as null.
                if (prototype.m_type == string.Empty)
                {
                    return new AIConditionBase();
                }

                Debuger.LogError("没有改AI条件 " + prototype.m_type);
                break;
        }

        return null;
    }
}
