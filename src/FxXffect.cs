/*
 * Resets the Xft EffectLayer on the same GameObject whenever the object is disabled.
 */
using Xft;
using UnityEngine;

public class FxXffect : MonoBehaviour
{
    private EffectLayer m_effect;

    // Use this for initialization
    void Start()
    {
        m_effect = GetComponent<EffectLayer>();
    }

    void OnDisable()
    {
        // m_effect is set in Start, so a disable that happens before Start skips the reset.
        if (m_effect == null)
            return;
        m_effect.Reset();
    }
}
