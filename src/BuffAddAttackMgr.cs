/*
 * Keeps extra attack values granted by buffs, split into two tables by whether the bonus ignores
 * defence. A buff registers its parsed attribute text with AddAttackData and removes it with
 * RemoveAttackData. GetRoleAddAttackValue totals the entries that apply to a given role and skill.
 */
using System.Collections.Generic;

public class BuffAddAttackMgr
{
    /// <summary>
    /// Entries for bonuses that ignore defence; m_addAttackDataDict1 holds the rest.
    /// </summary>
    Dictionary<Buff, AttributeTextToValue.ExAttributesFixData> m_addAttackDataDict0 = new Dictionary<Buff, AttributeTextToValue.ExAttributesFixData>();
    Dictionary<Buff, AttributeTextToValue.ExAttributesFixData> m_addAttackDataDict1 = new Dictionary<Buff, AttributeTextToValue.ExAttributesFixData>();
    public BuffAddAttackMgr() { }
    /// <summary>
    /// Fails when the buff's prototype has no skill list, when the buff is already in the chosen
    /// table, or when the text does not parse. So a buff holds at most one entry per table.
    /// </summary>
    public bool AddAttackData(Buff buff, string content, bool ignoreDefence)
    {
        if (!buff.prototype.HasSkillList())
        {
            Debuger.LogError("属性攻击：对特定技能有效，参数不能为空！");
            return false;
        }

        if (ignoreDefence)
        {
            if (!m_addAttackDataDict0.ContainsKey(buff))
            {
                AttributeTextToValue.ExAttributesFixData addAttack;
                if (AttributeTextToValue.TryPraseExAttributesFixData(content, out addAttack))
                {
                    m_addAttackDataDict0.Add(buff, addAttack);
                    return true;
                }
            }
        }
        else
        {
            if (!m_addAttackDataDict1.ContainsKey(buff))
            {
                AttributeTextToValue.ExAttributesFixData addAttack;
                if (AttributeTextToValue.TryPraseExAttributesFixData(content, out addAttack))
                {
                    m_addAttackDataDict1.Add(buff, addAttack);
                    return true;
                }
            }
        }
        return false;
    }
    public void RemoveAttackData(Buff buff)
    {
        if (m_addAttackDataDict0.ContainsKey(buff))
        {
            m_addAttackDataDict0.Remove(buff);
        }
        if (m_addAttackDataDict1.ContainsKey(buff))
        {
            m_addAttackDataDict1.Remove(buff);
        }
    }
    /// <summary>
    /// Adds up every entry in the chosen table whose buff lists this skill, evaluated against the
    /// role. E.g. entries worth 30 and 20 give 50, and no match gives 0.
    /// </summary>
    public float GetRoleAddAttackValue(BaseRole role, Skill skill, bool ignoreDefence)
    {
        float value = 0;
        if (ignoreDefence)
        {
            foreach (var item in m_addAttackDataDict0)
            {
                if (item.Key.prototype.IsHasSkill(skill))
                {
                    value += item.Value.GetExAttributesSumValue(role, false);
                }
            }
        }
        else
        {
            foreach (var item in m_addAttackDataDict1)
            {
                if (item.Key.prototype.IsHasSkill(skill))
                {
                    value += item.Value.GetExAttributesSumValue(role, false);
                }
            }
        }
        return value;
    }
}
