/*
 * Drives a named scene interaction object. Init requires exactly three fields: object name,
 * animation name and an integer state. PlayEvent passes them to
 * SceneInteractionObject.PlayObjectState.
 */
using UnityEngine;
using System;
using Csv;

/// <summary>
/// 播动画事件
/// </summary>
public class PlotEventSceneInteraction : PlotEventBase
{
    public const string TYPE = "场景交互物行为";
    int m_objState = 0;
    string m_objName = string.Empty;
    string m_animName = string.Empty;
	
	public override bool Init()
	{
        //场景交互物行为|物件名|动画名|物件状态(0:-1:消失 1:出现)
        string[] texts = m_paraText.Split('|');
        if (texts.Length == 3)
        {            
            m_objName = texts[0];         
            m_animName = texts[1];
            // An empty animation field falls back to "chufa". For example, "door||1" plays chufa
            // on door with state 1.
            if(string.IsNullOrEmpty(m_animName))
            {
                m_animName = "chufa";
            }
            m_objState = Util.IntParse(texts[2]);//0：-1表示消失，1 表示出现
            m_state = EventState.Create;
            return true;
        }

        Debuger.LogError("剧情事件行为'场景交互物行为'参数个数不正确，参数：" + m_paraText +", 剧情事件id:" + m_prototype.m_eventID);
        m_state = EventState.Finished;
		return false;
	}
	
	public override void PlayEvent()
	{
        base.PlayEvent();
        SceneInteractionObject.PlayObjectState(m_objName, m_animName, m_objState);
	}
}
