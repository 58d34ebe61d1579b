/*
 * Keeps the list of buffs active on one role and routes every add and remove through shared
 * bookkeeping. An add passes through AddBuffTemp or AddBuffBattle, then AddBuff and ImplAddBuff.
 * ImplAddBuff screens the buff, applies the stacking and replace rules, scales its duration,
 * starts it and raises the per-restriction counters. RemoveBuff lowers those counters, lowers the
 * stack record and may chain follow-up buffs. Update advances playing buffs and removes finished
 * ones. The counters and the stack record stay in step with m_buffs only when entries leave
 * through RemoveBuff.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
//角色buff管理者
public class BuffRoleAgent:BuffBaseAgent
{
    private BaseRole m_role = null;
    /// <summary>
    /// Hands the role to the shield, stamp and trigger managers from the base class and builds the
    /// halo and damage-times helpers for it; ImmuneChangeMat = false writes 0 into that counter
    /// slot.
    /// </summary>
    public BuffRoleAgent(BaseRole role)
    {
        this.m_role = role;
        ImmuneChangeMat = false; 
        m_baseShieldMgr.m_role = role;
        m_stampTriggerMgr.m_role = role;
        m_triggerBuffs.m_role = role;
        m_haloMgr = new BuffHaloMgr(role);
        m_shDamageTimes = new BuffSH_DamageTimes(role);
    }
    public void AddDamageTimeSpecailHandling()
    {
        // Only a role whose prototype has a non-empty lable gets a damage-times entry; ImplAddBuff
        // checks the same field before passing buffs to this helper.
        if (!string.IsNullOrEmpty(m_role.prototype.lable))
        {
            m_shDamageTimes.AddDamageTime(m_role.prototype.lable);
        }
    }
    public bool HasContainsBuff(Buff buff)
    {
        // Matches by reference and, unlike HasContainBuffId, also counts a buff that is already
        // destroyed but still listed.
        return m_buffs.Contains(buff);
    }
    public bool HasContainBuffId(string id)
    {
        for (int i = 0; i < m_buffs.Count; i++)
        {
            // Destroyed entries are skipped, so a buff waiting for removal does not count as
            // present.
            if (!m_buffs[i].IsDestroy() && m_buffs[i].prototype.id == id)
            {
                return true;
            }
        }
        return false;
    }
    public Buff GetAutoFleeBuff()
    {
        for (int i = 0; i < m_buffs.Count; i++)
        {
            // Returns the first live BuffAutoHedge whose releasing role exists and has
            // afterCreateAndAlive set; GetAutoHedgeBuff applies the same test.
            if (!m_buffs[i].IsDestroy() && m_buffs[i] is BuffAutoHedge && m_buffs[i].GetRoleRelease() != null && m_buffs[i].GetRoleRelease().afterCreateAndAlive)
                return m_buffs[i];
        }
        return null;
    }
    public Buff GetAutoHedgeBuff()
    {
        for (int i = 0; i < m_buffs.Count; i++)
        {
            if (!m_buffs[i].IsDestroy() && m_buffs[i] is BuffAutoHedge && m_buffs[i].GetRoleRelease() != null && m_buffs[i].GetRoleRelease().afterCreateAndAlive)
            {
                return m_buffs[i];
            }
        }
        return null;
    }
    public List<Buff> GetBuffs()
    {
        // Returns a copy, so a caller may add or remove buffs while walking the result;
        // GetAllBuffs returns the live list instead.
        return new List<Buff>(m_buffs);
    }
    public List<Buff> GetCurForeverBuffs()
    {
        List<Buff> buffs = new List<Buff>();
        foreach (Buff buff in m_buffs)
        {
            if (buff != null && buff.isNoStop)
            {
                buffs.Add(buff);
            }
        }
        return buffs;
    }
    public void AddForeverBuffs(List<Buff> buffs, bool isCopyPara = false)
    {
        foreach (Buff buff in buffs)
        {
            // Each entry is rebuilt from its prototype and skill rather than shared, and it goes
            // through AddBuffBattle, so a copy that is not isNoStop is rejected and returned to
            // the pool.
            Buff copyBuff = MainThread.instance.buffManager.Create(buff.prototype, buff.GetBuffSkill());
            if (isCopyPara)
            {
                copyBuff.SetParam(buff.GetParam());
            }
            AddBuffBattle(copyBuff);
        }
    }
    public void RemoveAllBattleBuffs()
    {
        // Gathers every non-null buff, permanent or temporary, before removing any, because
        // RemoveBuff edits m_buffs and would break this foreach.
        List<Buff> removeNonTempBuffs = null;
        foreach (Buff buff in m_buffs)
        {
            if (buff != null)
            {
                if (removeNonTempBuffs == null)
                {
                    removeNonTempBuffs = new List<Buff>();
                }
                removeNonTempBuffs.Add(buff);
            }
        }
        if (removeNonTempBuffs != null)
        {
            foreach (Buff buff in removeNonTempBuffs)
            {
                RemoveBuff(buff);
            }
        }
        // Drops whatever RemoveBuff left in the list: null entries, or every entry when the role
        // has no baseController and RemoveBuff returns early.
        m_buffs.Clear();
    }
    public void RemoveAllTempBuff(Buff exceptBuff = null)
    {
        List<Buff> removeNonTempBuffs = null;
        foreach (Buff buff in m_buffs)
        {
            // The buff passed as exceptBuff survives; with the default null, every non-null
            // temporary buff is removed.
            if (buff == exceptBuff)
                continue;
            if (buff != null && !buff.isNoStop)
            {
                if (removeNonTempBuffs == null)
                {
                    removeNonTempBuffs = new List<Buff>();
                }
                removeNonTempBuffs.Add(buff);
            }
        }
        if (removeNonTempBuffs != null)
        {
            foreach (Buff buff in removeNonTempBuffs)
            {
                RemoveBuff(buff);
            }
        }
    }
    public void Reset()
    {
        m_cdTimesMgr.RemoveAllCDs();
        RemoveAllBattleBuffs();
        RemoveAllTempBuff();
        m_damage.Clear();
    }

    public ComAttribute BufAttributeValue()
    {
        return m_attributeValue;
    }
    public ComAttribute BufAttributeRate()
    {
        return m_attributeRate;
    }
    public bool ImmuneChangeMat
    {
        get
        {
            // Any nonzero count means immune. The setter overwrites the slot with 1 or 0 instead
            // of adding to it, unlike ChangeBuffType.
            return GetBuffType(Type.ImmuneChangeMat) == 0 ? false : true;
        }
        set
        {
            SetBuffType(Type.ImmuneChangeMat, value == true ? 1 : 0);
        }
    }
    public void ClearAllFlagTypeBuff(string[] flagTypeNames)
    {
        // Gathers every buff whose prototype flagTypeName equals any given name, then removes them
        // outside the enumeration; these removals start no follow-up buffs.
        List<Buff> removeBuffs = new List<Buff>();        
        for (int i = 0; i < flagTypeNames.Length; i++)
        {
            foreach (Buff buff in m_buffs)
            {
                if (buff.prototype.flagTypeName.Equals(flagTypeNames[i]))
                {
                    removeBuffs.Add(buff);
                }
            }
        }
        foreach (var buff in removeBuffs)
        {
            RemoveBuff(buff);
        }
    }
    private bool IsImmunFlagBuff(Buff checkbuff)
    {
        // A buff is blocked when its flag type name is a key in the immunity dictionary; the
        // stored value is not read.
        if (m_immunFlagTypes.m_immunFlagTypsDict.ContainsKey(checkbuff.prototype.flagTypeName))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 处理buff叠加数量
    /// </summary>
    /// <param name="buff"></param>
    /// <returns></returns>
    List<Buff> m_handleStackbuffs = new List<Buff>();
    /// <summary>
    /// Returns true when the new buff must be dropped. The first sighting of an id records 1, and
    /// below maxStackCnt the record grows by one. At the limit, the non-permanent copy with the
    /// earliest start time is refreshed and takes the new releaser instead. For example, with
    /// maxStackCnt 3, a record of 3 and copies started at 1.0, 2.0 and 3.0, the copy from 1.0 has
    /// its effect time reset and the call returns true. If every copy is permanent, the record is
    /// held at the limit and the new buff is added.
    /// </summary>
    private bool HandleMaxStack(Buff buff, BaseRole roleRelease)
    {
        string id = buff.prototype.id;
        if (m_buffStackRecords.ContainsKey(id))
        {
            if (m_buffStackRecords[id] >= buff.prototype.maxStackCnt)
            {
                // Scratch list reused across calls, so it is cleared first.
                m_handleStackbuffs.Clear();
                foreach (Buff curbuff in m_buffs)
                {
                    if (curbuff.prototype.id == buff.prototype.id && curbuff.isNoStop == false)//剔除永久state
                    {
                        m_handleStackbuffs.Add(curbuff);
                    }
                }
                if (m_handleStackbuffs.Count > 0)
                {
                    //判断持续时间
                    Buff timeBuff = null;
                    float limitTimebuf = float.MaxValue;
                    foreach (Buff curBuff in m_handleStackbuffs)
                    {
                        if (curBuff.GetBuffStartTime() < limitTimebuf)
                        {
                            timeBuff = curBuff;
                            limitTimebuf = curBuff.GetBuffStartTime();
                        }
                    }
                    if (timeBuff != null)
                    {
                        timeBuff.ResetEffectTime();
                        timeBuff.ChangeRoleRelease(roleRelease);
                        return true;
                    }
                }
                m_buffStackRecords[id] = buff.prototype.maxStackCnt;
            }
            else
            {
                m_buffStackRecords[id]++;
            }
        }
        else
        {
            m_buffStackRecords.Add(id, 1);
        }
        return false;
    }
    private void SubStackRecord(Buff buff)
    {
        string id = buff.prototype.id;
        if (m_buffStackRecords.ContainsKey(id))
        {
            m_buffStackRecords[id]--;
            // The clamp keeps extra removals from driving the record below zero, which would let
            // more than maxStackCnt copies in later.
            if (m_buffStackRecords[id] < 0)
            {
                m_buffStackRecords[id] = 0;
            }
        }
    }

    /// <summary>
    /// 创建临时buff 并添加 用于buff脚本中
    /// </summary>
    /// <param name="buffId"></param>
    /// <returns></returns>
    public Buff CreateAndBuffTemp(string buffId, BaseRole roleRelease = null)
    {
        // The role's current skill, if any, becomes the new buff's source skill. The method
        // returns null for an unknown id or a rejected add; a rejected buff has already gone back
        // to the pool in AddBuff.
        Skill skill = null;
        if (m_role != null && m_role.skillAgent != null)
        {
            skill = m_role.skillAgent.GetCurSkill();
        }
        Buff buff = MainThread.instance.buffManager.CreateBuff(buffId,skill);
        if (buff != null)
        {
            if (AddBuffTemp(buff, roleRelease))
            {
                return buff;
            }
            else
            {
                return null;
            }
        }
        return null;
    }
    /// <summary>
    /// 添加临时buff
    /// </summary>
    /// <param name="buff"></param>
    public bool AddBuffTemp(Buff buff, BaseRole roleRelease = null)
    {
        // A temporary add refuses a permanent buff, logs its id and returns it to the pool;
        // AddBuffBattle applies the mirror rule.
        if (buff != null && buff.isNoStop == true)
        {
            Debuger.LogError("临时状态持续时间出错 id=" + buff.prototype.id);
            buff.DestroyPool();
            return false;
        }
        return AddBuff(buff, roleRelease);
    }
    /// <summary>
    /// 添加使用全程的buff
    /// </summary>
    /// <param name="buff"></param>
    public bool AddBuffBattle(Buff buff)
    {
        if (buff != null && buff.isNoStop == false)
        {
            Debuger.LogError("永久状态持续时间出错 id=" + buff.prototype.id);
            buff.DestroyPool();
            return false;
        }
        return AddBuff(buff, null);
    }
    /// <summary>
    /// 添加Buff 先不要加 调用者应该知道自己正在添加的buff用于什么目的，请使用AddBuffTemp或AddBuffBattle
    /// </summary>
    /// <param name="buff"></param>
    public bool AddBuff(Buff buff, BaseRole roleRelease)
    {
        if (buff == null)
        {
            return false;
        }
        // On any rejection the buff goes back to the pool, so a caller must not keep using the
        // buff after a false return.
        if (!ImplAddBuff(buff, roleRelease))
        {
			buff.DestroyPool();
            return false;
        }
        return true;
    }
    private bool ImplAddBuff(Buff buff, BaseRole roleRelease)
    {
        // Checks run in order: prop roles, the buff type's and the prototype's role filters,
        // flag-type immunity, cooldown, then stacking. Stacking comes last, so a buff refused
        // earlier never changes the stack record.
        if (m_role.IsProp())
        {
            return false;
        }
        if (!buff.prototype.buffType.IsCanTriger(m_role.prototype))
        {
            return false;
        }
        if (!buff.prototype.IsCanTriger(m_role.prototype))
        {
            return false;
        }
        if (IsImmunFlagBuff(buff))
        {
            return false;
        }
        if (m_cdTimesMgr.IsCDTime(buff.prototype))
        {
            return false;
        }
        if (HandleMaxStack(buff,roleRelease))
        {
            return false;
        }
        // A Replace-type buff evicts an existing buff of the same type before this one starts.
        HandAddType(buff);
        if (!string.IsNullOrEmpty(buff.prototype.flagTypeName))
        {
            float add = 0;
            // A rate registered for the flag type scales the duration: a time length of 10 with
            // add 0.2 becomes 12.
            if (m_buffTimeChangeMgr.TryGetMarkChangeTimeRate(buff.prototype.flagTypeName, out add))
            {
                buff.SetTimeLen(buff.GetTimeLen() * (1 + add), buff.prototype.destroyType);
            }
        }
        buff.Init(m_role, roleRelease);
        m_buffs.Add(buff);
        // The restriction counters rise only once the buff is in m_buffs; RemoveBuff lowers them
        // by the same flags.
        ChangeEffectType(buff.prototype.buffType, 1);
        buff.Play();

        if(m_role!=null && !string.IsNullOrEmpty(m_role.prototype.lable))
        {
            m_shDamageTimes.TryAddBuff(m_role.prototype.lable, buff);
        }

        if (m_role.baseController.debugBuff)
        {
            Debuger.LogError("添加buf= "+buff.prototype.type);
        }
        // While a skill is in effect and the IsBuffBati count is 0, a buff with stopAttack
        // interrupts a normal attack, and a buff with stopSkill interrupts any other skill.
        if (m_role.skillAgent.SkillEffecting() && m_role.buffAgent.GetBuffType(Type.IsBuffBati)==0)
        {
            if (m_role.skillAgent.IsNormalAttack())
            {
                if (buff.prototype.buffType.stopAttack)
                {
                    m_role.skillAgent.StopSkill();
                }
            }
            else
            {
                if (buff.prototype.buffType.stopSkill)
                {
                    m_role.skillAgent.StopSkill();
                }
            }
        }
        return true;
    }
    public void RemoveBuff(Buff buff,bool checkNextBuffs=false)
    {
        // Without a baseController nothing is removed, and the counters and stack record are left
        // unchanged.
        if(this.m_role.baseController == null)
            return;
        // A buff that is destroyed and no longer listed was removed earlier; returning here keeps
        // its counters from being lowered twice.
        if (buff.IsDestroy() && !m_buffs.Contains(buff))
        {
            return;
        }
        if (m_role.baseController.debugBuff)
        {
            Debuger.LogError("移除buf= " + buff.prototype.type);
        }
        buff.ExitBuff();
        ChangeEffectType(buff.prototype.buffType,-1);
        SubStackRecord(buff);
        m_buffs.Remove(buff);
        // Follow-up buffs appear only when the caller asks for them, as Update does, and never
        // come from a permanent buff.
        if (checkNextBuffs==false || buff.isNoStop)
        {
            return;
        }
        if (!string.IsNullOrEmpty(buff.prototype.nextBuffId))
        {
            // nextBuffId is comma-separated: "a,b" creates two buffs, each with the old buff's
            // skill and releaser, and adds them as temporary buffs. Ids that create nothing are
            // skipped.
            string[] ids = buff.prototype.nextBuffId.Split(',');
            foreach (string id in ids)
            {
                Buff nextBuff = MainThread.instance.buffManager.CreateBuff(id, buff.GetBuffSkill());
                if (nextBuff == null)
                {
                    continue;
                }
                AddBuffTemp(nextBuff,buff.GetRoleRelease());
            }
        }
    }
    public List<Buff> GetAllBuffs()
    {
        // Returns the live list; changes made through it bypass the counters kept by ImplAddBuff
        // and RemoveBuff.
        return m_buffs;
    }
    List<Buff> m_tempDelbuffs = new List<Buff>();
    public  void Update()
    {
        m_tempDelbuffs.Clear();
        for (int i = 0; i < m_buffs.Count; i++)
        {
            Buff buff = m_buffs[i];
            if (buff.GetState() == Buff.State.Play)
            {
                buff.Update();
            }
            // If a buff update kills the role, Update stops at once: no buff is removed, and the
            // no-damage and halo steps are skipped this frame.
            if (m_role.isdeath)
            {
                return;
            }
            // Removal waits for the second loop so that m_buffs does not shrink while this loop
            // indexes it.
            if (buff.GetState() == Buff.State.Finish &&
                buff.IsCanExit())
            {
                m_tempDelbuffs.Add(buff);
            }
        }
        for (int i = 0; i < m_tempDelbuffs.Count; i++)
        {
            Buff buff = m_tempDelbuffs[i];
            // If a removal changes the count by anything other than minus one, the loop stops, and
            // the remaining finished buffs wait for a later Update. For example, with 5 buffs,
            // adding one follow-up buff leaves 5 and adding two leaves 6.
            int snap = m_buffs.Count;
            RemoveBuff(buff, true);
            if (m_buffs.Count != snap-1)
            {
                break;
            }
        }
        m_noDamageBuffsMgr.TryTriggerBuffs();
        m_haloMgr.UpdateHaloEffect();
    }

    /// <summary>
    /// Each restriction flag is a counter, not a switch: two buffs with noMove leave NoMove at 2,
    /// and removing one leaves 1. Adds pass +1 and removals pass -1.
    /// </summary>
    private void ChangeEffectType(BuffTypeDefine p, int add)
    {
        if (p.noMove)
        {
            m_buffType[(int)Type.NoMove] += add;
        }
        if (p.noAttack)
        {
            m_buffType[(int)Type.NoAttack] += add;
        }
        if (p.noSkill)
        {
            m_buffType[(int)Type.NoSkill] += add;
        }
        if (p.noSlave)
        {
            m_buffType[(int)Type.NoSlave] += add;
        }
        if (p.noDoubleSkill)
        {
            m_buffType[(int)Type.NoDoubleSkill] += add;
        }
    }
    public void ChangeBuffType(Type type, int add)
    {
        switch (type)
        {
            case Type.IsBaTi:
            case Type.IsBuffBati:
                // For the IsBaTi and IsBuffBati slots, a decrease is ignored only when the count
                // is already 0; other types accept any change.
                if (m_buffType[(int)type] == 0 && add < 0)
                {
                    return;
                }
                break;
        }
        m_buffType[(int)type] += add;
    }
    public void SetBuffType(Type type, int value)
    {
        // Overwrites the count outright, discarding what other buffs added.
        m_buffType[(int)type] = value;
    }
    public int GetBuffType(Type type)
    {
        return m_buffType[(int)type];
    }

    public float GetBuffValue(Value type)
    {
        return m_buffValue[(int)type];
    }
    public void ChangeBuffValue(Value type, float add)
    {
        m_buffValue[(int)type] += add;
    }
    public void SetBuffValue(Value type, float value)
    {
        m_buffValue[(int)type] = value;
    }

    private void HandAddType(Buff buff)
    {
        // Only the first buff of the same type is removed, with no follow-up buffs. Returning at
        // once also avoids continuing a foreach over a list that RemoveBuff just changed.
        if (buff.prototype.buffType.m_addtype == BuffTypeDefine.Type.Replace)
        {
            foreach (var item in m_buffs)
            {
                if (item.prototype.type == buff.prototype.type)
                {
                    RemoveBuff(item);
                    return;
                }
            }
        }
    }
}
