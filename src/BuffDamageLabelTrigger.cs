/// <summary>
/// 伤害标签(伤害表-伤害标签)触发buff，一次性触发
/// </summary>
public class BuffDamageLabelTrigger : Buff
{
    public const string NAME = "伤害标签触发";
    string[] m_labels;
    string[] m_buffIDs;
    int m_targetObj;
    bool m_isValidate;
    public BuffDamageLabelTrigger()
    {
    }
    protected override void OnInit()
    {
        m_isValidate = false;
        // The argument is "labels|buffIds|targetObj", with labels and buff ids comma-separated. A
        // targetObj of 1 gives the buffs to the damage target; any other value gives them to the
        // damaging role.
        string[] pList = this.effectArg.Split('|');
        if (pList.Length == 3)
        {
            this.m_labels = pList[0].Split(',');
            this.m_buffIDs = pList[1].Split(',');
            m_targetObj = Csv.Util.IntParse(pList[2]);
            // Registered keyed by this buff; the manager ignores a second add for the same buff.
            this.m_role.buffAgent.m_damageLabelTriggerMgr.AddLabelTrigger(this, this.m_labels, this.m_buffIDs, m_targetObj);
            m_isValidate = true;
            return;
        }
        Debuger.LogError("伤害触发状态参数个数不对，状态id: " + this.prototype.id);
    }
    protected override void OnExit()
    {
        // Only a successfully registered trigger is removed.
        if (this.m_isValidate)
        {
            this.m_role.buffAgent.m_damageLabelTriggerMgr.RemoveLabelTrigger(this);
        }
    }
}
