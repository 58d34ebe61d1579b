/*
 * Holds one DamageTriggerData per buff. When TryTrigger gets a damage label, each entry checks it
 * and applies its buff ids. Entries are added and removed by buff instance, and a second add for
 * the same buff keeps the first entry.
 */
using System.Collections.Generic;

public class DamageLabelTriggerMgr
{
    Dictionary<Buff, DamageTriggerData> m_damageLabelTriggerDict = new Dictionary<Buff, DamageTriggerData>();
    /// <summary>
    /// 尝试触发效果
    /// </summary>
    /// <param name="role"></param>
    /// <param name="target"></param>
    /// <param name="damageLabel"></param>
    public void TryTrigger(BaseRole role, BaseRole target, string damageLabel)
    {
        foreach (var kv in m_damageLabelTriggerDict)
        {
            kv.Value.TryTrigger(role, target, damageLabel);
        }
    }
    /// <summary>
    /// 添加一个伤害标签触发数据
    /// </summary>
    /// <param name="buff"></param>
    /// <param name="labels"></param>
    /// <param name="buffIDs"></param>
    /// <param name="targetObj"></param>
    public void AddLabelTrigger(Buff buff, string[] labels, string[] buffIDs, int targetObj)
    {
        if (m_damageLabelTriggerDict.ContainsKey(buff))
        {
            return;
        }
        // The constructor copies the labels while dropping empty ones.
        var item = new DamageTriggerData(labels, buffIDs, targetObj);
        m_damageLabelTriggerDict.Add(buff, item);
    }
    /// <summary>
    /// 移除一个伤害标签触发数据
    /// </summary>
    /// <param name="buff"></param>
    public void RemoveLabelTrigger(Buff buff)
    {
        if (m_damageLabelTriggerDict.ContainsKey(buff))
        {
            m_damageLabelTriggerDict.Remove(buff);
        }
    }

    public class DamageTriggerData
    {
        public List<string> m_labels;
        public string[] m_buffIDs;
        public int m_targetObj;
        public DamageTriggerData(string[] labels, string[] buffIDs, int targetObj)
        {
            this.m_labels = new List<string>();
            foreach (var item in labels)
            {
                // Example: "a,,b" splits into "a", "" and "b", and only "a" and "b" are kept. If
                // every label is empty, TryTrigger returns early for any label.
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                this.m_labels.Add(item);
            }

            this.m_buffIDs = buffIDs;
            this.m_targetObj = targetObj;
        }
        /// <summary>
        /// 尝试触发
        /// </summary>
        /// <param name="role"></param>
        /// <param name="target"></param>
        /// <param name="damageLabel"></param>
        public void TryTrigger(BaseRole role, BaseRole target, string damageLabel)
        {
            if (this.m_labels.Count == 0 || m_labels.Contains(damageLabel) == false)
            {
                return;
            }

            // A m_targetObj of 1 buffs the target; any other value buffs the role itself. In both
            // cases role is passed as the source.
            BaseRole targetRole = role;
            if (this.m_targetObj == 1)
            {
                targetRole = target;
            }
            foreach (var item in this.m_buffIDs)
            {
                // Every listed buff id is created on each matching call; no cooldown is applied
                // here.
                targetRole.buffAgent.CreateAndBuffTemp(item, role);
            }
        }
    }
}
