/*
 * Tracks buffs set up to expire after the role has been hit a set number of times. TryAddBuff
 * registers buffs whose prototype carries the "被伤害次数" special handling, grouped by prototype id
 * into one BuffDamageRecrod each. Every AddDamageTime call counts a hit on the records whose label
 * matches. Once a record reaches its limit, its live buffs are removed from the role and the
 * record is dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffSH_DamageTimes
{
    const string TYPE = "被伤害次数";

    public class BuffDamageRecrod
    {
        public BuffDamageRecrod(string label, int removeTimes)
        {
            m_roleLabel = label;
            m_removeTimes = removeTimes;
        }

        public bool IsOverTimes()
        {
            // With a limit of 3, this turns true on the third matching hit.
            return m_times >= m_removeTimes ? true : false;
        }

        public List<Buff> GetRemoveBuffs()
        {
            List<Buff> list = new List<Buff>();
            foreach (Buff buff in m_buffs)
            {
                if (buff != null && !buff.IsDestroy())
                {
                    list.Add(buff);
                }
            }
            // Clearing the list means a record hands out its buffs only once.
            m_buffs.Clear();
            return list;
        }

        public void AddBuff(Buff buff)
        {
            m_buffs.Add(buff);
            // Adding a buff resets the hit count, so reapplying the same prototype restarts the
            // countdown for every buff held in the record.
            m_times = 0;
        }

        public void AddTimes(string label)
        {
            // Hits carrying a different label are ignored by this record.
            if (label.Equals(m_roleLabel))
            {
                ++m_times;
            }
        }

        private int m_times = 0;
        public string m_roleLabel = string.Empty;
        public int m_removeTimes = 1;
        private List<Buff> m_buffs = new List<Buff>();
    }

    public Dictionary<string, BuffDamageRecrod> m_buffsDamageRecord = new Dictionary<string, BuffDamageRecrod>();
    private BaseRole m_role;

    public BuffSH_DamageTimes(BaseRole role)
    {
        m_role = role;
    }

    public void TryAddBuff(string label, Buff buff)
    {
        if (buff == null || !buff.prototype.hasSpecailHandling)
        {
            return;
        }
        string typename = buff.prototype.specailHandingType;
        if (typename != TYPE)
        {
            return;
        }

        // A buff is tracked only when the caller's label matches the label set on its prototype.
        if (label.Equals(buff.prototype.specailHandingLabel))
        {
            string id = buff.prototype.id;
            if (m_buffsDamageRecord.ContainsKey(id))
            {
                m_buffsDamageRecord[id].AddBuff(buff);
            }
            else
            {
                // The hit limit is read from the parameter only when the first buff of a prototype
                // arrives; later buffs of the same id keep that limit.
                int max = Csv.Util.IntParse(buff.prototype.specailHandingPara, 1);
                BuffDamageRecrod record = new BuffDamageRecrod(label, max);
                record.AddBuff(buff);

                m_buffsDamageRecord.Add(id, record);
            }
        }
    }

    public void AddDamageTime(string label)
    {
        if (m_buffsDamageRecord.Count == 0)
        {
            return;
        }

        // Keys are collected and removed after the loop, because removing entries from a
        // Dictionary during foreach invalidates the enumerator.
        List<string> removeKeys = new List<string>();
        foreach (KeyValuePair<string, BuffDamageRecrod> keyValue in m_buffsDamageRecord)
        {
            keyValue.Value.AddTimes(label);
            if (keyValue.Value.IsOverTimes())
            {
                removeKeys.Add(keyValue.Key);
                List<Buff> buffs = keyValue.Value.GetRemoveBuffs();
                foreach (Buff buff in buffs)
                {
                    m_role.buffAgent.RemoveBuff(buff, false);
                }
            }
        }

        foreach (string k in removeKeys)
        {
            m_buffsDamageRecord.Remove(k);
        }
    }
}
