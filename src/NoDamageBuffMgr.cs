/*
 * Holds the BuffNoDamageTrigger instances, which add and remove themselves in their OnInit and
 * OnExit, and forwards calls to each one. ResetAllNoDamageBuffs restarts every buff's no-damage
 * timer, and TryTriggerBuffs lets each buff fire if its interval has passed.
 */
using System.Collections.Generic;
public class NoDamageBuffMgr
{
    public List<BuffNoDamageTrigger> m_noDamageBuffList = new List<BuffNoDamageTrigger>();

    public void ResetAllNoDamageBuffs()
    {
        for (int i = 0; i < this.m_noDamageBuffList.Count; i++)
        {
            this.m_noDamageBuffList[i].ResetNoDamageTime();
        }
    }
    public void TryTriggerBuffs()
    {
        for (int i = 0; i < this.m_noDamageBuffList.Count; i++)
        {
            this.m_noDamageBuffList[i].TryTriggerBuffs();
        }
    }
}
