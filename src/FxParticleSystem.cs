using UnityEngine;

/// <summary>
/// Clears particles when the object is disabled and turns emission on when it is enabled. When
/// delayed destruction begins, emission is switched off so the existing particles can fade out.
/// </summary>
public class FxParticleSystem : FxBaseDelayDestroy
{
    void OnDisable()
    {
        if (particleSystem == null)
            return;
        particleSystem.Clear();
    }

    void OnEnable()
    {
        if(particleSystem == null)
            return;
        particleSystem.enableEmission = true;
    }

    public override void PrepareDestroy(float delayTime)
    {
        if (particleSystem == null)
            return;
        particleSystem.enableEmission = false;
    }
}
