/*
 * Passes 1 to the role's AutoHedge buff type on init and -1 on exit, so each instance's change is
 * undone when it ends.
 */
using System;

public class BuffAutoHedge : Buff
{
    public const string NAME = "自动躲闪";
    public BuffAutoHedge() { }

    //override
    protected override void OnInit()
    {
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.AutoHedge, 1);
    }

    //override
    protected override void OnExit()
    {
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.AutoHedge, -1);
    }
}
