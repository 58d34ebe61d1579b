/*
 * Configures a switch role's timing from at least four '|' fields plus an optional fifth. Init
 * parses the start state, push time, release time and release delay. Action passes these, together
 * with the trigger-others flag, to SwitchRole.SetParams.
 */
using UnityEngine;
using System;
using Csv;

/// <summary>
/// 设置开关
/// </summary>
public class AIActionSetSwitch : AIActionBase
{

    public const string TYPE = "设置开关";
    private int startState;
    private float pushTime;
    private float releaseTime;
    private bool m_isOnTrigger;
    private float releaseDelayTime = -1;

	public AIActionSetSwitch()
	{

	}

	public override bool Init(string para)
	{
		string[] strs = para.Split('|');
        // With fewer than four fields the numeric settings keep their current values, which start
        // at 0 and at -1 for the delay.
        if (strs.Length >= 4)
        {
            //strs[0]:开关的初始状态：0为默认常亮，1为触发才会亮，中间没有可不填
            //strs[1]:短暂亮起-时间：来触发才会亮的下，亮起后最低维持多少毫秒后消失，中间没有算0
            //strs[2]:短暂亮起-几乎瞬间完成的毫秒数：-1为立即消失
            //strs[3]:短暂亮起-在初始/瞬间完成的亮起/暗淡后的间隔，间隔多少毫秒后暗淡/亮起
            //strs[4]:是否同时触发其他开关：1为是,不填就是0，不是
            startState = Util.IntParse(strs[0], 0);
            pushTime = Util.FloatParse(strs[1], 0);
            releaseTime = Util.FloatParse(strs[2], 0);
            releaseDelayTime = Util.FloatParse(strs[3], -1);
        }
        m_isOnTrigger = false;
        // Only "1" in the fifth field enables triggering other switches, and the flag is reset on
        // each Init.
        if (strs.Length >= 5 && strs[4] == "1")
        {
            m_isOnTrigger = true;
        }

		return true;
	}

    public override bool Action(BaseRole source, BaseRole target)
    {
        // Any other role type is logged, and the action fails.
        if (target is SwitchRole)
        {
            SwitchRole sw = (SwitchRole)target;
            sw.SetParams(startState, pushTime, releaseTime, releaseDelayTime, m_isOnTrigger);
            return true;
        }
        Debuger.LogError("设置开关AI行为的角色类型不正确，只支持开关角色102类型，角色id: " + target.prototype.id);
        return false;
    }
	
}
