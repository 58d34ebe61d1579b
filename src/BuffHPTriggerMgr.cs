/*
 * Adds buffs to a role when its hp ratio crosses thresholds. Each registering buff gets an
 * HPTriggerPara parsed from five config strings. TryTriggerBuffs polls every para, which compares
 * the current hp ratio with its threshold, respects its cooldown, and adds or removes groups of
 * triggered buffs. Each group added together is stored under its own level key, so later level
 * drops can remove it. RemoveHpTrigger removes every buff the para added before dropping the para.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 血量触发状态管理
/// </summary>
public class BuffHPTriggerMgr
{
    public class HPTriggerPara
    {
        /// <summary>
        /// Maps a level key to the buffs added at that level. Each key comes from m_curTriggerCnt
        /// at the time of adding.
        /// </summary>
        public Dictionary<int, List<Buff>> m_triggerBuffsDict = new Dictionary<int, List<Buff>>();
        private int m_curTriggerCnt;
        private BaseRole m_role;
        private int m_triggerType;
        private float m_hpPercent;
        private string[] m_buffIDs;
        private string m_buffId = string.Empty;
        private float m_cdTime;
        private float m_lastTriggerTime;
        private bool m_clearOnRevert;

        public HPTriggerPara()
        {
        }

        private void AddTriggerBuffs()
        {
            if (m_buffIDs == null || m_buffIDs.Length == 0)
            {
                return;
            }

            List<Buff> buffs = new List<Buff>();
            foreach (string strId in m_buffIDs)
            {
                // NoStop buffs go through AddBuffBattle and the rest through AddBuffTemp. Only
                // buffs the agent accepted are recorded for later removal. Ids that fail to create
                // are logged and skipped.
                Buff buff = MainThread.instance.buffManager.CreateBuff(strId, null);
                if (buff != null)
                {
                    if (buff.prototype.destroyType == BuffPrototype.DestroyType.BySkill)
                    {
                        buff.SetBuffSkill(m_role.skillAgent.GetCurSkill());
                    }

                    bool bResult = false;
                    if (buff.isNoStop)
                    {
                        bResult = m_role.buffAgent.AddBuffBattle(buff); 
                    }
                    else
                    {
                        bResult = m_role.buffAgent.AddBuffTemp(buff, null);
                    }

                    if (bResult)
                    {
                        buffs.Add(buff);
                    }
                }
                else
                {
                    Debuger.LogError("血量触发状态，失败的触发状态id：" + strId + ", 血量触发状态id:");
                }
            }

            // The group is stored even when it is empty, so the level count still advances.
            m_triggerBuffsDict.Add(m_curTriggerCnt, buffs);
            m_curTriggerCnt++;
        }

        public void RemoveAllTriggerBuffs()
        {
            if (m_triggerBuffsDict.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<int, List<Buff>> item in m_triggerBuffsDict)
            {
                foreach (Buff buff in item.Value)
                {
                    // Buffs already destroyed, for example by their own timer, are skipped rather
                    // than removed again.
                    if (buff != null && !buff.IsDestroy())
                    {
                        m_role.buffAgent.RemoveBuff(buff, false);
                    }
                }
            }
            m_triggerBuffsDict.Clear();
            m_curTriggerCnt = 0;
        }

        private void RemoveLevelTriggerBuffs()
        {
            if (m_triggerBuffsDict.Count == 0)
            {
                return;
            }

            // The key for the highest level is the largest key, since keys may have gaps.
            int finalIndex = m_triggerBuffsDict.Keys.Max();

            if (m_triggerBuffsDict.ContainsKey(finalIndex))
            {
                foreach (Buff buff in m_triggerBuffsDict[finalIndex])
                {
                    if (buff != null && !buff.IsDestroy())
                    {
                        m_role.buffAgent.RemoveBuff(buff, false);
                    }
                }

                m_triggerBuffsDict.Remove(finalIndex);
            }
            // Brings the level counter back in line with the number of stored groups.
            m_curTriggerCnt = m_triggerBuffsDict.Count;
        }

        private bool IsCDTime()
        {
            // A zero stamp means the trigger has never fired. The first call passes and starts the
            // clock.
            if (m_lastTriggerTime == 0)
            {
                m_lastTriggerTime = MainTime.instance.timePass;
                return false;
            }
            // A negative cooldown blocks any further trigger while earlier triggered buffs are
            // still recorded. -1 is also the value used when the config entry does not parse.
            if (m_cdTime < 0 && m_triggerBuffsDict.Count > 0)
            {
                return true;
            }
            if (MainTime.instance.timePass < m_lastTriggerTime + m_cdTime)
            {
                return true;
            }
            m_lastTriggerTime = MainTime.instance.timePass;
            return false;
        }

        public void TryHpTrigger()
        {
            float currHp = m_role.getHpMul();
            switch (m_triggerType)
            {
                // Type 0 is threshold mode. While hp stays at or below m_hpPercent, each call that
                // passes the cooldown adds another group. Rising above the threshold clears every
                // group, but only when m_clearOnRevert is set.
                case 0:
                    if (currHp <= m_hpPercent)
                    {
                        if (!IsCDTime())
                        {
                            AddTriggerBuffs();
                        }
                    }
                    else
                    {
                        if (m_triggerBuffsDict.Count > 0 && m_clearOnRevert)
                        {
                            RemoveAllTriggerBuffs();
                        }
                    }
                    break;
                case 1:
                    // Type 1 is step mode, with one level per m_hpPercent of hp lost. With
                    // m_hpPercent 0.2 and hp at 0.5, (1 − 0.5) / 0.2 = 2.5 floors to 2, so
                    // starting from 0 levels, two groups are added in one pass.
                    int calCnt = Mathf.FloorToInt((1 - currHp) / m_hpPercent);
                    if (calCnt != m_curTriggerCnt)
                    {
                        if (calCnt > m_curTriggerCnt)
                        {
                            if (!IsCDTime())
                            {
                                for (int i = m_curTriggerCnt; i < calCnt; i++)
                                {
                                    AddTriggerBuffs();
                                }
                            }
                        }
                        else
                        {
                            if (m_clearOnRevert)
                            {
                                // Removes the highest level first, one per lost step, down to
                                // calCnt.
                                for (int i = m_curTriggerCnt; i > calCnt; i--)
                                {
                                    RemoveLevelTriggerBuffs();
                                }
                            }
                        }
                        // The counter follows calCnt whichever branch ran, including when the
                        // cooldown or m_clearOnRevert stopped any change.
                        m_curTriggerCnt = calCnt;
                    }
                    break;
            }
        }

        /// <summary>
        /// Expects at least five entries: trigger type, percent with an optional %, comma-separated
        /// buff ids, cooldown, and "1" to clear when hp recovers. The stripped percent is written
        /// back into paras[1], and "30%" becomes 0.3.
        /// </summary>
        public bool Init(BaseRole role, string[] paras)
        {
            m_role = role;
            m_lastTriggerTime = 0;
            m_triggerType = Csv.Util.IntParse(paras[0], 0);
            if (paras[1].EndsWith("%"))
            {
                paras[1] = paras[1].Substring(0, paras[1].Length - 1);
            }
            m_hpPercent = Csv.Util.FloatParse(paras[1], 0) / 100f;
            m_buffIDs = paras[2].Split(',');
            m_cdTime = Csv.Util.FloatParse(paras[3], -1);
            m_clearOnRevert = paras[4] == "1" ? true : false;
            return true;
        }
    }

    private Dictionary<Buff, HPTriggerPara> m_hpTriggerDict = new Dictionary<Buff, HPTriggerPara>();

    public BuffHPTriggerMgr()
    {
       
    }

    public void TryTriggerBuffs()
    {
        if (m_hpTriggerDict.Count == 0)
        {
            return;
        }
        foreach (KeyValuePair<Buff, HPTriggerPara> item in m_hpTriggerDict)
        {
            item.Value.TryHpTrigger();
        }
    }

    public void AddHpTrigger(Buff buff, BaseRole role, string[] plist)
    {
        // A buff registers once. Later calls for the same buff are ignored without parsing the
        // parameters again.
        if (!m_hpTriggerDict.ContainsKey(buff))
        {
            HPTriggerPara para = new HPTriggerPara();
            para.Init(role, plist);
            m_hpTriggerDict.Add(buff, para);
        }
    }

    public void RemoveHpTrigger(Buff buff)
    {
        if (m_hpTriggerDict.ContainsKey(buff))
        {
            m_hpTriggerDict[buff].RemoveAllTriggerBuffs();
            m_hpTriggerDict.Remove(buff);
        }
    }
}
