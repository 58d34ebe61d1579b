/*
 * Decides whether a skill event may fire on this role, using three additive tables. One maps an
 * event-type name to an array of three block values. The other two are counters per event id and
 * per event group id. Buffs add positive amounts to block and can add negative ones to lift the
 * block, so a value blocks only while its total is above 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffEventManage
{
    public enum Type
    {
        NormalAttack,  // 0
        AllAttack,  // 1，全部技能事件
        SkillLable,  // 2，根据技能类型,不能触发该技能
        Cnt,  // 3
    } 

    
    // 地图触发规则，0 是否不能普通技能，1是否不能技能，2 是否免疫相似技能
    private Dictionary<string, float[]> m_rates = new Dictionary<string, float[]>();

    // 状态设置，是否免疫各个技能，≤=0可以触发，>0不能触发
    private Dictionary<string, int> m_eventIds = new Dictionary<string, int>();

    // 地图事件，是否免疫该类型,≤=0可以触发，>0不能触发
    private Dictionary<string, int> m_eventGroupIds = new Dictionary<string, int>();

    public BuffEventManage()
    {

    }

    /// <summary>
    /// The checks run by event type name, then by event id, then by group id, and the first block
    /// wins.
    /// </summary>
    public bool IsCanTrigger( EventPrototype proto, Skill skill)
    {
        if (!IsCanTriggerByName(proto.eventType, skill))
        {
            return false;
        }

        int exist;
        if (m_eventIds.TryGetValue(proto.id, out exist) && exist > 0)
        {
            return false;
        }

        if (m_eventGroupIds.TryGetValue(proto.groupId, out exist) && exist > 0)
        {
            return false;
        }

        return true;
    }

    public bool IsCanTriggerByName(string eventName, Skill skill)
    {
        float[] value;
        if (m_rates.TryGetValue(eventName, out value))
        {
            // AllAttack blocks every skill. NormalAttack is checked next, and SkillLable is used
            // only when the NormalAttack total is 0 or less.
            if (value[(int)Type.AllAttack] > 0)
            {
                return false;
            }
    
            if (value[(int)Type.NormalAttack] > 0)
            {
                if (skill != null && skill.m_isNormalSkill)
                {
                    return false;
                }
            }
            else if( value[(int)Type.SkillLable] > 0)
            {
                // Blocks only skills whose prototype has isImmuneEventLable of 0. A null skill is
                // never blocked by this rule.
                if (skill != null && skill.skillPrototype.isImmuneEventLable == 0)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public void AddRate(string eventName, int type, float value)
    {
        if(string.IsNullOrEmpty(eventName))
        {
            return;
        }
        if (!m_rates.ContainsKey(eventName))
        {
            float[] arr = new float[(int)Type.Cnt];
            m_rates.Add(eventName, arr);
        }

        // type indexes the array directly, so it must be below Type.Cnt.
        m_rates[eventName][type] += value;
    }

    public void AddEventId(string id, int add)
    {
        int count;
        if (!m_eventIds.TryGetValue(id, out count))
        {
            count = 0;
        }

        // Entries are never removed. A counter that is back at 0 stays in the table and reads as
        // not blocked.
        m_eventIds[id] = count + add;
    }

    public void AddEventGroupId(string id, int add)
    {
        int count;
        if (!m_eventGroupIds.TryGetValue(id, out count))
        {
            count = 0;
        }

        m_eventGroupIds[id] = count + add;
    }
}
