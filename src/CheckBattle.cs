/*
 * Gathers battle statistics in one shared instance: damage records per role, split into three maps
 * by side, and per-skill cast intervals. BeginRecord clears all of it. AttackRecord returns a
 * role's record and creates it on first use. PlaySkill tracks the shortest gap between casts of
 * each active skill and which skill has the smallest gap. SendRecords writes a random subset of
 * one map into a JSON array, and SendSkill writes the tracked skill into a JSON object.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckBattle
{
    public static CheckBattle instance = new CheckBattle();

    Dictionary<BaseRole, DamageRecord> m_meRecords = new Dictionary<BaseRole, DamageRecord>();//自己数据
    Dictionary<BaseRole, DamageRecord> m_friendRecords = new Dictionary<BaseRole, DamageRecord>();//Npc数据
    Dictionary<BaseRole, DamageRecord> m_enemyRecords = new Dictionary<BaseRole, DamageRecord>();//怪物数据

    /// <summary>
    /// Points at an entry of m_skills, so later casts of that skill change its cd here too.
    /// </summary>
    public SkillCD m_curskill; //当前cd最小的技能
    public Dictionary<string, SkillCD> m_skills = new Dictionary<string, SkillCD>();

    public class DamageRecord
    {
        public string attack = string.Empty;
        public string attackInit = string.Empty;
        public int attackType;
        public string skillid = string.Empty;
        public string hurt = string.Empty;
        public int hurtType;
        public int baseDamage;
        public int finalDamage;
        public bool baoji;
    }

    public class SkillCD
    {
        public string skillid = string.Empty;
        public int cnt;
        public float lastPlayTime;
        public float cd = float.MaxValue;
    }

    public void BeginRecord()
    {
        m_meRecords.Clear();
        m_friendRecords.Clear();
        m_enemyRecords.Clear();
        m_skills.Clear();
        m_curskill = null;
    }

    /// <summary>
    /// 获取随机的角色
    /// </summary>
    List<int> GetRandomId(int arrayCnt, int randCnt)
    {
        // Picks min(arrayCnt, randCnt) distinct indices from 0..arrayCnt-1 by drawing from a
        // shrinking pool; e.g. arrayCnt 5 and randCnt 2 give two different values such as 3 and 0,
        // and counts of zero or less give an empty list.
        List<int> ids = new List<int>();
        for (int i = 0; i < arrayCnt; i++)
        {
            ids.Add(i);
        }

        List<int> result = new List<int>();
        int cnt = (arrayCnt < randCnt) ? arrayCnt : randCnt;
        for (int i = 0; i < cnt; i++)
        {
            int idx = Random.Range(0, ids.Count);
            result.Add(ids[idx]);
            ids.Remove(ids[idx]);
        }
        return result;
    }


    public void SendCheck(JSONObject json)
    {
    }


    /// <summary>
    /// idx follows the dictionary's enumeration order, so it ranges over the same 0..Count-1
    /// positions GetRandomId draws from; with cnt 3 and ten records, three records are written.
    /// </summary>
    void SendRecords(JSONArray recordList, Dictionary<BaseRole, DamageRecord> records, int cnt)
    {
        var ids = GetRandomId(records.Count, cnt);
        int idx = 0;
        foreach (var d in records.Values)
        {
            if (!ids.Contains(idx++)) continue;
            var obj = new JSONObject();
            recordList.put(obj);
            obj.put("attack", d.attack);
            obj.put("attackInit", d.attackInit);
            obj.put("attackType", d.attackType);
            obj.put("skillid", d.skillid);
            obj.put("hurt", d.hurt);
            obj.put("hurtType", d.hurtType);
            obj.put("baseDamage", d.baseDamage);
            obj.put("finalDamage", d.finalDamage);
            obj.put("baoji", d.baoji);
        }
    }

    #region
    /// <summary>
    /// 0 for the player's own role, 2 for enemy or neutral-enemy teams, 1 for every other role;
    /// GetRecords picks the matching map from this value.
    /// </summary>
    public static int GetType(BaseRole role)
    {
        if (role.m_isMe) return 0;
        if (role.m_team == IObject.Team.Enemy
            || role.m_team == IObject.Team.Neutral_Enemy)
            return 2;
        return 1;
    }

    Dictionary<BaseRole, DamageRecord> GetRecords(BaseRole role)
    {
        if (GetType(role) == 0) return m_meRecords;
        if (GetType(role) == 1) return m_friendRecords;
        return m_enemyRecords;
    }

    public DamageRecord AttackRecord(BaseRole role)
    {
        DamageRecord data;
        var records = GetRecords(role);
        if (!records.TryGetValue(role, out data))
        {
            data = new DamageRecord();
            records.Add(role, data);
        }
        return data;
    }

    public void PlaySkill(Skill skill)
    {
        // Passive skills are not tracked.
        if (!skill.m_isActiveSkill) return;

        SkillCD data;
        if (!m_skills.TryGetValue(skill.prototypeId, out data))
        {
            data = new SkillCD();
            data.skillid = skill.prototypeId;
            m_skills.Add(skill.prototypeId, data);
        }

        // lastPlayTime starts at 0, so the first gap is the time since the timer's zero. Casts at
        // 10, 14 and 16 give gaps 10, 4 and 2, leaving cd at 2.
        float temp = MainTime.instance.timePass - data.lastPlayTime;
        if (data.cd > temp)
        {
            data.cd = temp;
        }
        data.lastPlayTime = MainTime.instance.timePass;

        // Replaced only on a strictly smaller cd, so ties keep the skill found first.
        if (m_curskill == null || m_curskill.cd > data.cd)
        {
            m_curskill = data;
        }
    }
    #endregion

    public void SendSkill(JSONObject json)
    {
        // Writes nothing when no active skill was played since BeginRecord.
        if (m_curskill == null) return;

        var obj = new JSONObject();
        json.put("skill", obj);
        obj.put("skillid", m_curskill.skillid);
        obj.put("cd", (double)m_curskill.cd);
    }
}
