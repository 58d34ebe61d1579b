/*
 * Decides which buffs a summoned unit receives, based on the skill that summoned it. Each
 * registering buff contributes a SummonBuffData built from two strings. The first is a skill list,
 * or "-1" for any skill; the second is a buff id list, or "-1" to use the master's buffs.
 * TryGetSummonBuffs gathers the explicit buff ids from every matching entry. UseMasterBuffs
 * reports whether any matching entry asks for the master's buffs instead.
 */
using System.Collections.Generic;

/// 召唤物产生
public class SummonBuffsMgr
{
    public class SummonBuffData
    {
        public bool m_isAllSkill;
        public bool m_useMasterBuffs;
        public List<string> m_skillIDs;
        public string[] m_buffIDs;

        public SummonBuffData(string skillList, string buffList)
        {
            if (skillList == "-1")
            {
                m_isAllSkill = true;
                m_skillIDs = null;
            }
            else
            {
                m_isAllSkill = false;
                // Ids are kept exactly as written, including empty ones from stray commas, and
                // matching uses exact string comparison.
                string[] skillsA = skillList.Split(',');
                m_skillIDs = new List<string>();
                foreach (string skillID in skillsA)
                {
                    m_skillIDs.Add(skillID);
                }
            }

            if (buffList == "-1")
            {
                m_useMasterBuffs = true;
                m_buffIDs = null;
            }
            else
            {
                m_useMasterBuffs = false;
                m_buffIDs = buffList.Split(',');
            }
        }

        /// <summary>
        /// An entry with ("-1", "3001") gives ["3001"] for any skill. An entry with ("101", "-1")
        /// returns null here but makes UseMasterBuffs("101") true.
        /// </summary>
        public string[] TryGetBuffs(string skillID)
        {
            if (m_isAllSkill && !m_useMasterBuffs)
            {
                return m_buffIDs;
            }

            if (!m_isAllSkill && !m_useMasterBuffs && m_skillIDs.Contains(skillID))
            {
                return m_buffIDs;
            }

            return null;
        }

        public bool UseMasterBuffs(string skillID)
        {
            if (m_isAllSkill && m_useMasterBuffs)
            {
                return true;
            }

            if (!m_isAllSkill && m_useMasterBuffs && m_skillIDs.Contains(skillID))
            {
                return true;
            }

            return false;
        }
    }
    private Dictionary<Buff, SummonBuffData> m_summonBuffsDict = new Dictionary<Buff, SummonBuffData>();
    public SummonBuffsMgr()
    {
    }

    public List<string> TryGetSummonBuffs(string skillID)
    {
        // Null means nothing is registered, while registered entries with no match give an empty
        // list, so callers see both cases. Ids repeated across entries are all kept.
        if (m_summonBuffsDict.Count == 0)
        {
            return null;
        }

        List<string> list = new List<string>();
        foreach (KeyValuePair<Buff, SummonBuffData> kv in m_summonBuffsDict)
        {
            string[] buffs = kv.Value.TryGetBuffs(skillID);
            if (buffs != null)
            {
                foreach (string buff in buffs)
                {
                    list.Add(buff);
                }
            }
        }
        return list;
    }

    public bool UseMasterBuffs(string skillID)
    {
        if (m_summonBuffsDict.Count == 0)
        {
            return false;
        }

        foreach (KeyValuePair<Buff, SummonBuffData> kv in m_summonBuffsDict)
        {
            if (kv.Value.UseMasterBuffs(skillID))
            {
                return true;
            }
        }
        return false;
    }

    public void AddSummonBuffs(Buff buff, string skillList, string buffList)
    {
        // A buff that is already registered keeps its first data.
        if (!m_summonBuffsDict.ContainsKey(buff))
        {
            SummonBuffData temp = new SummonBuffData(skillList, buffList);
            m_summonBuffsDict.Add(buff, temp);
        }
    }

    public void RemoveSummonBuffs(Buff buff)
    {
        if (m_summonBuffsDict.ContainsKey(buff))
        {
            m_summonBuffsDict.Remove(buff);
        }
    }
}
