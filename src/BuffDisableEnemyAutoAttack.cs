/// <summary>
/// buff类型：取消敌人自动攻击
/// </summary>
public class BuffDisableEnemyAutoAttack : Buff
{
    public const string NAME = "取消敌人自动攻击";
    public BuffDisableEnemyAutoAttack()
    {
    }
    protected override void OnInit()
    {
        // The +1 here and the -1 in OnExit keep the counter paired, so overlapping buffs of this
        // kind can stack.
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.DisableEnemyAutoAttack, 1);
    }
    protected override void OnExit()
    {
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.DisableEnemyAutoAttack, -1);
    }
}
