/// <summary>
/// 角色状态：修改技能事件
/// </summary>
public class BuffChangeSkillEvent : Buff
{
    public const string NAME = "修改技能事件";
    private BuffChangeSkillEventMgr.Info m_info;
    public BuffChangeSkillEvent()
    {
    }
    /// <summary>
    /// The argument needs three '|' parts: comma-separated skill ids, a target id and the new event
    /// parameters.
    /// </summary>
    protected override void OnInit()
    {
        // "209|2099004,2099005|203;206"
        string[] value = this.effectArg.Split('|');
        // 技能ID
        string[] ids = value[0].Split(',');
        // 指定目标id
        string target_id = value[1];

        // 新事件参数
        string k = value[2];
        // The returned Info is kept so that OnExit removes exactly this registration; a null
        // result skips the removal.
        m_info = m_role.buffAgent.m_changeSkillEventMgr.Add(ids, target_id, k);
    }
    protected override void OnExit()
    {
        if (m_info != null)
        {
            m_role.buffAgent.m_changeSkillEventMgr.Remove(m_info);
        }
    }
}
