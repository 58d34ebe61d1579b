/*
 * Keeps one lifesteal entry per buff and sums the multipliers of the entries whose buff prototype
 * covers a given skill.
 */
using System.Collections.Generic;

public class BuffVampireMgr
{
    public class VampireInfo
    {
        public float m_mul;
        public float m_rate;

        public VampireInfo(float mul, float rate)
        {
            m_mul = mul;
            m_rate = rate;
        }
    }

    private Dictionary<Buff, VampireInfo> m_vampiresDict;

    public BuffVampireMgr()
    {
        m_vampiresDict = new Dictionary<Buff, VampireInfo>();
    }

    /// <summary>
    /// 获取吸血药水加成的伤害
    /// </summary>
    public float GetSumVampireMul(Skill skill)
    {
        if (m_vampiresDict.Count == 0)
            return 0;

        float sum = 0;

        foreach (KeyValuePair<Buff, VampireInfo> kv in m_vampiresDict)
        {
            // Two buffs of 0.1 and 0.05 that both cover the skill give 0.15; buffs that don't
            // cover it add nothing.
            if (kv.Key.prototype.IsHasSkill(skill))
            {
                sum += kv.Value.m_mul;
            }
        }

        return sum;
    }

    public void AddVampire(Buff buf, float mul, float rate)
    {
        // A buff that is already present keeps its first values; adding it again changes nothing.
        if (!m_vampiresDict.ContainsKey(buf))
        {
            m_vampiresDict.Add(buf, new VampireInfo(mul, rate));
        }
    }

    public void RemoveVampire(Buff buf)
    {
        if (m_vampiresDict.ContainsKey(buf))
        {
            m_vampiresDict.Remove(buf);
        }
    }
}
