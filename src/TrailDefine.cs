/*
 * Turns a set of trails on between two animation frames. m_frame.x is the start frame and
 * m_frame.y is the end frame, where an end of 0 means there is no end. For example, with (5, 20),
 * the trails start on the first Update at frame 5 or later and stop at frame 20. Finish always
 * stops them.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TrailDefine : FrameDefine
{

    public EffectBaseRole[] m_trailList;
    public Vector2 m_frame;
    bool m_isPlay = false;
    bool printerror = false;
    public override void Update(int frame, int loopCnt, string ani)
    {
        // Once the end frame is reached, trails are only ever switched off, never back on, until
        // Finish.
        bool oper = m_frame[1] <= frame && m_frame[1] != 0;
        if (oper)
        {
            if (m_isPlay)
            {
                SetPlay(false);
            }
        }
        else
        {
            if (m_isPlay == false && m_frame[0] <= frame)
            {
                if (SetPlay(true) == false && printerror == false)
                {
                    printerror = true;
                    Debuger.LogError("拖尾预设为空 modid=" + transform.parent.name + " 动作=" + ani);
                }
            }
        }
    }
    public override void Finish()
    {
        SetPlay(false);
    }
    bool SetPlay(bool play)
    {
        // m_isPlay is set before the loop. A null entry returns false after the entries before it
        // have already been switched and leaves the later ones untouched, but it still counts as
        // played, so the error is not retried.
        m_isPlay = play;
        foreach (var trail in m_trailList)
        {
            if (trail == null)
            {
                return false;
            }
            trail.SetPlay(play);
        }
        return true;
    }
}
