/// <summary>
/// Increments the ImmuneEvent buff type on init and decrements it on exit, so the count stays
/// paired across overlapping buffs.
/// </summary>
public class BuffImmuneEvent : Buff
{
    public const string NAME = "失去焦点";
    public BuffImmuneEvent()
    {
    }
    protected override void OnInit()
    {
        this.m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.ImmuneEvent, 1);
    }
    protected override void OnExit()
    {
        this.m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.ImmuneEvent, -1);
    }
}
