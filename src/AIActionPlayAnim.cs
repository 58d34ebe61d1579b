/*
 * Plays an animation on the target role through the "动画播放" controller, from
 * "names|mode|time[|triggerEvent]". Init splits the comma-separated names and parses the other
 * fields. Each Action picks one name, at random when several are listed, and forces the controller
 * with the name, mode, time and event flag.
 */
using UnityEngine;
using Csv;


/// <summary>
/// 播放动画
/// </summary>
public class AIActionPlayAnim : AIActionBase
{
	public const string TYPE = "播放动作";
    private string m_animName = string.Empty;
	private AnimationState m_animState;
    private int m_playMode = 0;
    private float m_playTime = 0;
    private string[] m_animsList = null;
    private bool m_canTriggerEvent = false;

    public AIActionPlayAnim()
	{

	}

	public override bool Init(string para)
	{
		string[] strs =  para.Split('|');
        if(strs.Length == 3 || strs.Length == 4)
		{
            m_animsList = strs[0].Split(',');
            m_playMode = Util.IntParse(strs[1], 0);
            // An empty or "-1" time becomes float.MaxValue, so no real play-time limit is passed
            // on.
            if(string.IsNullOrEmpty(strs[2]) || strs[2] == "-1")
            {
                m_playTime = float.MaxValue;
            }
            else
            {
                m_playTime = Util.FloatParse(strs[2], 0);
            }
            if(strs.Length == 4)
            {
                // Only "1" lets the animation trigger events.
                m_canTriggerEvent = strs[3] == "1" ? true : false;
            }
			return true;
		}
        Debuger.LogError("AI行为'播放动作'参数设置出错，参数：" + para);
		return false;
	}

    public override bool Action(BaseRole source, BaseRole target)
    {
        if (m_animsList == null)
        {
            // Without a successful Init there is nothing to play, but the action still reports
            // success.
            return true;
        }
        
        if(m_animsList.Length == 1)
        {
            m_animName = m_animsList[0];
        }
        else
        {
            m_animName = m_animsList[UnityEngine.Random.Range(0, m_animsList.Length)];
        }


        target.baseController.controller.ForceChangeController("动画播放", new object[] { m_animName, m_playMode, m_playTime, m_canTriggerEvent });

        return true;
    }
}
