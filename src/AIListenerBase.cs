/*
 * Base for per-role listeners. AIListenerManage sets m_role before OnInit and calls OnUpdate on
 * each AI update.
 */
using UnityEngine;

public class AIListenerBase
{
    public BaseRole m_role;

    public virtual void OnInit() { }

    public virtual void OnUpdate() { }
}
