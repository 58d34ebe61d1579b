/*
 * Adds another AI, by its id, to the owning role's AI event manager.
 */
using UnityEngine;
using System;
using Csv;

/// <summary>
/// 设置ai
/// 
/// </summary>
public class AIActionSetAI : AIActionBase
{
	public const string TYPE = "设置AI";
    private string m_aiid = string.Empty;
    private int m_type = 0;

	public AIActionSetAI()
	{

	}

	public override bool Init(string para)
	{
		string[] strs = para.Split('|');
        // Field 0 is the AI id. The optional field 1 is an integer cast to AIEventMgr.LoadMode,
        // and a failed parse writes 0.
        m_aiid = strs[0];
        if (strs.Length >= 2)
        {
            int.TryParse(strs[1], out m_type); ;
        }
        return true;
	}

    public override bool Action(BaseRole source, BaseRole target)
    {
        // This applies to m_role, not to the target argument.
        m_role.aiAgent.m_eventMgr.AddAI(m_aiid, (AIEventMgr.LoadMode)m_type, false);
        return true;
    }
	
}
