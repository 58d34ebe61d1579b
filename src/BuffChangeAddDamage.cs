/// <summary>
/// Registers an extra-damage entry for the role's attacks that applies only to the skills listed on
/// the buff's prototype. xq has three '|' fields. The first is a trigger rate (optional trailing %,
/// default 100, divided by 100). The second is a 'typeName:type:damage' triple, where the damage
/// percent is divided by 100, so '25%' becomes 0.25. The third is a damage type (default -1). The
/// entry is added, keyed by this buff, to the m_attackAddDamages list chosen by typeName. OnExit
/// removes it from that same list.
/// </summary>
public class BuffChangeAddDamage : Buff
{
    public const string NAME = "攻击敌方伤害加剧";

    private BuffDamageManage.DamageItem m_item;

    private bool m_isValidate;

    string m_typeName = string.Empty;

    protected override void OnInit()
    {
        m_item = new BuffDamageManage.DamageItem();
        m_isValidate = false;

        string[] strArray = xq.Split('|');
        if (strArray.Length == 3)
        {
            string[] BufparamList = strArray[1].Split(':');
            if (BufparamList.Length == 3)
            {
                m_typeName = BufparamList[0];
                m_item.m_type = Csv.Util.IntParse(BufparamList[1]);
                if (BufparamList[2].EndsWith("%"))
                {
                    BufparamList[2] = BufparamList[2].Substring(0, BufparamList[2].Length - 1);
                }
                m_item.m_damage = Csv.Util.FloatParse(BufparamList[2]) / 100.0f;
            }
            else
            {
                Debuger.LogError("攻击敌方伤害加剧--状态参数格式不正确，找策划（小林），参数：" + xq 
                    + ", 状态ID:" + prototype.id);
                return;
            }

            string rate = strArray[0];
            if (strArray[0].EndsWith("%"))
            {
                rate = strArray[0].Substring(0, strArray[0].Length - 1);
            }
            m_item.m_rate = (float)Csv.Util.FloatParse(rate, 100) / 100.0f;
            m_item.m_damageType = Csv.Util.IntParse(strArray[2], -1);
            if (prototype.HasSkillList())//必须是特定技能才能生效
            {
                int index = (int)BuffDamageManage.GetIndex(m_typeName);
                m_role.buffAgent.m_damage.m_attackAddDamages[index].Add(this, m_item);
                m_isValidate = true;
            }
            else
            {
                Debuger.LogError("攻击敌方伤害加剧：对特定技能有效，参数不能为空！");
            }

            return;
        }

        Debuger.LogError("攻击敌方伤害加剧--状态参数格式不正确，找策划（小林），参数：" + xq
            + ", 状态ID:" + prototype.id);
    }

    protected override void OnExit()
    {
        if (m_isValidate)
        {
            int index = (int)BuffDamageManage.GetIndex(m_typeName);
            m_role.buffAgent.m_damage.m_attackAddDamages[index].Remove(this);
        }

        m_item = null;
    }
}
