/// <summary>
/// Increments the ImmuneProvoke buff type on init and decrements it on exit, keeping the count
/// paired across overlapping buffs of this kind.
/// </summary>
public class BuffImmuneProvoke : Buff
{
    public const string NAME = "无视嘲讽";
    public BuffImmuneProvoke()
    {
    }
    protected override void OnInit()
    {
        this.m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.ImmuneProvoke, 1);
    }
    protected override void OnExit()
    {
        this.m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.ImmuneProvoke, -1);
    }
}
