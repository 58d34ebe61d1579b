/*
 * Keeps each buff's critical-damage change, keyed by the buff instance, and sums for a given skill
 * the values of the buffs whose prototype includes that skill. Adding a buff that is already
 * present keeps its first value; removing a buff that is absent does nothing.
 */
using System.Collections.Generic;

public class BuffChangeTargetBaojiMgr
{
    private Dictionary<Buff, float> m_changeBojiDict = new Dictionary<Buff, float>();

    public void AddChangeValue(Buff buff, float changeValue)
    {
        if (this.m_changeBojiDict.ContainsKey(buff) == false)
        {
            this.m_changeBojiDict.Add(buff, changeValue);
        }
    }
    public void RemvoeChangeValue(Buff buff)
    {
        if (this.m_changeBojiDict.ContainsKey(buff))
        {
            this.m_changeBojiDict.Remove(buff);
        }
    }

    public float GetChangeValue(Skill skill)
    {
        float result = 0f;
        if (this.m_changeBojiDict.Count == 0)
        {
            return result;
        }

        // Example: buffs holding 0.5 and 1.0 whose prototypes both include the skill give 1.5. A
        // buff whose prototype lacks the skill adds nothing.
        foreach (var kv in this.m_changeBojiDict)
        {
            if (kv.Key.prototype.IsHasSkill(skill))
            {
                result += kv.Value;
            }
        }

        return result;
    }
}
