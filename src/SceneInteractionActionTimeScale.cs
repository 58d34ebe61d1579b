/*
 * Spawns a new GameObject carrying a SceneTimeScale and hands it the scale and duration, leaving
 * the change itself to that component.
 */
using System;

[Serializable]
public class SceneInteractionActionTimeScale : SceneInteractionActionBase
{
    public float m_scaleTime = 1;
    public float m_duration = 1;
    public override void Action()
    {
        UnityEngine.GameObject go = new UnityEngine.GameObject("SceneTimeScale");
        SceneTimeScale scene = go.AddComponent<SceneTimeScale>();
        scene.SetTimeScale(m_scaleTime, m_duration);
    }
}
