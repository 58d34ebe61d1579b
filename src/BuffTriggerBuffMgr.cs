/*
 * Keeps buffs that fire further buffs on a skill. AddTriggerBuffInfo files each parameter set
 * under a running id in the self or target table, and RemoveTriggerBuffInfo drops it by that id.
 * DoSelfTriggerBuffs and DoTargetTriggerBuffs roll each matching entry and create its buffs on the
 * given role, with m_role as releaser.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffTriggerBuffMgr
{
    /// <summary>
    /// m_triggerAttackType selects the skill kind (0 normal, 1 active, 2 either). m_triggerRate is
    /// a 0–1 chance, and m_triggerObj picks the table (0 self, 1 target).
    /// </summary>
    public class TriggerBuffPara
    {
        public int m_triggerAttackType;
        public float m_triggerRate;
        public string[] m_triggerBuffIDs;
        public int m_triggerObj;
        public TriggerBuffPara()
        {
            m_triggerAttackType = 0;
            m_triggerRate = 0;
            m_triggerBuffIDs = null;
            m_triggerObj = 0;
        }
    }
    public BaseRole m_role;
    private int m_addTriggerBuffCnt;
    private Dictionary<int, TriggerBuffPara> m_selfTriggerBuffsDict;
    private Dictionary<int, TriggerBuffPara> m_targetTriggerBuffsDict;
    public BuffTriggerBuffMgr()
    {
        m_selfTriggerBuffsDict = new Dictionary<int, TriggerBuffPara>();
        m_targetTriggerBuffsDict = new Dictionary<int, TriggerBuffPara>();
        m_addTriggerBuffCnt = 0;
    }
    public int GetTriggerBuffsCnt()
    {
        return m_selfTriggerBuffsDict.Count + m_targetTriggerBuffsDict.Count;
    }
    public int GetSelfTriggerBuffsCnt()
    {
        return m_selfTriggerBuffsDict.Count;
    }
    public int GetTargetTriggerBuffsCnt()
    {
        return m_targetTriggerBuffsDict.Count;
    }
    public void DoSelfTriggerBuffs(BaseRole selfRole, Skill skill)
    {
        DoTriggerBuffs(selfRole, true, skill);
    }
    public void DoTargetTriggerBuffs(BaseRole targetRole, Skill skill)
    {
        DoTriggerBuffs(targetRole, false, skill);
    }

    private void DoTriggerBuffs(BaseRole role, bool isSelfRole, Skill skill)
    {
        Dictionary<int, TriggerBuffPara> triggerBuffsDict;
        if(isSelfRole)
        {
            triggerBuffsDict = m_selfTriggerBuffsDict;
        }
        else
        {
            triggerBuffsDict = m_targetTriggerBuffsDict;
        }
        if(triggerBuffsDict.Count == 0)
        {
            return;
        }
        foreach(KeyValuePair<int,TriggerBuffPara> item in triggerBuffsDict)
        {
            // E.g. type 2 matches a skill that is normal or active; a skill that is neither
            // matches no type.
            if((item.Value.m_triggerAttackType == 0 && skill.m_isNormalSkill) || (item.Value.m_triggerAttackType == 1 && skill.m_isActiveSkill)
                ||(item.Value.m_triggerAttackType == 2 && (skill.m_isNormalSkill || skill.m_isActiveSkill)))
            {
                // One roll per entry fires all of its ids together. Random.value lies in [0,1], so
                // a rate of 1 always fires and 0.3 fires about 30% of the time.
                if(item.Value.m_triggerBuffIDs != null && item.Value.m_triggerBuffIDs.Length > 0 && UnityEngine.Random.value <= item.Value.m_triggerRate)
                {
                    for(int i = 0; i < item.Value.m_triggerBuffIDs.Length; i++)
                    {
                        role.buffAgent.CreateAndBuffTemp(item.Value.m_triggerBuffIDs[i], m_role);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Ids come from a counter, so the first call returns 0 and the next returns 1. An m_triggerObj
    /// other than 0 or 1 stores nothing but still uses up an id.
    /// </summary>
    public int AddTriggerBuffInfo(TriggerBuffPara triggerPara)
    {
        if(triggerPara.m_triggerObj == 0)
        {
            m_selfTriggerBuffsDict.Add(m_addTriggerBuffCnt, triggerPara);
        }
        else if (triggerPara.m_triggerObj == 1)
        {
            m_targetTriggerBuffsDict.Add(m_addTriggerBuffCnt, triggerPara);
        }
        m_addTriggerBuffCnt++;
        return m_addTriggerBuffCnt-1;
    }
    public bool RemoveTriggerBuffInfo(int triggerBuffID)
    {
        if(m_selfTriggerBuffsDict.ContainsKey(triggerBuffID))
        {
            m_selfTriggerBuffsDict.Remove(triggerBuffID);
            return true;
        }
        if(m_targetTriggerBuffsDict.ContainsKey(triggerBuffID))
        {
            m_targetTriggerBuffsDict.Remove(triggerBuffID);
            return true;
        }
        return false;
    }

}
