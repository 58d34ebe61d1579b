/// 召唤物产生
public class BuffSummonBuff : Buff
{
    public const string NAME = "召唤物出生状态";
    protected override void OnInit()
    {
        m_isValidate = false;
        string[] listA = xq.Split('|');
        // xq must be "skills|buffs". Either side may be "-1", which SummonBuffData reads as any
        // skill or as using the master's buffs.
        if (listA.Length == 2)
        {
            m_role.buffAgent.m_summonBuffsMgr.AddSummonBuffs(this, listA[0], listA[1]);
            m_isValidate = true;
        }
        else
        {
            Debuger.LogError("召唤物出生状态参数不符合规范，" + "参数：" + xq + "，状态id: " + prototype.id);
            return;
        }
    }

    protected override void OnExit()
    {
        if (m_isValidate)
        {
            m_role.buffAgent.m_summonBuffsMgr.RemoveSummonBuffs(this);
        }
    }

    /// <summary>
    /// Stays false for a rejected config, so OnExit then leaves the manager untouched.
    /// </summary>
    private bool m_isValidate;
}
