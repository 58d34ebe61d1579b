/// <summary>
/// Replaces the role's normal-attack implementation with one built from xq when the buff takes
/// effect, and restores the saved one in OnExit.
/// </summary>
public class BuffChangeAttack : Buff
{
    public const string NAME = "切换普攻";

    private SkillImplAttack m_attackImpl;

    protected override void OnExit()
    {
        m_role.skillAgent.attackImpl = m_attackImpl;
    }

    protected override void OnEffect()
    {
        //备份
        m_attackImpl = m_role.skillAgent.attackImpl;
        //设置
        m_role.skillAgent.attackImpl = new SkillImplAttack(m_role, xq);
    }
}
