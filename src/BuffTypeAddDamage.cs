/*
 * Adds conditional extra damage: it parses "condition|percent|condition parameter" from xq and
 * registers it with the role's TypeAddDamageMgr, which checks the condition at damage time.
 */
using System;


/// <summary>
/// TypeAddDamage 条件伤害加剧
/// </summary>
public class BuffTypeAddDamage : Buff
{
    public const string NAME = "条件伤害加剧";
    protected override void OnInit()
    {
        m_isValidate = false;
        string[] listA = xq.Split('|');
        if (listA.Length != 3)
        {
            Debuger.LogError("条件伤害加剧状态参数个数出错：" + prototype.id + ",参数：" + xq);
            return;
        }

        m_conditionType = Csv.Util.IntParse(listA[0], -1);
        if (listA[1].EndsWith("%"))
        {
            listA[1] = listA[1].Substring(0, listA[1].Length - 1);
        }
        // The trailing '%' is stripped and the value is always divided by 100, so "20%" and "20"
        // both become 0.2.
        m_addDamageMul = Csv.Util.FloatParse(listA[1], 0)/100f;
        m_typeParam = listA[2];

        // Registered only when the prototype lists the skills it applies to; GetTypeAddDamageMul
        // filters entries by that list.
        if (prototype.HasSkillList())
        {
            m_role.buffAgent.m_typeAddDamageMgr.AddTypeDamageMul(this, m_conditionType, m_addDamageMul, m_typeParam);
            m_isValidate = true;
        }
        else
        {
            Debuger.LogError("条件伤害加剧：对特定技能有效参数不能为空！");
        }
    }

    protected override void OnExit()
    {
        if (m_isValidate)
        {
            m_role.buffAgent.m_typeAddDamageMgr.RemoveDamageMul(this);
        }
    }

    private float m_addDamageMul;
    private bool m_isValidate;

    private int m_conditionType = -1;
    private string m_typeParam = string.Empty;
}
