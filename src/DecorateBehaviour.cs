/*
 * Base behaviour whose enter, update and exit hooks, called by BehaviourAgent, do nothing by
 * default.
 */
using UnityEngine;

public class DecorateBehaviour
{
    protected DecorateController atg;

    public virtual void OnEnter()
    {

    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnExit()
    {

    }
}
