/*
 * Turns the source role's shadow projector on or off.
 */
using UnityEngine;
using System;
using Csv;

/// <summary>
/// 设置阴影
/// </summary>
public class AIActionSetShadow : AIActionBase
{
    public const string TYPE = "设置打开阴影";
    private bool m_openShadow = true;

	public AIActionSetShadow()
	{

	}

    public override bool Init(string para)
    {
        m_openShadow = true;
        // Only the exact text "0" turns the shadow off; anything else, including empty, leaves it
        // on.
        if (para == "0")
        {
            m_openShadow = false;
        }
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        // A null source is skipped, and the action still succeeds.
        if (source != null)
        {
            source.ProjectorActive(m_openShadow);
        }
        return true;
    }
}
