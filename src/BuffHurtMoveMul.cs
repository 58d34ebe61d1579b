/// <summary>
/// Sets the role's HurtMoveMul value to the effect argument parsed as a float, or 1 if parsing
/// fails, and sets it back to 1 on exit; the value is overwritten, not combined with other buffs.
/// </summary>
public class BuffHurtMoveMul : Buff
{
    public const string NAME = "受击位移放缩";

    public float m_mul;
    public BuffHurtMoveMul()
    {
    }
    protected override void OnInit()
    {
        if (!float.TryParse(effectArg, out m_mul))
        {
            m_mul = 1f;
        }

        m_role.buffAgent.SetBuffValue(BuffBaseAgent.Value.HurtMoveMul, m_mul);
    }
    protected override void OnExit()
    {
        m_role.buffAgent.SetBuffValue(BuffBaseAgent.Value.HurtMoveMul, 1f);
    }
}
