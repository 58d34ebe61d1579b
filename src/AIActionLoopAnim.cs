/*
 * Plays a looping animation on the target role, or stops its animation, from a "names|switch"
 * parameter. Init splits the first field into comma-separated animation names and reads the second
 * field as an on/off switch. Action then picks one name and drives the target's animation control
 * with it. Action returns false when Init stored no names, or when playing or stopping throws.
 */
using UnityEngine;
using System;
using Csv;
/*
 -- AI Action: Loop Animation
-- Function: 角色动画的循环播放
 * */
public class AIActionLoopAnim : AIActionBase
{
    public const string TYPE = "循环动作";

    private string[] m_animNames = null;
    private bool m_playSwitch = true;

    public AIActionLoopAnim()
    {

    }

    public override bool Init(string para)
    {
        m_animNames = null;
        string[] paras = para.Split('|');
        // Exactly two '|' fields are required: "run,idle|1" gives the names {run, idle} with
        // looping on, while "run|0" turns looping off.
        if (paras.Length == 2)
        {
            m_animNames = paras[0].Split(',');
            if(string.IsNullOrEmpty(paras[0]))
            {
                Debuger.LogError("循环动画AI行为参数错误，参数：" + para);
                return false;
            }
            int playSwitchType = Util.IntParse(paras[1], 0);
            // Any switch value other than 0 turns looping on.
            if(playSwitchType == 0)
            {
                m_playSwitch = false;
            }
            else
            {
                m_playSwitch = true;
            }
            return true;
        }
      
        Debuger.LogError("循环动画AI行为参数错误，参数：" + para);
        return false;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        if(null == m_animNames)
        {
            return false;
        }
        string aniName = string.Empty;
        if(m_animNames.Length == 1)
        {
            aniName = m_animNames[0];
        }
        else
        {
            // Unity's integer Random.Range excludes its upper bound, so with three names the index
            // is 0, 1 or 2.
            int index = UnityEngine.Random.Range(0, m_animNames.Length);
            aniName = m_animNames[index];
        }
        try
        {
            if (m_playSwitch)
            {
                target.baseController.AniPlay(aniName, WrapMode.Loop, true);
            }
            else
            {
                // With the switch off, the chosen name goes unused and the target's animation
                // control is stopped instead.
                RoleAnimationControl roleAniCtrl = target.baseController.GetAniCtrl();
                if (roleAniCtrl != null)
                    roleAniCtrl.Stop();
            }
        }
        catch (Exception ex)
        {
            Debuger.LogError(ex);
            return false;
        }

        return true;
    }
}
