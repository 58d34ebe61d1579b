/*
 * Shows a speech bubble over the target role for a set time, from "word|stop|seconds". When stop
 * is on and the target is the owning role, Action blocks attacks, skills and new AI actions.
 * ExitAction undoes exactly as many blocks as Action added. IsFinish ends the action once the
 * bubble's time has passed in real seconds.
 */
using UnityEngine;
using System;
using Csv;

/// <summary>
/// 冒泡
/// </summary>
public class AIActionWord : AIActionBase
{
    public const string TYPE = "头顶冒泡";
    private string m_word = string.Empty;
    private bool m_stopAction = true;
    private int m_stopActionCnt = 0;
    private float m_time = 0;
    private float m_timeLen = 3;

	public AIActionWord()
	{

	}

	public override bool Init(string para)
	{
		string[] strs = para.Split('|');
		m_word = strs[0];
        if(strs.Length >= 2)
        {
            int i = 1;
            // A failed TryParse writes 0 into i, so only a parsed 1 keeps actions stopped. An
            // absent field keeps the current value, which is initially true.
            int.TryParse(strs[1], out i);
            m_stopAction = i == 1;
        }
        if (strs.Length >= 3)
        {
            // A failed parse gives 0, which makes IsFinish true at once; an absent field keeps the
            // current value, which is initially 3.
            float.TryParse(strs[2], out m_timeLen);
        }

		return true;
	}

    public override bool Action(BaseRole source, BaseRole target)
    {
        if (m_stopAction && target == m_role)
        {
            m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.NoAttack, 1);
            m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.NoSkill, 1);
            m_role.aiAgent.m_eventMgr.m_stopNewAction = true;
            // Each block is counted so that ExitAction can remove all of them at once: two Actions
            // add 2 to each buff type, and ExitAction then subtracts 2.
            m_stopActionCnt++;
        }

        m_time = Time.realtimeSinceStartup;
        HudManager.ShowGuideBubble(target, m_word, m_timeLen, false, false, false);
        return true;
    }

    public override void ExitAction()
    {
        if (m_stopAction)
        {
            m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.NoAttack, -m_stopActionCnt);
            m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.NoSkill, -m_stopActionCnt);
            m_role.aiAgent.m_eventMgr.m_stopNewAction = false;
            m_stopActionCnt = 0;
        }
    }
	
	

    public override bool IsFinish()
    {
        // realtimeSinceStartup is not affected by Time.timeScale, so this timer keeps running even
        // when the game's time is scaled.
        return Time.realtimeSinceStartup - m_time >= m_timeLen;
	}
	
}
