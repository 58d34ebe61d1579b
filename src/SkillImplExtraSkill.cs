/*
 * Builds and casts a role's special skills, which sit outside its active-skill list. The
 * constructor reads each id in the role prototype's extraSkillList, fetches its stage-1 prototype,
 * and stores the created skill in the field that matches its jinengType, setting the
 * Skill.SkillType that the rest of the code checks. The Play methods then gate their slot on buffs
 * and on Available before handing the skill to the role's skillAgent. Sliding and double-click
 * share a single low-MP hint flag.
 */
using UnityEngine;

/// <summary>
/// 职业专用技能
/// </summary>
public class SkillImplExtraSkill
{
    ///// <summary>
    ///// 滑杆产生的中级技能
    ///// </summary>
    public Skill m_zhongjiSkill;

    ///// <summary>
    ///// 双击产生的中级技能
    ///// </summary>
    public Skill m_duosanSkill;

    /// <summary>
    /// QTE按键产生的技能
    /// </summary>
    public Skill m_sqteSkill;

    ///// <summary>
    ///// 死亡释放技能
    ///// </summary>
    public Skill m_deadSkill;

    ///// <summary>
    ///// 出战进入场景时播放的技能动画
    ///// </summary>
    public Skill m_changeIn;

    ///// <summary>
    ///// 下阵退出场景时播放的技能动画
    ///// </summary>
    public Skill m_changeOut;

    /// <summary>
    /// 队伍主动技能
    /// </summary>
    public Skill m_teamSkillActive;

    /// <summary>
    /// 队伍被动技能
    /// </summary>
    public Skill m_teamSkillPassive;    

    private BaseRole m_role;

    /// <summary>
    /// Shared by PlaySlidingSkill and PlayDoubleClick: it is set after the hint is shown and
    /// cleared the next time either skill passes its availability check.
    /// </summary>
    private bool m_mptip = false; //当角色mp冲好后，只显示一次不足提示，之后冲cd好后会通过CheckBattle按钮上面的提示来告诉玩家

    public SkillImplExtraSkill(BaseRole role)
    {
        m_role = role;

        // Empty ids and ids with no prototype are skipped. When two ids have the same type, the
        // later one replaces the earlier one, and types not matched below are ignored.
        foreach (string p in role.prototype.extraSkillList)
        {   
            if(p == string.Empty)
            {
                continue;
            }

            SkillPrototype prototype = MainThread.instance.skillManager.GetSkillPrototype(p, 1);            
            
            if (prototype == null)
            {
                continue;
            }
            if (prototype.jinengType == SkillPrototype.SkillType.DOUSAN)
            {
                // DOUSAN (sliding) skills and DOUBLE_CLICK skills are both typed DuosanSkill.
                m_zhongjiSkill = MainThread.instance.skillManager.CreateSkill(m_role, p, 1);
                if (m_zhongjiSkill != null)
                {
                    m_zhongjiSkill.m_skillType = Skill.SkillType.DuosanSkill;
                }
            }
            else if (prototype.jinengType == SkillPrototype.SkillType.DOUBLE_CLICK)
            {
                m_duosanSkill = MainThread.instance.skillManager.CreateSkill(m_role, p, 1);
                if (m_duosanSkill != null)
                {
                    m_duosanSkill.m_skillType = Skill.SkillType.DuosanSkill;
                }
            }
            else if (prototype.jinengType == SkillPrototype.SkillType.QTE)
            {
                m_sqteSkill = MainThread.instance.skillManager.CreateSkill(m_role, p, 1);
                if (m_sqteSkill != null)
                {
                    m_sqteSkill.m_skillType = Skill.SkillType.ExtraSkill;
                }
            }
            else if (prototype.jinengType == SkillPrototype.SkillType.DEAD)
            {
                m_deadSkill = MainThread.instance.skillManager.CreateSkill(m_role, p, 1);
                if (m_deadSkill != null)
                {
                    m_deadSkill.m_skillType = Skill.SkillType.ExtraSkill;
                }
            }
            else if (prototype.jinengType == SkillPrototype.SkillType.CHANGE_IN)
            {
                m_changeIn = MainThread.instance.skillManager.CreateSkill(m_role, p, 1);
                if (m_changeIn != null)
                {
                    m_changeIn.m_skillType = Skill.SkillType.ExtraSkill;
                }
            }
            else if (prototype.jinengType == SkillPrototype.SkillType.CHANGE_OUT)
            {
                m_changeOut = MainThread.instance.skillManager.CreateSkill(m_role, p, 1);
                if (m_changeOut != null)
                {
                    m_changeOut.m_skillType = Skill.SkillType.ExtraSkill;
                }
            }
            else if (prototype.jinengType == SkillPrototype.SkillType.TEAM_ACTIVE)
            {
                m_teamSkillActive = MainThread.instance.skillManager.CreateSkill(m_role, p, 1);
                if (m_teamSkillActive != null)
                {
                    m_teamSkillActive.m_skillType = Skill.SkillType.ActiveSkill;
                    // The ActiveSkill type and UI slot 4 put the team skill through the UI paths
                    // in Skill that need m_isActiveSkill and m_roleSkillId. The usage record is
                    // kept only for the player's team.
                    m_teamSkillActive.m_roleSkillId = 4;
                    if (m_role.isMeTeam)
                    {
                        m_teamSkillActive.record = LevelLogicRecord.instance.GetSkillRecord(m_teamSkillActive.skillPrototype.id);
                    }
                }
            }
            else if (prototype.jinengType == SkillPrototype.SkillType.TEAM_PASSIVE)
            {
                m_teamSkillPassive = MainThread.instance.skillManager.CreateSkill(m_role, p, 1);
                if(m_teamSkillPassive != null)
                {
                    m_teamSkillPassive.m_skillType = Skill.SkillType.ExtraSkill;
                }
            }
        }
    }

    /// <summary>
    /// 滑杆按钮
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool PlaySlidingSkill(Vector3 pos)
    {
        if (this.m_zhongjiSkill == null)
        {
            return false;
        }

        if (m_role.buffAgent.GetBuffType(BuffBaseAgent.Type.NoDoubleSkill) > 0)
        {
            return false;
        }

        if (!m_zhongjiSkill.Available)
        {
            if (!m_mptip && m_zhongjiSkill.skillPrototype.consumeMp > m_role.m_mp)
            {
                m_mptip = true;
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("怒气不够"), 0);
            }
            return false;
        }
        m_mptip = false;

        //播放滑杆技能

        if (m_role.skillAgent.ImplEffectSkillBySkillPoint(this.m_zhongjiSkill, pos))
        {
            Buff bb = MainThread.instance.buffManager.CreateBuff("default_baoti", m_zhongjiSkill);
            bb.SetTimeLen(1000, BuffPrototype.DestroyType.BySkill);
            
            bb.SetBuffSkill(m_zhongjiSkill);
            ObjectHelp.LookAt(m_role.transform, pos);
            m_role.buffAgent.AddBuffTemp(bb, m_role);
            if (MainThread.instance.roleManager.battlePlayer == m_role && m_zhongjiSkill.m_sndInfo == null)
            {
                SndManage.PlayEffectSnd("misc_act_roll", m_role.transform);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 双击按钮
    /// </summary>
    /// <returns></returns>
    public bool PlayDoubleClick(Vector3 pos)
    {
        if (this.m_duosanSkill == null)
        {
            return false;
        }

        if (m_role.buffAgent.GetBuffType(BuffBaseAgent.Type.NoDoubleSkill) > 0)
        {
            return false;
        }

        if (!m_duosanSkill.Available)
        {
            if (!m_mptip && m_duosanSkill.skillPrototype.consumeMp > m_role.m_mp)
            {
                m_mptip = true;
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("怒气不够"), 0);
            }
            return false;
        }
        m_mptip = false;

        //播放双击技能

        if (m_role.skillAgent.ImplEffectSkillBySkillPoint(this.m_duosanSkill, pos))
        {
            Buff bb = MainThread.instance.buffManager.CreateBuff("default_baoti", m_duosanSkill);
            bb.SetTimeLen(1000, BuffPrototype.DestroyType.BySkill);
            
            bb.SetBuffSkill(m_duosanSkill);
            ObjectHelp.LookAt(m_role.transform, pos);
            m_role.buffAgent.AddBuffTemp(bb, m_role);
            if (MainThread.instance.roleManager.battlePlayer == m_role && m_duosanSkill.m_sndInfo == null)
            {
                SndManage.PlayEffectSnd("misc_act_roll", m_role.transform);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// QTE触发时技能
    /// </summary>
    /// <param name="forward"></param>
    /// <returns></returns>
    public bool PlaySqte(Vector3 forward)
    {
        if (this.m_sqteSkill == null)
        {
            return false;
        }

        if (m_role.buffAgent.GetBuffType(BuffBaseAgent.Type.NoSkill) > 0)
        {
            return false;
        }

        if (!m_sqteSkill.Available)
        {
            return false;
        }

        if (m_role.skillAgent.EffectSkill(this.m_sqteSkill))
        {
            // The facing vector is flattened onto the ground plane before it is normalized, so the
            // role turns only around its vertical axis.
            forward.y = 0;
            m_role.transform.forward = forward.normalized;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 播放死亡释放技能
    /// </summary>
    /// <returns></returns>
    public bool PlayDeadSkill()
    {
        if (this.m_deadSkill == null)
        {
            return false;
        }

        if (!m_role.transform.gameObject.activeSelf)
        {
            return false;
        }

        return m_role.skillAgent.ImplEffectSkill(this.m_deadSkill);
    }
}
