/// <summary>
/// 触发buff
/// </summary>
public class BuffTriggerBuff : Buff
{
    public const string NAME = "触发状态";
    /// <summary>
    /// Handle returned by AddTriggerBuffInfo. It stays -1 when the field count is wrong, and OnExit
    /// unregisters only non-negative handles.
    /// </summary>
    private int m_triggerBuffID = -1;

    protected override void OnInit()
    {
        string[] listA = xq.Split('|');
        if (listA.Length != 4)
        {
            Debuger.LogError("BuffTriggerBuff-->参数个数出错：" + prototype.id);
            return;
        }
        BuffTriggerBuffMgr.TriggerBuffPara para = new BuffTriggerBuffMgr.TriggerBuffPara();
        // Fields in xq are attack type, rate, buff ids, object; the ids sit third but are assigned
        // last. int.Parse and float.Parse throw on text that isn't a number.
        para.m_triggerAttackType = int.Parse(listA[0]);
        para.m_triggerRate = float.Parse(listA[1]);
        para.m_triggerObj = int.Parse(listA[3]);
        para.m_triggerBuffIDs = listA[2].Split(',');

        m_triggerBuffID = m_role.buffAgent.m_triggerBuffs.AddTriggerBuffInfo(para);
    }

    protected override void OnExit()
    {
        if (m_triggerBuffID >= 0)
        {
            m_role.buffAgent.m_triggerBuffs.RemoveTriggerBuffInfo(m_triggerBuffID);
        }
    }
}
