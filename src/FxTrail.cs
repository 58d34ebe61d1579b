/*
 * Hides a TrailRenderer while the object is disabled, and restores its original time and widths
 * after it is enabled again. OnEnable caches these values once, the first time a TrailRenderer is
 * found. OnDisable sets all three to zero. Update restores them while time is still zero, but only
 * from the second Update after enabling, because the first one just clears m_firstFrame.
 */
using UnityEngine;

public class FxTrail : FxBaseDelayDestroy
{
    private TrailRenderer m_trail;
    private float m_time = 0;
    private float m_begin;
    private float m_end;
    private bool m_firstFrame;
    public bool m_useTimeScale = true;

    public override void PrepareDestroy(float delayTime)
    {
        if (m_trail == null)
            return;
        // Only the widths are zeroed and time is left unchanged, so Update does not restore the
        // trail while the object fades out.
        m_trail.startWidth = 0;
        m_trail.endWidth = 0;
    }

    void OnEnable()
    {
        if (m_trail == null)
        {
            m_trail = GetComponent<TrailRenderer>();
            if (m_trail != null)
            {
                m_time = m_trail.time;
                m_begin = m_trail.startWidth;
                m_end = m_trail.endWidth;
            }
        }

        m_firstFrame = true;
    }

    void Update()
    {
        if (m_trail == null)
            return;

        if (m_trail.time == 0)
        {
            if (m_firstFrame)
            {
                m_firstFrame = false;
            }
            else if (m_useTimeScale)
            {
                m_trail.time = m_time;
                m_trail.startWidth = m_begin;
                m_trail.endWidth = m_end;

            }
            else
            {
                // Example: a cached time of 0.5 and a timeScale of 0.5 restore a trail time of
                // 0.25.
                m_trail.time = m_time * Time.timeScale;
                m_trail.startWidth = m_begin;
                m_trail.endWidth = m_end;
            }
        }
    }

    void OnDisable()
    {
        if (m_trail == null)
            return;

        m_trail.time = 0;
        m_trail.startWidth = 0;
        m_trail.endWidth = 0;
    }
}
