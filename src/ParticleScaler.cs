using UnityEngine;

/// <summary>
/// Scales the particle systems of an effect (their start size and speed, which the transform's scale
/// does not reach) by particleScale, and with alsoScaleGameobject the effect's transform too. A change of
/// particleScale is applied on the next frame; the scale already applied is divided out first.
/// </summary>
public class ParticleScaler : MonoBehaviour
{
    public float particleScale = 1f;
    public bool alsoScaleGameobject = true;

    private float m_appliedScale = 1f;

    void Update()
    {
        if (particleScale != m_appliedScale)
        {
            Apply();
        }
    }

    private void Apply()
    {
        if (m_appliedScale == 0 || particleScale == 0)
        {
            return;
        }
        float ratio = particleScale / m_appliedScale;
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.startSize *= ratio;
            ps.startSpeed *= ratio;
            ps.gravityModifier *= ratio;
        }
        if (alsoScaleGameobject)
        {
            transform.localScale *= ratio;
        }
        m_appliedScale = particleScale;
    }

    public void SetScaleEffect(float scale)
    {
        particleScale = scale;
        Apply();
    }

    /// <summary>
    /// Scales the particles with the scale of the scene the effect sits in (a UI root is scaled far
    /// down), times scale.
    /// </summary>
    public void AutoScaleByScene(float scale)
    {
        SetScaleEffect(scale * transform.lossyScale.x);
    }

    public static bool HasParticles(GameObject go)
    {
        return go != null && go.GetComponentsInChildren<ParticleSystem>(true).Length > 0;
    }

    public static void SetScale(GameObject go, float scale)
    {
        ParticleScaler ps = go.GetComponent<ParticleScaler>();
        if (ps == null)
        {
            ps = go.AddComponent<ParticleScaler>();
        }
        ps.SetScaleEffect(scale);
    }
}
