/*
 * Skill for TEAM_ACTIVE prototypes whose stop time lives in the team's m_teamSkillMgr, so team
 * skills of one team share a single value.
 */
using UnityEngine;

public class TeamSkill : Skill
{
    public TeamSkill(BaseRole role, SkillPrototype prototype) : base(role, prototype)
    {
    }

    public override float m_stopTime
    {
        get
        {
            if (m_role == null || m_role.m_battleTeam == null || m_role.m_battleTeam.battleLogic == null)
            {
                Debuger.LogError("组合技能释放者竟然没有队伍");
                return base.m_stopTime;
            }
            var battleTeam = m_role.m_battleTeam;
            return battleTeam.m_teamSkillMgr.StopTime;
        }
        set
        {
            // The base value is written first, so the getter's fallback returns the last value set
            // when the role has no team.
            base.m_stopTime = value;
            if (m_role == null || m_role.m_battleTeam == null || m_role.m_battleTeam.battleLogic == null)
            {
                Debuger.LogError("组合技能释放者竟然没有队伍2");
                return;
            }
            var battleTeam = m_role.m_battleTeam;
            battleTeam.m_teamSkillMgr.StopTime = value;
        }
    }
}
