/*
 * Tracks the role's current skill across updates so conditions can see a skill begin or end. When
 * the skill object changes, the previous id and type move into the last and end fields and a begin
 * id is set. The next update clears begin, and once no skill remains the end and last ids are
 * cleared.
 */
using UnityEngine;

public class AIListenerSkill : AIListenerBase
{
    public Skill m_curSkill;

    public int m_curSkillType;
    public int m_lastSkillType;

    public string m_beginSkillId;
    public string m_endSkillId;
    public string m_curSkillId;
    public string m_lastSkillId = string.Empty;

    public bool IsSkillBegin()
    {
        // True only between the update that detected a new skill and the following update.
        if (m_beginSkillId == null) return false;
        return m_beginSkillId == m_curSkillId;
    }

    public bool IsSkillEnd()
    {
        if (m_endSkillId == null) return false;
        return m_endSkillId == m_lastSkillId;
    }

    public override void OnInit()
    {
    }

    public override void OnUpdate()
    {
        Skill curSkill = m_role.skillAgent.GetCurSkill();
        if (curSkill != m_curSkill)
        {
            m_curSkill = curSkill;
            // These take the previous skill's id even when switching straight from one skill to
            // another. In that case IsSkillEnd and IsSkillBegin are both true in the same update.
            m_endSkillId = m_curSkillId;
            m_lastSkillId = m_curSkillId;
            m_lastSkillType = m_curSkillType;
            if (curSkill == null)
            {
                m_beginSkillId = null;
                m_curSkillId = null;
            }
            else
            {
                m_beginSkillId = curSkill.prototypeId;
                m_curSkillId = m_beginSkillId;
                // A skill that is none of the three kinds keeps the previous m_curSkillType.
                if (curSkill.m_isNormalSkill)
                    m_curSkillType = 0;
                else if (curSkill.m_isActiveSkill)
                    m_curSkillType = 1;
                else if (curSkill.m_skillType == Skill.SkillType.DuosanSkill)
                    m_curSkillType = 2;
            }
        }
        else if (curSkill == m_curSkill && m_beginSkillId != null && m_curSkillId == m_beginSkillId)
        {
            m_beginSkillId = null;
        }
        else if (curSkill == null && m_endSkillId != null)
        {
            m_endSkillId = null;
            m_lastSkillId = null;
        }
    }
}
