/// <summary>
/// 无伤害状态触发器
/// </summary>
public class BuffNoDamageTrigger : Buff
{
    public const string NAME = "无伤害触发";
    string[] m_buffIDs;
    /// <summary>
    /// Seconds without damage required before the buffs fire again.
    /// </summary>
    float m_clampTime = 1f;
    bool m_isBeginTrigger;
    bool m_isValidate;
    float m_lastDamageTime;
    public BuffNoDamageTrigger()
    {
    }
    /// <summary>
    /// Called through NoDamageBuffMgr.ResetAllNoDamageBuffs; it restarts the no-damage countdown
    /// from now.
    /// </summary>
    public void ResetNoDamageTime()
    {
        m_lastDamageTime = MainTime.instance.timePass;
    }
    protected override void OnInit()
    {
        m_isValidate = false;

        string[] value = effectArg.Split('|');
        // The argument is "seconds|buffIds|begin"; a wrong part count logs an error, and the buff
        // is then neither registered nor polled.
        if (value.Length == 3)
        {
            this.m_clampTime = Csv.Util.FloatParse(value[0], 1);
            if (this.m_clampTime < 0)
            {
                // A negative interval becomes float.MaxValue, so the timer in TryTriggerBuffs
                // cannot fire and only the begin trigger applies.
                this.m_clampTime = float.MaxValue;
            }
            this.m_buffIDs = value[1].Split(',');
            // Any value other than "0" fires the buffs at once.
            this.m_isBeginTrigger = value[2] == "0" ? false : true;
            m_lastDamageTime = MainTime.instance.timePass;
            if (this.m_isBeginTrigger)
            {
                TriggerBuffs();
            }
            // Joining the manager's list is what lets NoDamageBuffMgr poll and reset this buff.
            this.m_role.buffAgent.m_noDamageBuffsMgr.m_noDamageBuffList.Add(this);
            m_isValidate = true;
            return;
        }
        Debuger.LogError("无伤害触发状态参数个数不对，状态id: " + this.prototype.id);
    }
    protected override void OnExit()
    {
        if (this.m_isValidate)
        {
            this.m_role.buffAgent.m_noDamageBuffsMgr.m_noDamageBuffList.Remove(this);
        }
    }
    void TriggerBuffs()
    {
        foreach (var item in this.m_buffIDs)
        {
            // Each buff id is created on the owner with a null source.
            this.m_role.buffAgent.CreateAndBuffTemp(item, null);
        }
    }
    public void TryTriggerBuffs()
    {
        if (!m_isValidate)
        {
            return;
        }

        // Example: with a 3-second interval and the last damage at 10, the buffs fire on the first
        // call at or after 13. The time is then set to that call, so the next firing needs another
        // 3 seconds unless a reset comes first.
        if (MainTime.instance.timePass >= this.m_lastDamageTime + m_clampTime)
        {
            m_lastDamageTime = MainTime.instance.timePass;
            TriggerBuffs();
        }
    }
}
