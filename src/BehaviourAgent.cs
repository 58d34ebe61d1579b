/*
 * Holds a decoration's behaviours in the order they were added, and passes the enter, per-frame
 * update and exit calls to each of them in that order.
 */
using System.Collections.Generic;

/// <summary>
/// 装饰物的行为代理
/// </summary>
public class BehaviourAgent
{
    /// <summary>
    /// Behaviours must not be added during an Init, Update or Exit pass, because changing a List
    /// inside foreach throws.
    /// </summary>
    private List<DecorateBehaviour> m_behaviours;

    public BehaviourAgent()
    {
        m_behaviours = new List<DecorateBehaviour>();
    }

    public void AddBehaviour(DecorateBehaviour behaviour)
    {
        m_behaviours.Add(behaviour);
    }

    public void Init()
    {
        foreach (DecorateBehaviour behaviour in this.m_behaviours)
        {
            behaviour.OnEnter();
        }
    }

    public void Update()
    {
        foreach (DecorateBehaviour behaviour in m_behaviours)
        {
            behaviour.OnUpdate();
        }
    }


    public void Exit()
    {
        foreach (DecorateBehaviour behaviour in m_behaviours)
        {
            behaviour.OnExit();
        }
    }
}
