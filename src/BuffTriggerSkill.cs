/// <summary>
/// 触发技能释放
/// </summary>
public class BuffTriggerSkill : Buff
{
    public const string NAME = "触发技能";
    protected override void OnInit()
    {
        string[] parAy = xq.Split('|');
        string skillID = parAy[0];
        // Only the first '|' field is used, as a skill id looked up at level 1.
        m_buffskill = new Skill(m_role, MainThread.instance.skillManager.GetSkillPrototype(skillID, 1));
        if (m_buffskill.skillPrototype == null)
        {
            Debuger.LogError("触发技能状态 id=" + prototype.id + ", 找不到技能id:" + skillID);
            // An unknown skill ends the buff at once, before anything is stored or cast.
            FinishBuff();
            return;
        }
        // Carries the damage adjustments of the previously stored buff skill over to the new one
        // before SetBuffSkill replaces it.
        Skill last = GetBuffSkill();
        if (last != null)
        {
            m_buffskill.m_damageAdjustRate = last.m_damageAdjustRate;
            m_buffskill.m_damageAdjustValue = last.m_damageAdjustValue;
        }
        SetBuffSkill(m_buffskill);
        //释放该技能
        m_role.skillAgent.ForceSkill(m_buffskill);
    }

    protected override void OnExit()
    {
    }

    private Skill m_buffskill;
}
