/// <summary>
/// Hands the five '|'-separated parts of the effect argument to the role's HP trigger manager,
/// keyed by this buff. Any other part count logs an error and leaves m_variable false, so OnExit
/// skips the removal.
/// </summary>
public class BuffHPTrigger : Buff
{
    public const string NAME = "血量触发";

    bool m_variable;
    public BuffHPTrigger()
    {
    }
    protected override void OnInit()
    {
        m_variable = false;
        //角色相关
        string[] value = this.effectArg.Split('|');
        if (value.Length != 5)
        {
            Debuger.LogError("BuffHPTrigger-->参数个数出错：" + this.prototype.id + ",参数：" + effectArg);
            return;
        }
        m_role.buffAgent.m_hpTriggerMgr.AddHpTrigger(this, this.m_role, value);
        m_variable = true;
    }
    protected override void OnExit()
    {
        if (m_variable)
        {
            this.m_role.buffAgent.m_hpTriggerMgr.RemoveHpTrigger(this);
        }
    }
}
