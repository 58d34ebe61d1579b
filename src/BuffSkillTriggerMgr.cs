/*
 * Holds skill-driven trigger rules in one table per timing, each mapping the buff that registered
 * a rule to its TriggerBuffs settings. AddSkillTrigger files a rule under its timing, and
 * RemoveSkillTrigger drops the buff from every table. Each On*Trigger entry point returns early on
 * an empty table. Otherwise it hands each rule the acting role, the target where there is one, and
 * the skill. TriggerBuffs then filters by damage kind, skill kind and chance before adding
 * temporary buffs to the chosen role, with the acting role as releaser.
 */
using UnityEngine;
using System.Collections.Generic;
public class BuffSkillTriggerMgr
{
    //技能触发的角色  start开始回调 end结束回调 damage 伤害回调            buff     角色中的技能ID
    private Dictionary<Buff, TriggerBuffs> m_startTriggerDict = new Dictionary<Buff, TriggerBuffs>();
    private Dictionary<Buff, TriggerBuffs> m_endTriggerDict = new Dictionary<Buff, TriggerBuffs>();
    private Dictionary<Buff, TriggerBuffs> m_selfDamageTriggerDict = new Dictionary<Buff, TriggerBuffs>();
    private Dictionary<Buff, TriggerBuffs> m_targetDamageTriggerDict = new Dictionary<Buff, TriggerBuffs>();
    private Dictionary<Buff, TriggerBuffs> m_baojiDamageTriggerDict = new Dictionary<Buff, TriggerBuffs>();
    private Dictionary<Buff, TriggerBuffs> m_targetBaojiDamageTriggerDict = new Dictionary<Buff, TriggerBuffs>();
    public void OnStartTrigger(BaseRole role, Skill skill)
    {
        if (m_startTriggerDict.Count == 0)
        {
            return;
        }
        OnTrigger(role, skill, m_startTriggerDict);
    }
    public void OnEndTrigger(BaseRole role, Skill skill)
    {
        if (m_endTriggerDict.Count == 0)
        {
            return;
        }
        OnTrigger(role, skill, m_endTriggerDict);
    }
    /// <summary>
    /// Start and end timings have no target, so targetType 1 is not handled here. Type 3 applies to
    /// the role and then its master, and type 2 does nothing for a role without a master.
    /// </summary>
    private void OnTrigger(BaseRole role, Skill skill, Dictionary<Buff, TriggerBuffs> triggerDict)
    {
        foreach (KeyValuePair<Buff, TriggerBuffs> item in triggerDict)
        {
            switch (item.Value.m_targetType)
            {
                case 0:
                    item.Value.TryTrigger(role, role, skill);
                    break;
                case 2:
                    if (role.m_master != null)
                    {
                        item.Value.TryTrigger(role.m_master, role, skill);
                    }
                    break;
                case 3:
                    item.Value.TryTrigger(role, role, skill);
                    if (role.m_master != null)
                    {
                        item.Value.TryTrigger(role.m_master, role, skill);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// 自己造成伤害触发
    /// </summary>
    /// <param name="role"></param>
    /// <param name="skill"></param>
    public void OnSelfDamageTrigger(BaseRole role, BaseRole target, Skill skill, int damageCnt)
    {
        if (m_selfDamageTriggerDict.Count == 0)
        {
            return;
        }
        OnTrigger(role, target, skill, damageCnt, m_selfDamageTriggerDict);
    }
    public void OnTargetDamageTrigger(BaseRole role, BaseRole target, Skill skill, int damageCnt)
    {
        if (m_targetDamageTriggerDict.Count == 0)
        {
            return;
        }
        OnTrigger(role, target, skill, damageCnt, m_targetDamageTriggerDict);
    }
    public void OnBaojiDamageTrigger(BaseRole role, BaseRole target, Skill skill, int damageCnt)
    {
        if (m_baojiDamageTriggerDict.Count == 0)
        {
            return;
        }
        OnTrigger(role, target, skill, damageCnt, m_baojiDamageTriggerDict);
    }
    public void OnTargetBaojiDamageTrigger(BaseRole role, BaseRole target, Skill skill, int damageCnt)
    {
        if (m_targetBaojiDamageTriggerDict.Count == 0)
        {
            return;
        }
        OnTrigger(role, target, skill, damageCnt, m_targetBaojiDamageTriggerDict);
    }
    /// <summary>
    /// In the damage timings, targetType 0 fires only when damageCnt is 0, and targetType 1 puts
    /// the buffs on the target with the acting role as releaser.
    /// </summary>
    private void OnTrigger(BaseRole role, BaseRole target, Skill skill, int damageCnt, Dictionary<Buff, TriggerBuffs> triggerDict)
    {
        foreach (KeyValuePair<Buff, TriggerBuffs> item in triggerDict)
        {
            switch (item.Value.m_targetType)
            {
                case 0:
                    if (damageCnt == 0)
                    {
                        item.Value.TryTrigger(role, role, skill);
                    }
                    break;
                case 1:
                    if (item.Value.m_targetType == 1)
                    {
                        item.Value.TryTrigger(target, role, skill);
                    }
                    break;
                case 2:
                    if (role.m_master != null)
                    {
                        item.Value.TryTrigger(role.m_master, role, skill);
                    }
                    break;
                case 3:
                    item.Value.TryTrigger(role, role, skill);
                    if (role.m_master != null)
                    {
                        item.Value.TryTrigger(role.m_master, role, skill);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// triggerType picks the table: 0 start, 1 end, 2 own damage, 3 target damage, 4 baoji damage,
    /// 5 target baoji damage; any other value is logged and dropped. Dictionary.Add throws if the
    /// same buff is filed twice under one timing.
    /// </summary>
    public void AddSkillTrigger(Buff buff, int triggerType, int triggerObj, int skillType, float triggerRate, int damageType, List<string> skills, List<string> buffs)
    {
        TriggerBuffs triggerBuffs = new TriggerBuffs();
        triggerBuffs.SetData(skills, buffs, triggerObj, skillType, damageType, triggerRate);
        switch (triggerType)
        {
            case 0:
                m_startTriggerDict.Add(buff, triggerBuffs);
                break;
            case 1:
                m_endTriggerDict.Add(buff, triggerBuffs);
                break;
            case 2:
                m_selfDamageTriggerDict.Add(buff, triggerBuffs);
                break;
            case 3:
                m_targetDamageTriggerDict.Add(buff, triggerBuffs);
                break;
            case 4:
                m_baojiDamageTriggerDict.Add(buff, triggerBuffs);
                break;
            case 5:
                m_targetBaojiDamageTriggerDict.Add(buff, triggerBuffs);
                break;
            default:
                Debuger.LogError("技能触发状态中没有该触发时机：" + triggerType);
                break;
        }
    }
    public void RemoveSkillTrigger(Buff buff)
    {
        // Every table is checked because the caller passes only the buff, not its timing.
        if (m_startTriggerDict.ContainsKey(buff))
        {
            m_startTriggerDict.Remove(buff);
        }
        if (m_endTriggerDict.ContainsKey(buff))
        {
            m_endTriggerDict.Remove(buff);
        }
        if (m_selfDamageTriggerDict.ContainsKey(buff))
        {
            m_selfDamageTriggerDict.Remove(buff);
        }
        if (m_targetDamageTriggerDict.ContainsKey(buff))
        {
            m_targetDamageTriggerDict.Remove(buff);
        }
        if (m_baojiDamageTriggerDict.ContainsKey(buff))
        {
            m_baojiDamageTriggerDict.Remove(buff);
        }
        if (m_targetBaojiDamageTriggerDict.ContainsKey(buff))
        {
            m_targetBaojiDamageTriggerDict.Remove(buff);
        }
    }
    public class TriggerBuffs
    {
        public int m_skillType = 0;//0 具体技能 -1非额外技能 -2普通技能 -3主动技能
        public int m_targetType = 0;//0自己获得效果 1为目标添加效果 2为战将添加效果
        /// <summary>
        /// A rate of 1 or more always fires; a rate below 1 is the chance per attempt.
        /// </summary>
        public float m_triggerRate = 1;
        /// <summary>
        /// -1 accepts any skill; 0 accepts only non-magic skills and 1 only magic ones, as checked
        /// in TryTrigger.
        /// </summary>
        public int m_damageType = -1;
        public List<string> m_skillList = new List<string>();
        public List<string> m_buffsList = new List<string>();
        public TriggerBuffs()
        {
        }
        public void SetData(List<string> skills, List<string> buffs, int triggerObj = 0, int skillType = 0, int damageType = -1, float triggerRate = 1)
        {
            m_targetType = triggerObj;
            m_skillType = skillType;
            m_triggerRate = triggerRate;
            m_damageType = damageType;
            m_skillList = skills;
            m_buffsList = buffs;
        }
        public void TryTrigger(BaseRole role, BaseRole roleRelease, Skill skill)
        {
            // A null skill ends the attempt here, since every skill-type case below reads its
            // fields.
            if (role == null || skill == null)
            {
                return;
            }
            //0伤害技能技能触发
            if (skill != null)
            {
                if (m_damageType == 0 && skill.isMagicDamage)
                {
                    return;
                }
                if (m_damageType == 1 && !skill.isMagicDamage)
                {
                    return;
                }
            }
            // Any other m_skillType value adds nothing.
            switch (m_skillType)
            {
                case 0:
                    if (m_skillList.Contains(skill.prototypeId))
                    {
                        AddBuffsToRole(role, roleRelease);
                    }
                    break;
                case -1://非主动技能都加，为了解决无法转怒技能
                    if (skill.m_skillType != Skill.SkillType.ExtraSkill)
                    {
                        AddBuffsToRole(role, roleRelease);
                    }
                    break;
                case -2:
                    if (skill.m_isNormalSkill)
                    {
                        AddBuffsToRole(role, roleRelease);
                    }
                    break;
                case -3:
                    if (skill.m_isActiveSkill)
                    {
                        AddBuffsToRole(role, roleRelease);
                    }
                    break;
            }
        }
        private void AddBuffsToRole(BaseRole role, BaseRole roleRelease)
        {
            if (role == null || role.buffAgent == null)
            {
                return;
            }
            // Random.Range(0f,1f) draws from [0,1]. With rate 0.3, a draw of 0.5 skips the buffs
            // and a draw of 0.2 adds them; one draw covers the whole list.
            if (m_triggerRate < 1 && m_triggerRate < UnityEngine.Random.Range(0f,1f))
            {
                return;
            }
            if (m_buffsList != null && m_buffsList.Count>0)
            {
                foreach (string buffId in m_buffsList)
                {
                    // Each id goes through CreateAndBuffTemp, so an unknown id, immunity, a
                    // cooldown or a stack limit can still drop an individual buff.
                    role.buffAgent.CreateAndBuffTemp(buffId, roleRelease);
                }
            }
        }
    }
}
