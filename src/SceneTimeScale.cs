/*
 * Applies a temporary Time.timeScale and, once the duration passes in real time, restores 1 and
 * destroys its own GameObject.
 */
using UnityEngine;

public class SceneTimeScale : MonoBehaviour
{
    private bool m_activeTimeScale = false;
    private float m_startScaleTime;
    private float m_scaleDurationTime;

    public void SetTimeScale(float scale, float duration)
    {
        m_activeTimeScale = true;
        Time.timeScale = scale;
        m_scaleDurationTime = duration;
        m_startScaleTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        if (MainTime.instance.IsGameStop())
        {
            return;
        }

        if (!m_activeTimeScale)
        {
            return;
        }

        // Real time is used so the applied scale does not stretch or freeze its own countdown.
        if (Time.realtimeSinceStartup >= (m_startScaleTime + m_scaleDurationTime))
        {
            m_activeTimeScale = false;
            Time.timeScale = 1.0f;
            Destroy(gameObject);
        }
    }

    void Destroy()
    {
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Destroying the object early still resets the scale to 1.
    /// </summary>
    void OnDestroy()
    {
        Destroy();
    }
}
