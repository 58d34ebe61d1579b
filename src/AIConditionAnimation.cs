/*
 * Fires an AI condition on the animation progress of the target role, from "frame|animationName".
 * Frame 0 matches when that animation begins and -1 when it ends. Any other frame matches once
 * while the current frame is within three frames before it.
 */
using UnityEngine;
using Csv;
using System;

/// <summary>
/// 动作条件
/// </summary>
public class AIConditionAnimation : AIConditionBase
{
    public const string TYPE = "动作";

    private int m_judgeFrame;

    private string m_aniName;

    private bool m_hadMeet;

    public AIConditionAnimation()
    {

    }

    public override bool OnCreate(string para)
    {
        string[] strArr = para.Split('|');
        // A wrong field count logs, marks the condition for destruction and fails.
        if (strArr.Length != 2)
        {
            Debuger.LogError("ai条件出错 id=" + prototype.id);
            this.Destroy();
            return false;
        }
        int parseResult;
        // A non-integer frame leaves m_judgeFrame at 0, so the condition then matches the
        // animation's start.
        if (int.TryParse(strArr[0], out parseResult))//判断第1个参数选项
        {
            m_judgeFrame = parseResult;
        }
        m_aniName = strArr[1];//第2个参数
        m_hadMeet = false;
        return true;
    }


    public override bool IsMeet(BaseRole target)
    {
        //每一帧执行
        if (m_judgeFrame == 0)//直接检测动作开始的时候
        {
            return this.m_aniName == target.aiAgent.m_listenerMgr.m_ani.m_beginAnimation;
        }
        else if(m_judgeFrame == -1)
        {
            return this.m_aniName == target.aiAgent.m_listenerMgr.m_ani.m_endAnimation;
        }
        else //其他帧，检测是否在动作的某一帧
        {
            if (this.m_aniName == target.aiAgent.m_listenerMgr.m_ani.m_beginAnimation)
            {
                int ff = target.aiAgent.m_listenerMgr.m_ani.m_anictrl.GetCurStateFrame();
                // The test is ff <= frame <= ff + 3: for frame 10 it holds while the current frame
                // runs from 7 to 10.
                if (m_judgeFrame >= ff && m_judgeFrame <= ff + 3)//这个动作且当前帧处于判断帧段内
                {
                    if (m_hadMeet)//保证这个帧段只执行1次
                    {
                        return false;
                    }
                    else 
                    {
                        m_hadMeet = true;
                        return true;             
                    }
                }
                else
                {
                    // Leaving the window resets the latch, so the next pass through it fires
                    // again. While a different animation plays, the latch is left as it is.
                    m_hadMeet = false;
                    return false;
                }
            }
        }

        return false;
    }
}
