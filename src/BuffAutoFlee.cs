/*
 * Passes 1 to the role's AutoFlee buff type on init and -1 on exit, so each instance's change is
 * undone when it ends.
 */
using UnityEngine;

public class BuffAutoFlee : Buff
{
    public const string NAME = "自动远离";
    public BuffAutoFlee() { }

    //override
    protected override void OnInit()
    {
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.AutoFlee, 1);
    }

    //override
    protected override void OnExit()
    {
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.AutoFlee, -1);
    }
}
