/// <summary>
/// Buff effect that shows a prefab by configuring AddEffectToRole with SetPara1. It forwards effect
/// and exit calls and reports finished once the owning buff is inactive.
/// </summary>
public class BuffAddEffectObj : BuffEffect
{
    public const string NAME = "状态特效";

    AddEffectToRole m_impl = new AddEffectToRole();

    public BuffAddEffectObj() { }
    //override
    protected override void OnInit()
    {
        if (!m_impl.SetPara1(m_role, m_effectPrototype.effectPara, IsFinish))
        {
            LogParaError();
        }
    }
    //override
    public override void OnEffect()
    {
        m_impl.Effect();
    }
    bool IsFinish()
    {
        return !m_isBuffActive;
    }
    //override
    public override void OnExit()
    {
        m_impl.OnExit();
    }
}
