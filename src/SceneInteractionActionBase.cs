/*
 * Base for serializable scene actions that fire once after m_delay seconds of real time. Init
 * calls OnStartInit, then either runs Action at once when the delay is zero or less, or records
 * the start time.
 */
using System;

[Serializable]
public class SceneInteractionActionBase
{
    public float m_delay;
    public UnityEngine.GameObject m_sceneObject;
    private bool m_hasAction;
    private float m_initTime;

    public bool HasAction()
    {
        return m_hasAction;
    }

    /// <summary>
    /// Returns true only on the first call after the delay has passed; it does not call Action
    /// itself.
    /// </summary>
    public bool CanAction()
    {
        if (m_hasAction)
        {
            return false;
        }
        if(UnityEngine.Time.realtimeSinceStartup >= m_initTime + m_delay)
        {
            m_hasAction = true;
            return true;
        }
        return false;
    }

    public void Init()
    {
        OnStartInit();
        if (m_delay <= 0)
        {
            m_hasAction = true;
            Action();
        }
        else
        {
            m_hasAction = false;
            m_initTime = UnityEngine.Time.realtimeSinceStartup;
        }
    }

    public virtual void OnStartInit()
    {

    }

    public virtual void Action()
    {
  
    }
}
