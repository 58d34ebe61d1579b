/*
 * Enables or disables movement on the target role from a single integer parameter, where 0 means
 * off and anything else means on.
 */
using UnityEngine;
using Csv;

/// <summary>
/// 设置装饰物是否能移动
/// </summary>
public class AIActionSetCanMove : AIActionBase
{
    public const string TYPE = "设置是否能移动";
    private bool m_canMove = true;

    public AIActionSetCanMove()
    {

    }

    public override bool Init(string para)
    {
        m_canMove = Util.IntParse(para, 0) == 0 ? false : true;
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        if (target is AssemblerRole)
        {
            AssemblerRole assembler = (AssemblerRole)target;
            assembler.SetCanMove(m_canMove);
        }
        else if (target is Npc)
        {
            Npc npc = (Npc)target;
            npc.SetCanMove(m_canMove);
        }

        // Only AssemblerRole and Npc targets are changed; other role types are skipped, yet the
        // action still succeeds.
        return true;
    }
}
