/*
 * Tracks one cooldown per buff prototype id. IsCDTime both answers the question and, when it
 * answers false, starts a new cooldown window from the current time.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffCDTimesMgr
{
    public class BuffCDData
    {
        public string m_buffID = string.Empty;
        public float m_lastCDTime;
        public float m_cdTime;

        public BuffCDData()
        {
        }

        /// <summary>
        /// The check is inclusive. With the last trigger at 10 and cdTime 3, the buff stays in
        /// cooldown through 13 and passes at 13.1, which also stamps 13.1 as the new start.
        /// </summary>
        public bool IsCDTime()
        {
            if (m_lastCDTime + m_cdTime >= MainTime.instance.timePass)
            {
                return true;
            }
            m_lastCDTime = MainTime.instance.timePass;
            return false;
        }
    }

    private Dictionary<string, BuffCDData> m_buffCDDict;

    public BuffCDTimesMgr() 
    {
        m_buffCDDict = new Dictionary<string, BuffCDData>();
    }

    public bool IsCDTime(BuffPrototype prototype)
    {
        if (!prototype.hasCDTime)
        {
            return false;
        }
        if (m_buffCDDict.ContainsKey(prototype.id))
        {
            return m_buffCDDict[prototype.id].IsCDTime();
        }
        else
        {
            // The first query for an id is never blocked. It records now as the start, so the next
            // cooldown runs from this trigger.
            BuffCDData data = new BuffCDData();
            data.m_lastCDTime = MainTime.instance.timePass;
            data.m_buffID = prototype.id;
            data.m_cdTime = prototype.cdTime;
            m_buffCDDict.Add(prototype.id, data);
            return false;
        }
    }

    public void RemoveAllCDs()
    {
        m_buffCDDict.Clear();
    }
}
