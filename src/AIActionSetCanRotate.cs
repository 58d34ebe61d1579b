/*
 * Enables or disables turning on the target role from a single integer parameter, where 0 means
 * off and anything else means on.
 */
using UnityEngine;
using Csv;

/// <summary>
/// 设置装饰物是否能转向
/// </summary>
public class AIActionSetCanRotate : AIActionBase
{
    public const string TYPE = "设置是否能转向";
    private bool m_canRotate = true;

    public AIActionSetCanRotate()
    {

    }

    public override bool Init(string para)
    {
        m_canRotate = Util.IntParse(para, 0) == 0 ? false : true;
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        if (target is AssemblerRole)
        {
            AssemblerRole assembler = (AssemblerRole)target;
            assembler.SetCanRotate(m_canRotate);
        }
        else if (target is Npc)
        {
            Npc npc = (Npc)target;
            npc.SetCanRotate(m_canRotate);
        }

        // Only AssemblerRole and Npc targets are changed; other role types are skipped, yet the
        // action still succeeds.
        return true;
    }
}
