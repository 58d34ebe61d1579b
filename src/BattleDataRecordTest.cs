/*
 * Collects per-role, per-skill battle statistics in static dictionaries and renders them as a text
 * report. Callers report casts through AddSkillCount and hits through AddSkillDamage. Each looks
 * up or creates a PlayerCollectData under the role's team-plus-prototype key, which in turn looks
 * up or creates a SkillCollectData under the skill prototype id. PrintRecord walks the collected
 * data to build the report, and ClearRecord empties everything so the next report starts from
 * zero.
 */
using System.Collections.Generic;
using System.Text;

public class BattleDataRecordTest
{
    /// <summary>
    /// Keyed by team name concatenated with role prototype id. Two roles of the same prototype on
    /// the same team share one entry, while the same prototype on different teams gets separate
    /// entries.
    /// </summary>
    private static Dictionary<string, PlayerCollectData> s_playersDatas = new Dictionary<string, PlayerCollectData>();
    private static int s_maxDamageValue = 0;

    /// <summary>
    /// Writes one header line per role with team, name and id, then one indented line per skill
    /// with cast count, total damage and hit count, then a blank line. Returns an empty string when
    /// nothing has been recorded.
    /// </summary>
    public static string PrintRecord()
    {
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<string, PlayerCollectData> item in s_playersDatas)
        {
            builder.AppendFormat("阵营:{0}--角色:{1}({2})", item.Value.m_team, item.Value.m_roleName, item.Value.m_roleId);
            builder.AppendLine();

            foreach (KeyValuePair<string, SkillCollectData> skillItem in item.Value.m_skillDatas)
            {
                builder.AppendFormat("    技能:{0}({1})总次数:{2},总伤害量:{3},总伤害次数:{4}"
                    , skillItem.Value.m_skillId
                    , skillItem.Value.m_skillName
                    , skillItem.Value.m_playTimes
                    , skillItem.Value.m_damage
                    , skillItem.Value.m_damageCnt);
                builder.AppendLine();
            }
            builder.AppendLine();
        }

        return builder.ToString();
    }

    public static void ClearRecord()
    {
        s_playersDatas.Clear();
        s_maxDamageValue = 0;
    }

    public static void AddSkillCount(BaseRole role, Skill skill)
    {
        // A null role is ignored before any key is built.
        if (role == null)
        {
            return;
        }

        IObject.Team team = role.m_team;
        // For team Enemy and prototype id "1001" the key is "Enemy1001". AddSkillDamage builds the
        // key the same way, so casts and damage for a role land in the same entry.
        string roleIdKey = team.ToString() + role.prototype.id;

        PlayerCollectData pData = null;
        if (s_playersDatas.TryGetValue(roleIdKey, out pData))
        {
            pData.AddSkillCount(skill);
        }
        else
        {
            // The first sighting of a role creates its entry from the role's team, id and name;
            // later calls only update that entry.
            pData = new PlayerCollectData(role);
            pData.AddSkillCount(skill);
            s_playersDatas.Add(roleIdKey, pData);
        }
    }

    public static void AddSkillDamage(BaseRole role, Skill skill, Damage damage)
    {
        // There is no null check here, so role must be non-null.
        IObject.Team team = role.m_team;
        string roleIdKey = team.ToString() + role.prototype.id;

        PlayerCollectData pData = null;
        if (s_playersDatas.TryGetValue(roleIdKey, out pData))
        {
            pData.AddSkillDamage(skill, damage);
        }
        else
        {
            pData = new PlayerCollectData(role);
            pData.AddSkillDamage(skill, damage);
            s_playersDatas.Add(roleIdKey, pData);
        }
    }

    /// <summary>
    /// 角色统计数据
    /// </summary>
    public class PlayerCollectData
    {
        public PlayerCollectData(BaseRole role)
        {
            // Sized to match RecordType.Cnt (five tracked values). Indexes come from casting
            // RecordType, so any enum member added before Cnt needs this array enlarged too.
            m_recordValues = new int[5];
            m_skillDatas = new Dictionary<string, SkillCollectData>();

            m_team = role.m_team;
            m_roleId = role.prototype.id;
            m_roleName = role.prototype.name;
            ResetRecordTypeValue();
        }

        public void AddRecordTypeValue(RecordType type, int v)
        {
            // Accumulates into the slot whose index is the enum's numeric value; for example,
            // DamageValue maps to slot 1.
            m_recordValues[(int)type] += v;
        }

        public int GetRecordTypeValue(RecordType type)
        {
            return m_recordValues[(int)type];
        }

        public void ResetRecordTypeValue()
        {
            for (int i = 0; i < (int)RecordType.Cnt; i++)
            {
                m_recordValues[i] = 0;
            }
        }

        /// <summary>
        /// Counts one cast. A skill first seen here starts at one cast with zero damage.
        /// </summary>
        public void AddSkillCount(Skill skill)
        {
            SkillCollectData skillData = null;
            if (m_skillDatas.TryGetValue(skill.prototypeId, out skillData))
            {
                skillData.m_playTimes += 1;
            }
            else
            {
                skillData = new SkillCollectData(skill.prototypeId, skill.skillPrototype.name);
                skillData.m_playTimes = 1;
                m_skillDatas.Add(skill.prototypeId, skillData);
            }
        }

        /// <summary>
        /// Adds the hit's damage and one to the hit count. A skill first seen through damage starts
        /// with zero casts, so its hits can exceed its casts in the report.
        /// </summary>
        public void AddSkillDamage(Skill skill, Damage damage)
        {
            SkillCollectData skillData = null;
            if (m_skillDatas.TryGetValue(skill.prototypeId, out skillData))
            {
                skillData.m_damage += damage.damage;
                skillData.m_damageCnt += 1;
            }
            else
            {
                skillData = new SkillCollectData(skill.prototypeId, skill.skillPrototype.name);
                skillData.m_damage += damage.damage;
                skillData.m_damageCnt = 1;
                m_skillDatas.Add(skill.prototypeId, skillData);
            }
        }


        /// <summary>
        /// 记录类型
        /// </summary>
        public enum RecordType
        {
            DamageCnt = 0,  // 伤害次数
            DamageValue, // 伤害量
            AttackCnt, // 攻击次数
            AttackValue, // 攻击量
            RecoverValue, // 恢复量
            /// <summary>
            /// Cnt is not a record slot; it marks how many real types there are and bounds the loop
            /// in ResetRecordTypeValue.
            /// </summary>
            Cnt 
        }

        public IObject.Team m_team;
        public string m_roleId;
        public string m_roleName;

        private int[] m_recordValues;
        public Dictionary<string, SkillCollectData> m_skillDatas;
    }

    /// <summary>
    /// Per-skill totals for one role, keyed in PlayerCollectData by skill prototype id.
    /// </summary>
    public class SkillCollectData
    {
        public SkillCollectData(string id, string name)
        {
            m_skillId = id;
            m_skillName = name;
            m_playTimes = 0;

            m_damage = 0;
            m_damageCnt = 0;
        }

        public string m_skillId;
        public string m_skillName;
        public bool m_isActiveSkill = false;
        public int m_playTimes = 0;

        public int m_damage = 0; // 所有伤害值
        public int m_damageCnt = 0; // 所有伤害次数
    }
}
