/*
 * Changes global fog only while RenderSettings.fog is on. A duration of exactly zero sets the
 * targets at once. Any other duration spawns a GameObject with SceneFogLerp, which blends from the
 * current values and removes itself at the end. Color changes only when m_changeColor is set.
 */
using System;

[Serializable]
public class SceneInteractionActionGlobalFog : SceneInteractionActionBase
{
    public UnityEngine.Color m_toFogColor;
    public float m_toFogDensity;
    public float m_toFogStartDistance;
    public float m_toFogEndDistance;
    public bool m_changeColor;
    public float m_duration;

    public override void Action()
    {
        if (UnityEngine.RenderSettings.fog)
        {
            if(m_duration == 0)
            {
                if (m_changeColor)
                {
                    UnityEngine.RenderSettings.fogColor = m_toFogColor;
                }
                UnityEngine.RenderSettings.fogDensity = m_toFogDensity;
                UnityEngine.RenderSettings.fogStartDistance = m_toFogStartDistance;
                UnityEngine.RenderSettings.fogEndDistance = m_toFogEndDistance;
            }
            else
            {
                UnityEngine.GameObject fogObj = new UnityEngine.GameObject("Secne");
               SceneFogLerp scene = fogObj.AddComponent<SceneFogLerp>();
                scene.SetLerp(m_duration, m_toFogDensity, m_toFogStartDistance, m_toFogEndDistance, m_changeColor, m_toFogColor);
            }
            
        }
    }
}
