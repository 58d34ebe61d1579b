/*
 * Fires extra buffs on combo counts. Each registered buff maps to a combo step and a buff id.
 * TryTriggerBuffs creates that buff on the role whenever the combo count is a multiple of the
 * step.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 连击触发状态管理
/// </summary>
public class BuffComboTriggerMgr
{
    public class ComboTriggerPara
    {
        public int m_comboNum;
        public string m_buffId = string.Empty;
        public ComboTriggerPara()
        {
        }

        /// <summary>
        /// Accepts the id only if buffManager knows its prototype. On failure, m_buffId keeps its
        /// previous value.
        /// </summary>
        public bool SetBuffId(string buffId)
        {
            BuffPrototype proto = MainThread.instance.buffManager.GetBuffPrototype(buffId);
            if (proto != null)
            {
                m_buffId = buffId;
                return true;
            }
            else
            {
                Debuger.LogError("血量触发状态的触发状态缺少冷却时间，触发状态id:" + buffId);
            }

            return false;
        }
    }

    private Dictionary<Buff, ComboTriggerPara> m_comboTriggersDict = new Dictionary<Buff, ComboTriggerPara>();

    public BuffComboTriggerMgr()
    {

    }

    public void TryTriggerBuffs(BaseRole role, int combo)
    {
        // Combos of 0 or 1 never trigger. With m_comboNum 5, the counts 5, 10 and 15 each create
        // the buff.
        if (m_comboTriggersDict.Count == 0 || combo <= 1)
        {
            return;
        }
        foreach (KeyValuePair<Buff, ComboTriggerPara>item in m_comboTriggersDict)
        {
            if (combo % item.Value.m_comboNum == 0)
            {
                role.buffAgent.CreateAndBuffTemp(item.Value.m_buffId, null);
            }
        }
    }

    public void AddComboTrigger(Buff buff, ComboTriggerPara para)
    {
        // There is one entry per buff. A second add for the same buff is ignored, and the first
        // para is kept.
        if (!m_comboTriggersDict.ContainsKey(buff))
        {
            m_comboTriggersDict.Add(buff, para);
        }
    }

    public void RemoveComboTrigger(Buff buff)
    {
        if (m_comboTriggersDict.ContainsKey(buff))
        {
            m_comboTriggersDict.Remove(buff);
        }
    }
}
