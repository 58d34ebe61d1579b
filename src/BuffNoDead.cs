/// <summary>
/// Sets HasBoZang to 1 on init and 0 on exit; the flag is set rather than counted.
/// </summary>
public class BuffNoDead : Buff
{
    public const string NAME = "不死";
    public BuffNoDead()
    {
    }
    protected override void OnInit()
    {
        m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.HasBoZang, 1);
    }
    protected override void OnExit()
    {
        m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.HasBoZang, 0);
    }
}
