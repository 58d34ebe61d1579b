/// <summary>
/// 清除免疫状态buff类型
/// </summary>
public class BuffClearImmun : Buff
{
    public const string NAME = "清除免疫状态";
    int m_optType = 0; //0 清除免疫状态 1 清除并且免疫标识
    string[] m_flagTypeNames = null;
    bool m_isEffective = false;
    int m_immunID = -1;
    public BuffClearImmun()
    {
    }
    /// <summary>
    /// The argument is "opt|flag1,flag2"; a wrong number of parts logs an error and leaves the buff
    /// inactive.
    /// </summary>
    protected override void OnInit()
    {
        var s = this.effectArg.Split('|');
        if (s.Length != 2)
        {
            Debuger.LogError("参数配置个数出错，状态id:" + prototype.id);
            m_isEffective = false;
            return;
        }
        m_flagTypeNames = s[1].Split(',');
        if (m_flagTypeNames == null || m_flagTypeNames.Length < 1)
        {
            Debuger.LogError("清除免疫状态的标识类型出错，状态id:" + prototype.id);
            m_isEffective = false;
            return;
        }

        m_optType = int.Parse(s[0]);
        // Buffs with the listed flag types are cleared as soon as this buff starts, whatever the
        // opt value. With opt 1 an immunity is also registered, and its id is kept for OnExit.
        m_role.buffAgent.ClearAllFlagTypeBuff(m_flagTypeNames);

        if (m_optType == 1)
        {
            m_immunID = m_role.buffAgent.m_immunFlagTypes.AddImmunInfo(m_flagTypeNames);
        }

        m_isEffective = true;
    }
    protected override void OnExit()
    {
        // Only an opt-1 buff holding a valid immunity id removes anything on exit.
        if (m_isEffective && m_optType == 1 && m_immunID != -1)
        {
            m_role.buffAgent.m_immunFlagTypes.RemoveImmunInfo(m_immunID);
        }
    }
}
