/*
 * Blends the global fog settings from the values present when SetLerp is called to the given
 * targets over m_duration seconds. At the end it writes the exact targets and destroys its own
 * GameObject. Timing uses realtimeSinceStartup, so a changed Time.timeScale does not affect it.
 * Color is blended only when m_changeColor is set.
 */
using UnityEngine;

public class SceneFogLerp : MonoBehaviour
{
    public Color m_toFogColor;
    public float m_toFogDensity;
    public float m_toFogStartDistance;
    public float m_toFogEndDistance;

    /// <summary>
    /// Starting values, captured from RenderSettings at SetLerp.
    /// </summary>
    private Color m_fogColor;
    private float m_fogDensity;
    private float m_fogStartDistance;
    private float m_fogEndDistance;

    public float m_duration;
    public bool m_changeColor;
    private float m_startScaleTime;
    /// <summary>
    /// Update does nothing until SetLerp turns this on.
    /// </summary>
    private bool m_activeChange;

    public void SetLerp(float duration, float fogDensity, float fogStartDistance, float fogEndDistance, bool changeColor, Color fogColor)
    {
        m_toFogColor = fogColor;
        m_toFogDensity = fogDensity;
        m_toFogStartDistance = fogStartDistance;
        m_toFogEndDistance = fogEndDistance;

        m_fogColor = RenderSettings.fogColor;
        m_fogDensity = RenderSettings.fogDensity;
        m_fogStartDistance = RenderSettings.fogStartDistance;
        m_fogEndDistance = RenderSettings.fogEndDistance;
        m_changeColor = changeColor;
        m_duration = duration;
        m_startScaleTime = Time.realtimeSinceStartup;
        m_activeChange = true;
    }

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        if(!m_activeChange)
        {
            return;
        }

        // At or past the end the targets are written exactly, covering frames that skip the last
        // fraction. A zero duration lands here on the first Update, before any division.
        if(Time.realtimeSinceStartup >= m_startScaleTime + m_duration)
        {
            m_activeChange = false;
            if (m_changeColor)
            {
                RenderSettings.fogColor = m_toFogColor;
            }
            RenderSettings.fogDensity = m_toFogDensity;
            RenderSettings.fogStartDistance = m_toFogStartDistance;
            RenderSettings.fogEndDistance = m_toFogEndDistance;
            Object.Destroy(gameObject);
            return;
        }

        float time = Time.realtimeSinceStartup - m_startScaleTime;
        // Fraction of the duration elapsed, e.g. 0.5 s into a 2 s blend gives 0.25.
        float value = time / m_duration;
        if(m_changeColor)
        {
            RenderSettings.fogColor = Color.Lerp(m_fogColor, m_toFogColor, value);
        }
        RenderSettings.fogDensity = Mathf.Lerp(m_fogDensity, m_toFogDensity, value);
        RenderSettings.fogStartDistance = Mathf.Lerp(m_fogStartDistance, m_toFogStartDistance, value);
        RenderSettings.fogEndDistance = Mathf.Lerp(m_fogEndDistance, m_toFogEndDistance, value);
	}
}
