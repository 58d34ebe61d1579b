/// <summary>
/// Bone-bound variant that configures AddEffectToRole with SetPara2. It forwards effect and exit
/// calls and reports finished once the owning buff is inactive.
/// </summary>
public class BuffAddEffectObj2 : BuffEffect
{
    public const string NAME = "骨骼状态特效";

    AddEffectToRole m_impl = new AddEffectToRole();

    public BuffAddEffectObj2() { }
    //override
    protected override void OnInit()
    {
        if (!m_impl.SetPara2(m_role, m_effectPrototype.effectPara, IsFinish))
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
