/*
 * Holds a role's active skills in an array indexed like the prototype's activeSkills list,
 * creating each one at the level and stage taken from the role data. Each slot can be rebuilt on
 * its own, and skills can be looked up by index, prototype id or reference.
 */
using UnityEngine;

/// <summary>
/// 装载攻击技能
/// </summary>
public class SkillImplSkill
{
    public Skill[] skills;
    public BaseRole m_role;
    public SkillImplSkill(BaseRole role)
    {
        this.m_role = role;
        RolePrototype p = role.prototype;
        skills = new Skill[p.activeSkills.Count];

        for (int i = 0; i < p.activeSkills.Count; i++)
        {
            RefreshSkillLevel(i);
        }
    }

    /// <summary>
    /// With no role data, or in guide mode, the slot gets level 1 and stage 1.
    /// </summary>
    public void RefreshSkillLevel(int id)
    {
        if (m_role.m_roledata != null &&  !MainThread.instance.roomManager.isYinDaoType)//排除新手引导模式下，因为该模式下无roledata
        {
            int level = m_role.m_roledata.skillLevelAgent.GetRoleDataSkill().GetSkillLevel(m_role.prototype.activeSkills[id]);
            int stage = SkillLevelEventPrototypeNew.GetSkillStage(m_role.prototype.activeSkills[id], level);
            SetSkill(id, m_role.prototype.activeSkills[id], level, stage);
        }
        else
        {
            SetSkill(id, m_role.prototype.activeSkills[id], 1, 1);
        }
    }

    /// <summary>
    /// Creates a new Skill for the given stage and puts it in the slot. If creation fails, the slot
    /// keeps its previous value and the method returns false.
    /// </summary>
    public bool SetSkill(int id, string skillid, int level, int stage)
    {
        Skill t = MainThread.instance.skillManager.CreateSkill(m_role, skillid, stage);
        if (t != null)
        {
            t.m_skillType = Skill.SkillType.ActiveSkill;
            t.m_roleSkillId = id;
            skills[id] = t;
            t.SetSkillLevel(level);
            if (m_role.isMeTeam)
            {
                t.record = LevelLogicRecord.instance.GetSkillRecord(t.skillPrototype.id);
            }
            return true;
        }
        return false;
    }

    public void TestSetSkillLevel(int id, int level)
    {
        int stage = SkillLevelEventPrototypeNew.GetSkillStage(m_role.prototype.activeSkills[id], level);
        SetSkill(id, m_role.prototype.activeSkills[id], level, stage);
    }

    public Skill GetSkillById(int id)
    {
        // Only the upper bound is checked, so an id at or past the end yields null.
        if (this.skills.Length > id)
        {
            return this.skills[id];
        }
        return null;
    }

    public Skill GetSkillByName(string name)
    {
        // Returns the first skill whose prototype id matches, or null if none does.
        foreach (Skill s in this.skills)
        {
            if (s.prototypeId == name)
            {
                return s;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取技能下标
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public int GetSkillIndex(Skill skill)
    {
        for (int i = 0; i < skills.Length; i++)
        {
            // Compares by reference and returns -1 when the skill is not found.
            if (skills[i] == skill)
            {
                return i;
            }
        }
        return -1;
    }
}
