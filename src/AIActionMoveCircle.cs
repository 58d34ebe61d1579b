/*
 * Starts the owning role circling around its current hatred target, from a "distance|time|speed"
 * parameter. Init parses the three numbers, and Action hands them to the controller named "旋转"
 * when a target exists.
 */
using Csv;
using UnityEngine;
using System;

/// <summary>
/// 转圈.
/// </summary>
public class AIActionMoveCircle : AIActionBase
{

    public const string TYPE = "转圈";	//类型名称.

    private float m_keepDistance = 0;	//目标距离.
    private float m_moveTime = 1f;
    private float m_moveSpeed = 3f;

    public AIActionMoveCircle()
	{

	}

	public override bool Init(string para)
	{
		string[] strs = para.Split('|');
		// Each failed TryParse writes 0 into its field; missing later fields keep their current
		// values, initially 1 and 3.
		float.TryParse(strs[0], out m_keepDistance);

        if(strs.Length > 1)
        {
            float.TryParse(strs[1], out m_moveTime);
        }
        
        if(strs.Length > 2)
        {
            float.TryParse(strs[2], out m_moveSpeed);
        }

        // A zero distance, whether given or unparsed, is replaced by the role's first attack
        // distance, so m_role must be set before Init runs.
        if(m_keepDistance == 0)
        {
            m_keepDistance = m_role.skillAgent.firstAttackDistance;
        }
		return true;
	}

    public override bool Action(BaseRole source, BaseRole target)
    {
        BaseRole curtar = source.m_hartred.GetTarget();
        if (curtar == null)
        {
            // With no hatred target there is nothing to circle, but the action still reports
            // success.
            return true;
        }
        return m_role.baseController.controller.SetController("旋转", new object[] { m_moveTime, m_keepDistance, m_moveSpeed});
    }

}
