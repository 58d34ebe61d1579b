/*
 * Sinks a dead role's body downward once its death animation has ended and a configured stay time
 * has passed. It also keeps one shared transform that marks the last death position. Play must run
 * first, because it sets the deadline that Update and IsFinish compare against.
 */
using UnityEngine;

public class RoleDeadFallDown : MonoBehaviour {

    public static Transform LastRoleDead;

    private AnimationState m_st;
    private float m_time;
    private bool m_fallDown = true;

    private static float s_deadTime = -1;
    public void Play(AnimationState st, bool fallDown = true)
    {
        m_fallDown = fallDown;
        m_st = st;
        m_time = Time.realtimeSinceStartup;
        // -1 is a sentinel, so "deadStayTime" is read from config and parsed only once, then
        // shared by every instance.
        if (s_deadTime == -1f)
        {
            s_deadTime = float.Parse(MainThread.instance.config.GetValue("deadStayTime"));
        }
        if (m_st != null)
        {
            m_time += m_st.length + s_deadTime;
        }
        else
        {
            m_time += s_deadTime;
        }
        // With fallDown false, the deadline becomes float.MaxValue, so the body never sinks and
        // IsFinish never returns true.
        if (!fallDown)
        {
            m_time = float.MaxValue;
        }
    }

    public static void SetDeadPos(Vector3 pos)
    {
        if (LastRoleDead == null)
        {
            LastRoleDead = new GameObject("dead pos").transform;
            LastRoleDead.parent = EffectTriggerManage.GetEffectRoot();
        }
        LastRoleDead.position = pos;
    }

    private void Update()
    {
        // Without an animation state the body never sinks, even though Play set a deadline.
        if (m_st != null)
        {
            if (m_st.time > m_st.length || !m_st.enabled)
            {
                if (Time.realtimeSinceStartup > m_time)
                {
                    // The body moves down 3 units per second of frame time.
                    transform.position = transform.position + Vector3.down * Time.deltaTime * 3f;
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Destroying any instance clears the shared marker reference; the next SetDeadPos then
        // creates a new marker object.
        LastRoleDead = null;
    }
    public bool IsFinish()
    {
        // Becomes true 1.5 seconds of real time after the sinking deadline.
        return Time.realtimeSinceStartup - m_time > 1.5f;
    }
}
