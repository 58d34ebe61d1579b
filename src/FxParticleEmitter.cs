/*
 * Controls a legacy particle emitter for pooled effects. Enabling the object starts emission, and
 * disabling it clears the live particles. When delayed destruction begins, emission stops but the
 * particles already alive can finish.
 */
using UnityEngine;

public class FxParticleEmitter : FxBaseDelayDestroy
{
    private ParticleAnimator m_pa;
    void OnDisable()
    {
        if (particleEmitter != null)
        {
            particleEmitter.ClearParticles();
        }
    }

    void OnEnable()
    {
        if (particleEmitter != null)
        {
            particleEmitter.emit = true;
        }
    }

    void Awake()
    {
        m_pa = GetComponent<ParticleAnimator>();
    }

    public override void PrepareDestroy(float delayTime)

    {
        // Does nothing unless both the ParticleAnimator and the emitter exist.
        if (m_pa == null ||particleEmitter == null)
            return ;

        particleEmitter.emit = false;
        if (m_pa != null)
        {
            // Turning off autodestruct keeps the legacy animator from destroying the GameObject
            // when its particles run out, so the destroy manager stays in control of removal.
            m_pa.autodestruct = false;
        }
    }
}
