/// 印记触发的buff
public class BuffStampTrigger : Buff
{
    public const string NAME = "印记触发";
    protected override void OnInit()
    {
        m_isValidate = false;
        string[] listA = xq.Split('|');
        // Expects exactly five '|'-separated fields, which are passed whole to
        // StampTriggerPara.Init for parsing.
        if (listA.Length != 5)
        {
            Debuger.LogError("BuffHPTrigger-->参数个数出错：" + prototype.id + ",参数：" + xq);
            return;
        }
        BuffStampTriggerMgr.StampTriggerPara para = new BuffStampTriggerMgr.StampTriggerPara();
        if (para.Init(listA))
        {
            m_role.buffAgent.m_stampTriggerMgr.AddStampTrigger(this, para);
            // Set only after registration succeeds, so OnExit removes only a trigger that was
            // actually added.
            m_isValidate = true;
        }
    }

    protected override void OnExit()
    {
        if (m_isValidate)
        {
            m_role.buffAgent.m_stampTriggerMgr.RemoveStampTrigger(this);
        }
    }

    private bool m_isValidate;
}
