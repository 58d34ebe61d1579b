/// <summary>
/// Parses "comboNum|buffId" into a ComboTriggerPara and registers it, keyed by this buff, with the
/// role's combo trigger manager. It is registered, and m_isValidate set, only when SetBuffId
/// accepts the id, so OnExit removes only what was added. A wrong number of parts logs an error,
/// and int.Parse throws on a count that is not a number.
/// </summary>
public class BuffComboTrigger : Buff
{
    public const string NAME = "连击触发";
    bool m_isValidate;
    public BuffComboTrigger()
    {
    }
    protected override void OnInit()
    {
        m_isValidate = false;

        string[] value = this.effectArg.Split('|');
        if (value.Length != 2)
        {
            Debuger.LogError("BuffComboTrriger-->参数个数出错：" + this.prototype.id + ",参数：" + effectArg);
            return;
        }
        BuffComboTriggerMgr.ComboTriggerPara item = new BuffComboTriggerMgr.ComboTriggerPara();

        item.m_comboNum = int.Parse(value[0]);
        if (item.SetBuffId(value[1]))
        {
            this.m_role.buffAgent.m_comboTrigerMgr.AddComboTrigger(this, item);
            m_isValidate = true;
        }
    }
    protected override void OnExit()
    {
        if (m_isValidate)
        {
            this.m_role.buffAgent.m_comboTrigerMgr.RemoveComboTrigger(this);
        }
    }
}
