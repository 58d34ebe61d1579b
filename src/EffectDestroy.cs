using UnityEngine;

/// <summary>
/// Destroys its effect m_destroyTime seconds after the effect is shown (counted from each OnEnable).
/// Pooled effects disable it and hand the time to ObjectPoolDestroy instead.
/// </summary>
public class EffectDestroy : MonoBehaviour
{
    public float m_destroyTime = 4f;

    private float m_startTime;

    void OnEnable()
    {
        m_startTime = Time.time;
    }

    void Update()
    {
        if (Time.time - m_startTime >= m_destroyTime)
        {
            enabled = false;
            Destroy(gameObject);
        }
    }
}
