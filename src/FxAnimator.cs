/*
 * Runs the Animator while the effect is enabled, and stops it when delayed destruction begins so
 * the effect holds still.
 */
using UnityEngine;

public class FxAnimator : FxBaseDelayDestroy
{
    public Animator m_ani = null;

    void Awake()
    {
        m_ani = GetComponent<Animator>();
    }

    void OnEnable()
    {
        if (m_ani)
            m_ani.enabled = true;
    }

    public override void PrepareDestroy(float delayTime)
    {
        if (m_ani)
            m_ani.enabled = false;
    }

}
