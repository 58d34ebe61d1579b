/*
 * Damage shields come in two kinds, both held in BuffBaseShieldMgr and keyed by the buff that
 * created them. A shield of type 0 blocks a whole hit per charge, and a shield of type 1 absorbs
 * an amount of damage. BuffBaseShield parses xq as 'type|param' in OnInit and registers itself,
 * and in OnExit it unregisters only if registration happened. The manager removes a buff through
 * buffAgent once its shield is used up.
 */
using System.Collections.Generic;

public class BuffBaseShield : Buff
{
    public const string NAME = "护盾";

    private string m_typeParam = string.Empty;

    int m_shieldType;

    bool m_isValidate;

    protected override void OnInit()
    {
        m_isValidate = false;
        // Exactly two fields are accepted. Any other count, an unknown type, or a value text that
        // fails to parse falls through to the error log, and m_isValidate stays false.
        string[] strArray = xq.Split('|');
        if (strArray.Length == 2)
        {
            m_shieldType = Csv.Util.IntParse(strArray[0], 0);
            m_typeParam = strArray[1];
            switch (m_shieldType)
            { 
                case 0:
                    {
                        int times = Csv.Util.IntParse(m_typeParam, 0);
                        // A count of -1 becomes int.MaxValue, which in practice makes the
                        // hit-count shield unlimited.
                        if (times == -1)
                        {
                            times = int.MaxValue;
                        }
                        m_isValidate = true;
                        m_role.buffAgent.m_baseShieldMgr.AddShield(this, 0, times);
                    }
                    return;
                case 1:
                    {
                        AttributeTextToValue.ExAttributesFixData fix;
                        if (AttributeTextToValue.TryPraseExAttributesFixData(m_typeParam, out fix))
                        {
                            // The shield amount is the attribute sum computed for this role,
                            // rounded to the nearest int. For example, 120.6 gives 121.
                            int value = UnityEngine.Mathf.RoundToInt (fix.GetExAttributesSumValue(m_role, true));
                            m_isValidate = true;
                            m_role.buffAgent.m_baseShieldMgr.AddShield(this, 1, value);
                            return;
                        }
                    }
                    break;
            }
        }
        Debuger.LogError("护盾参数错误，状态id:" + prototype.id);
    }

    protected override void OnExit()
    {
        if (m_isValidate)
        {
            m_role.buffAgent.m_baseShieldMgr.RemoveShield(this);
        }
    }
}

/// <summary>
/// Holds the live shields of one role. m_role must be set before HasShildTimes or SubShildValue can
/// use up a shield, because removing the finished buff goes through it.
/// </summary>
public class BuffBaseShieldMgr
{
    public class ShieldData
    {
        public int m_paramValue;
    }

    public BaseRole m_role;

    private Dictionary<Buff, ShieldData> m_damageTimesShields = new Dictionary<Buff, ShieldData>();

    private Dictionary<Buff, ShieldData> m_damageValueShields = new Dictionary<Buff, ShieldData>();

    /// <summary>
    /// This check also consumes a charge: the first shield found with charges left loses one and
    /// the method returns true. A shield with 1 charge drops to 0 and its buff is removed. When no
    /// shield has charges left, the method returns false.
    /// </summary>
    public bool HasShildTimes()
    {
        if (m_damageTimesShields.Count == 0)
            return false;

        Buff removeBuff = null;

        bool ret = false;
        foreach (KeyValuePair<Buff, ShieldData> kvp in m_damageTimesShields)
        {
            if (kvp.Value.m_paramValue > 0)
            {
                kvp.Value.m_paramValue--;
                if (kvp.Value.m_paramValue <= 0)
                {
                    removeBuff = kvp.Key;
                }

                //降低一次
                ret = true;
                break;
            }
        }

        // Removal waits until the loop has ended, because changing a Dictionary while enumerating
        // it throws InvalidOperationException.
        if (removeBuff != null)
        {
            m_role.buffAgent.RemoveBuff(removeBuff);
        }

        return ret;
    }

    /// <summary>
    /// This is a read-only check that returns true if any value shield still has a positive amount.
    /// Nothing is deducted here.
    /// </summary>
    public bool HasShildValue()
    {
        if (m_damageValueShields.Count == 0)
        {
            return false;
        }

        foreach (KeyValuePair<Buff, ShieldData> kvp in m_damageValueShields)
        {
            if (kvp.Value.m_paramValue > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 扣除伤害，返回扣掉护盾后剩余的伤害
    /// </summary>
    public int SubShildValue(int damageValue)
    {
        // With no value shields the damage passes through untouched, and zero or negative damage
        // is reported as 0 remaining.
        if (m_damageValueShields.Count == 0)
            return damageValue;

        if (damageValue <= 0)
            return 0;

        Buff removeBuff = null;
        int value = damageValue;
        foreach (KeyValuePair<Buff, ShieldData> kvp in m_damageValueShields)
        {
            if (kvp.Value.m_paramValue > 0)
            {
                // One shield absorbs per call. With a shield of 30 and damage 50, the shield goes
                // to 0, its buff is removed and 20 is returned without touching other shields.
                // With damage 10 the shield drops to 20 and 0 is returned.
                if (value >= kvp.Value.m_paramValue)
                {
                    value -= kvp.Value.m_paramValue;
                    kvp.Value.m_paramValue = 0;
                    removeBuff = kvp.Key;
                    break;
                }
                else
                {
                    kvp.Value.m_paramValue -= value;

                    value = 0;
                    return 0;
                }
            }
        }

        if (removeBuff != null)
        {
            m_role.buffAgent.RemoveBuff(removeBuff);
        }

        return value;
    }

    /// <summary>
    /// A buff already present in the chosen dictionary keeps its first data, so a duplicate
    /// registration does nothing. A type other than 0 or 1 is ignored.
    /// </summary>
    public void AddShield(Buff buff, int type, int paramValue)
    {
        ShieldData data = new ShieldData();
        data.m_paramValue = paramValue;

        if (type == 0)
        {
            if (!m_damageTimesShields.ContainsKey(buff))
            {
                m_damageTimesShields.Add(buff, data);
            }
        }
        else if (type == 1)
        {
            if (!m_damageValueShields.ContainsKey(buff))
            {
                m_damageValueShields.Add(buff, data);
            }
        }
    }

    public void RemoveShield(Buff buff)
    {
        if (m_damageTimesShields.ContainsKey(buff))
            m_damageTimesShields.Remove(buff);

        if (m_damageValueShields.ContainsKey(buff))
            m_damageValueShields.Remove(buff);
    }
}
