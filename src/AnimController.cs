/*
 * Plays one named animation on the owning character as a controller state and leaves the state
 * once a play-time window has passed. OnInitState reads the animation name, play mode, duration
 * and event flag from the parameter array, then starts the clip through the base controller and
 * notes the start time. Update compares the shared clock against that start plus the duration and
 * calls ExitController when it runs out. OnExitState turns the clip off and puts the character
 * back into its idle loop.
 */
using UnityEngine;

public class AnimController : Controller
{
    public const string ST_NAME = "动画播放";

    string m_animName = string.Empty;
    /// <summary>
    /// Play mode from para[1]: 0 plays once, 1 loops, 2 holds the first frame, 3 holds the last
    /// frame, and any other value clamps forever.
    /// </summary>
    int m_playMode = 0;
    WrapMode m_mode = WrapMode.Once;
    /// <summary>
    /// Seconds the state lasts, measured from m_lastPlayTime; in mode 0 it is replaced by the
    /// clip's own duration.
    /// </summary>
    float m_playTimeLen = 0;
    float m_lastPlayTime = 0;
    AnimationState m_animState = null;
    bool m_canTriggerEvent = false;

    public override void OnInitState(string preCtrl, object[] para)
    {
        m_canTriggerEvent = false;

        if (para != null)
        {
            // Each parameter is cast by direct unboxing, so para[1] must be a boxed int, para[2] a
            // boxed float and para[3] a boxed bool, or the cast throws.
            m_animName = (string)para[0];
            m_playMode = 0;
            if (para.Length >= 2)
            {
                m_playMode = (int)para[1];
            }

            switch(m_playMode)
            {
                case 0: m_mode = WrapMode.Once; break;
                case 1: m_mode = WrapMode.Loop; break;
                // Modes 2 and 3 also fall here, so the frozen pose stays held instead of wrapping.
                default: m_mode = WrapMode.ClampForever; break;
            }
            

            m_playTimeLen = 0;
            if (para.Length >= 3)
                m_playTimeLen = (float)para[2];

            m_animState = m_baseController.AniPlay(m_animName, m_mode, true);
            if (m_animState == null)
            {
                Debuger.LogError("角色没有动画：" + m_animName + "，模型：" + m_baseController.character.prototype.modId);
                this.ExitController();
            }
            else
            {
                // A speed of 0 freezes the state at normalizedTime 0 (first frame) or 1 (last
                // frame).
                switch(m_playMode)
                {
                    case 2:
                        m_animState.normalizedTime = 0;
                        m_animState.speed = 0;
                        break;
                    case 3:
                        m_animState.normalizedTime = 1;
                        m_animState.speed = 0;
                        break;
                }
                if (m_playMode == 0)
                    m_playTimeLen = m_animState.speed != 0 ? m_animState.length / m_animState.speed : m_animState.length;
                m_lastPlayTime = MainTime.instance.timePass;
            }
            
            // Event triggering stays off unless a fourth parameter is exactly true.
            if(para.Length >= 4 && (bool)para[3] == true)
                m_canTriggerEvent = true;
        }
        else
        {
            this.ExitController();
        }
    }

    public override void OnExitState(string nextCtrl = null)
    {
        if(m_animState != null)
            m_animState.enabled = false;
        m_baseController.AniPlayDaijiLoop();
    }

    public override void Update()
    {
        //计算动画结束
        if (MainTime.instance.timePass > m_lastPlayTime + m_playTimeLen)
        {
            this.ExitController();
        }
    }


    public override bool OnChangeController(string ctrlname, object[] para)
    {
        // Returning false refuses every request to switch controllers while the animation plays.
        return false;
    }

    public override bool CanTriggerEvent()
    {
        return m_canTriggerEvent;
    }

    public override bool IsNeedUpdateWhenPause()
    {
        return true;
    }
}
