/*
 * Moves the target role toward a skill-effect target and casts a skill, from
 * "distance|skill|targetType|targetParam|maxTime". Init stores the fields, and Action hands them
 * to MoveToEvent.MoveToTarget and records the start time. IsFinish ends the action when the owning
 * role leaves the "寻路" state, or once more than maxTime of MainTime's elapsed time has passed.
 */
using Csv;
using UnityEngine;
using System;

/// <summary>
/// 移到角色且放技能
/// </summary>
public class AIActionMoveToSkill : AIActionBase
{

    public const string TYPE = "移到角色放技能";    //类型名称.

    private string m_skillID = string.Empty;
    private string m_targetType = string.Empty;
    private string m_targetParam = string.Empty;
    private float m_targetDistance = 1f;
    private float m_playTime = 0;
    private float m_maxTime = float.MaxValue;

    public AIActionMoveToSkill()
	{

	}

	public override bool Init(string para)
	{
        string[] strs = para.Split('|');
        m_targetDistance = 1f;
        if(strs.Length >= 1)
        {
            // Split always yields at least one element, so this branch always runs.
            m_targetDistance = Util.FloatParse(strs[0], 1f);
        }
        m_skillID = string.Empty;
        if (strs.Length >= 2)
        {
            m_skillID = strs[1];
        }
        if (strs.Length >= 3)
        {
            m_targetType = strs[2];
        }
        m_targetParam = null;
        if (strs.Length >= 4)
        {
            m_targetParam = strs[3];
        }
        if (strs.Length >= 5)
        {
            // A failed TryParse writes 0, which ends the action at the first IsFinish check after
            // any time has passed. An absent fifth field keeps float.MaxValue, so there is then no
            // time limit.
            float.TryParse(strs[4], out m_maxTime);
        }
		return true;
	}

    public override bool Action(BaseRole source, BaseRole target)
    {
        SkillEffectTarget tar = new SkillEffectTarget(m_targetType, m_targetParam);
        if (tar.type == SkillEffectTarget.Type.NONE)
        {
            Debuger.LogError("AI行为影响对象类型 填错 ai行为表id=" + prototype.m_id);
            
        }
        // An unknown target type is only logged above; the move is still issued.
        MoveToEvent.MoveToTarget(target, tar, m_targetDistance, m_skillID);
        m_playTime = MainTime.instance.timePass;
        return true;
    }
	
	public override bool IsFinish()
	{
        bool change = m_role.baseController.controller.GetCurStateName() == "寻路";
        if (!change)
        {
            return true;
        }
        // On timeout the current path controller is exited, so the role stops walking before the
        // action ends.
        if (MainTime.instance.timePass - m_playTime > m_maxTime)
        {
            if (change)
            {
                m_role.baseController.controller.ExitController(m_role.baseController.controller.GetCurController());
            }
            return true;
        }
        return false;
	}

}
