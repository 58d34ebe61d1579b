/*
 * Enables or disables attacking on the target role from a single integer parameter, where 0 means
 * off and anything else means on.
 */
using UnityEngine;
using Csv;
/// <summary>
/// 设置装饰物是否能攻击
/// </summary>
public class AIActionSetCanAttack : AIActionBase
{
    public const string TYPE = "设置是否能攻击";
    private bool m_canAttack = true;

    public AIActionSetCanAttack()
    {

    }

    public override bool Init(string para)
    {
        m_canAttack = Util.IntParse(para, 0) == 0 ? false : true;
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        if (target is AssemblerRole)
        {
            AssemblerRole assembler = (AssemblerRole)target;
            assembler.SetCanAttack(m_canAttack);
        }
        else if (target is Npc)
        {
            Npc npc = (Npc)target;
            npc.SetCanAttack(m_canAttack);
        }

        // Only AssemblerRole and Npc targets are changed; other role types are skipped, yet the
        // action still succeeds.
        return true;
    }
}
