/*
 * Turns the weapon trail on while the object is enabled, and off when it is disabled or when
 * delayed destruction begins.
 */
using UnityEngine;

public class FxMeleeTrail : FxBaseDelayDestroy
{
    public MeleeWeaponTrail m_trail = null;

    void Awake()
    {
        // A trail assigned in the inspector takes precedence over the one found on the same
        // GameObject.
        if (m_trail == null)
            m_trail = gameObject.GetComponent<MeleeWeaponTrail>();
    }

    void OnDisable()
    {
        if (m_trail != null)
            m_trail.SetPlay(false);
    }

    void OnEnable()
    {
        if (m_trail != null)
            m_trail.SetPlay(true);
    }

    public override void PrepareDestroy(float delayTime)
    {
        if (m_trail != null)
            m_trail.SetPlay(false);
    }
}
