/*
 * Applies halo buffs on this role from nearby masters. AddHaloEffectBuff adds a buff tied to a
 * master's halo buff. UpdateHaloEffect polls at most once per HALO_UPDATE_INTERVAL seconds. It
 * removes any entry whose master or buffs are gone or whose master is out of range. Entries are
 * keyed by the prototype id of the master's halo buff, so one halo prototype gives at most one
 * effect here, however many masters carry it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffHaloMgr
{
    public class HaloEffectInfo
    {
        public Buff m_selfBuff;
        public Buff m_masterBuff;
        public BaseRole m_haloMaster;
        public float m_distance;
        public HaloEffectInfo(Buff selfBuff, Buff masterBuff, BaseRole master, float distance)
        { 
            m_selfBuff = selfBuff;
            m_masterBuff = masterBuff;
            m_haloMaster = master;
            m_distance = distance;
        }

        public bool IsEffective()
        {
            // The master must be alive and still hold the halo buff, and neither buff may be
            // destroyed.
            if (m_haloMaster == null || m_haloMaster.transform == null || !m_haloMaster.buffAgent.HasContainsBuff(m_masterBuff))
            {
                return false;
            }
            if (m_masterBuff == null || m_masterBuff.IsDestroy())
            {
                return false;
            }
            if (m_selfBuff == null || m_selfBuff.IsDestroy())
            {
                return false;
            }
            return true;
        }
    }

    public const float HALO_UPDATE_INTERVAL = 0.5f;
    private BaseRole m_role;
    private Dictionary<string, HaloEffectInfo> m_haloEffectBuffs;
    private float m_timePass;

    public BuffHaloMgr(BaseRole role) 
    {
        m_role = role;
        m_haloEffectBuffs = new Dictionary<string, HaloEffectInfo>();
        m_timePass = MainTime.instance.timePass;
    }

    public void UpdateHaloEffect()
    {
        if (m_haloEffectBuffs.Count == 0)
        {
            return;
        }
        // If the last pass ran at 10, the next one runs on the first call after 10.5.
        if (MainTime.instance.timePass <= m_timePass + HALO_UPDATE_INTERVAL)
        {
            return;
        }
        m_timePass = MainTime.instance.timePass;

        List<string> removeKeys = new List<string>();
        foreach (KeyValuePair<string, HaloEffectInfo> item in m_haloEffectBuffs)
        {
            if (item.Value.IsEffective())
            {
                float distance = Vector3.Distance(m_role.transform.position, item.Value.m_haloMaster.transform.position);
                if (distance < 0 || distance > item.Value.m_distance)
                {
                    removeKeys.Add(item.Key);
                }
            }
            else
            {
                removeKeys.Add(item.Key);
            }
        }

        // Keys are collected first, because removing from the dictionary while enumerating it
        // would throw.
        foreach (string key in removeKeys)
        {
            RemoveHaloEffect(key);
        }
    }

    public void AddHaloEffectBuff(string buffId, BaseRole haloMaster, Buff haloBuff, float distance)
    {
        if (string.IsNullOrEmpty(buffId))
        {
            return;
        }
        if (!m_haloEffectBuffs.ContainsKey(haloBuff.prototype.id) && haloMaster != null)
        {
            Buff buff = MainThread.instance.buffManager.CreateBuff(buffId, null);
            
            if (buff != null)
            {
                // A MaxValue duration keeps the time check from ever firing, since start +
                // MaxValue never falls below timePass. Only this manager ends the halo buff.
                buff.SetTimeLen(float.MaxValue, BuffPrototype.DestroyType.ByTime);
                // The master is passed as releaser. The entry is recorded only if the agent
                // accepted the buff.
                if (m_role.buffAgent.AddBuffTemp(buff, haloMaster))
                {
                    HaloEffectInfo haloInfo = new HaloEffectInfo(buff, haloBuff, haloMaster, distance);
                    m_haloEffectBuffs.Add(haloBuff.prototype.id, haloInfo);
                }
            }
        }
    }

    public void RemoveHaloEffect(string buffId)
    {
        if (m_haloEffectBuffs.ContainsKey(buffId))
        {
            HaloEffectInfo haloInfo = m_haloEffectBuffs[buffId];
            // The entry is removed before the buff, so a repeated call for the same id does
            // nothing.
            m_haloEffectBuffs.Remove(buffId);
            m_role.buffAgent.RemoveBuff(haloInfo.m_selfBuff, false);
        }
    }
}
