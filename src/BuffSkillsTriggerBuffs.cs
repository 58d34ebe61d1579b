/// <summary>
/// A buff that, while active, registers a skill-triggered buff rule with the role's skill trigger
/// manager and unregisters it on exit. Its xq parameter is a '|' list: a skill selector, buff ids,
/// a trigger type, then optional trigger object, rate and damage type.
/// </summary>
public class BuffSkillsTriggerBuffs : Buff
{
    public const string NAME = "技能触发状态";
    protected override void OnInit()
    {
        m_isValidate = false;
        m_triggerRate = 1f;
        m_damageType = -1;
        string[] listA = xq.Split('|');
        // For example, "1001,1002|2001|1" gives two skills, one buff and trigger type 1, with
        // defaults of object 0, rate 1 and damage type -1.
        if (listA.Length >= 3 && listA.Length <= 6)//必选参数3，额外可选参数3
        {
            m_skillsList = new System.Collections.Generic.List<string>();
            m_buffsList = new System.Collections.Generic.List<string>();

            m_skillType = 0;
            // The values -1, -2 and -3 select a skill category by number instead of listing ids.
            // Only in that case is m_skillType nonzero, and the skill list stays empty.
            if (listA[0] == "-1" || listA[0] == "-2" || listA[0] == "-3")
                m_skillType = Csv.Util.IntParse(listA[0], 0);
            else
            {
                string[] skillsA = listA[0].Split(',');
                foreach (string skillID in skillsA)
                {
                    if (string.IsNullOrEmpty(skillID))
                    {
                        continue;
                    }
                    m_skillsList.Add(skillID);
                }
            }

            string[] buffsA = listA[1].Split(',');
            foreach (string buffID in buffsA)
            {
                if (string.IsNullOrEmpty(buffID))
                {
                    continue;
                }
                m_buffsList.Add(buffID);
            }

            m_triggerType = Csv.Util.IntParse(listA[2], 0);

            m_triggerObj = 0;
            if (listA.Length >= 4)
                 m_triggerObj = Csv.Util.IntParse(listA[3], 0);

            m_triggerRate = 1f;
            if (listA.Length >= 5)
                m_triggerRate = Csv.Util.FloatParse(listA[4], 1f);

            m_damageType = -1;
            if (listA.Length >= 6)
                m_damageType = Csv.Util.IntParse(listA[5], -1);

            // The config is rejected when there is no category and no listed skill, or no buff id.
            // m_isValidate then stays false, so OnExit has nothing to unregister.
            if ((m_skillType == 0 && m_skillsList.Count == 0) || m_buffsList.Count == 0)
            {
                Debuger.LogError("技能触发状态参数配置无效，状态id: " + prototype.id);
                return;
            }

            m_isValidate = true;
            m_role.buffAgent.m_skillTriggerMgr.AddSkillTrigger(this, m_triggerType, m_triggerObj, m_skillType, m_triggerRate, m_damageType, m_skillsList, m_buffsList);
        }
        else
        {
            Debuger.LogError("技能触发状态参数不符合规范，" + "参数：" + xq + "，状态id: " + prototype.id);
            return;
        }
    }

    protected override void OnExit()
    {
        if (m_isValidate)
        {
            m_role.buffAgent.m_skillTriggerMgr.RemoveSkillTrigger(this);
        }
    }

    private bool m_isValidate;

    private int m_triggerType;
    private int m_triggerObj;
    private int m_skillType;
    private float m_triggerRate = 1f;
    private int m_damageType = -1;
    private System.Collections.Generic.List<string> m_skillsList;
    private System.Collections.Generic.List<string> m_buffsList;
}
