/*
 * Casts a skill from the target role, from "skillId|…|targetType|targetParam". Action creates the
 * skill through the skill manager, optionally picks the closest matching role as its target, and
 * runs it through the target's skill agent. IsFinish holds the action while the owning role stays
 * in the "攻击" state and the skill is still playing.
 */
using Csv;
using UnityEngine;
using System;

/// <summary>
/// 技能.
/// </summary>
public class AIActionSkill : AIActionBase
{

    public const string TYPE = "释放技能";	//类型名称.

    private string m_skillid = string.Empty;	//技能id.
    private Skill m_skill;
    private int m_type = 0;
	private string m_targetType = string.Empty;
	private string m_targetParam = string.Empty;

    public AIActionSkill()
	{

	}

	public override bool Init(string para)
	{
        string[] strs = para.Split('|');
		// Field 1 is never read; the target type and parameter sit in fields 2 and 3.
		m_skillid = strs[0];
		m_targetType = string.Empty;
		if(strs.Length >= 3)
		{
			m_targetType = strs[2];
		}
		m_targetParam = string.Empty;
		if(strs.Length >= 4)
		{
			m_targetParam = strs[3];
		}

		return true;
	}

    public override bool Action(BaseRole source, BaseRole target)
    {
        m_skill = MainThread.instance.skillManager.CreateSkill(target, m_skillid, 1);
        if (m_skill != null)
        {
			BaseRole skillTarget = null;
			// With no target type, the skill gets a null target.
			if(!string.IsNullOrEmpty(m_targetType))
			{
				SkillEffectTarget tar = new SkillEffectTarget(m_targetType, m_targetParam);
				if (tar.type == SkillEffectTarget.Type.NONE)
				{
					// An unknown type is only logged; the closest-object lookup still runs.
					Debuger.LogError("AI行为影响对象类型 填错 ai行为表id=" + prototype.m_id);
				}
				skillTarget = target.GetClosestObject(tar);
			}
			target.skillAgent.ImplEffectSkill(m_skill, skillTarget, true, false);
            return true;
        }
        Debuger.LogError("释放技能AI没有成功创建技能id: " + m_skillid);
        return false;
    }
	
	public override bool IsFinish()
	{
        if (!m_role.baseController.controller.GetCurStateName().Equals("攻击"))
        {
            return true;
        }
        // A failed creation, or a skill that has finished playing, ends the action.
        if (m_skill == null || !m_skill.IsPlaying)
        {
            return true;
        }
        return false;
	}

}
