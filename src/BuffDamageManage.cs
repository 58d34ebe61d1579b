/*
 * Sums buff damage modifiers per target category. Each category slot holds a DamageTypeData, which
 * maps a source buff to a DamageItem and totals the items that apply to a given skill. The
 * Get*DamageMul methods add the All slot to the slot of the requested category, and None returns 0
 * at once. Outgoing bonuses and incoming reductions are kept in separate arrays with the same
 * layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffDamageManage
{
    /// <summary>
    /// The values double as array indexes. Count sizes the arrays, so new categories go before it.
    /// </summary>
    public enum Type
    {
        None = 0,
        Role = 1,
        Monster = 2,
        Building = 3,
        All = 4,
        Count = 5,
    }

    //每一部分的增益
    public class DamageItem
    {
        //伤害比率
        public float m_damage;
        //计算方式 
        //0 :attackMul += damage; 
        //1:attackMul += damage*(1-自己的血量百分比)         用于我越少就加的越多
        //2:attackMul += damage*(1-对方的血量百分比)         用于对方越少就加的越多
        public int m_type;
        /// <summary>
        /// Chance that the item applies on each query. A value of 1 always passes, because
        /// Random.value never exceeds 1.
        /// </summary>
        public float m_rate = 1;
        /// <summary>
        /// -1 applies to every skill, 0 only to non-magic skills, and 1 only to magic skills.
        /// </summary>
        public int m_damageType = -1;

        public DamageItem()
        {  
            m_rate = 1;
            m_damage = 0;
            m_type = 0;
            m_damageType = -1;
        }
    }

    // Buff中有五项，每项都可能存在数据，所以这里要记录这五项的传过来的状态
    public class DamageTypeData
    {
        private Dictionary<Buff, DamageItem> m_list;  //受击的一方
        public DamageTypeData()
        {
            m_list = new Dictionary<Buff, DamageItem>();
        }

        /// <summary>
        /// Each buff's item is rolled separately on every call, so repeated queries for the same
        /// hit can return different totals.
        /// </summary>
        public float GetDamageMul(BaseRole source, BaseRole target, Skill skill)
        {
            float attackMul = 0;
            if (m_list.Count == 0)
            {
                return attackMul;
            }
            foreach (KeyValuePair<Buff, DamageItem> buffItem in m_list)
            { 
                // Items from buffs whose prototype does not cover this skill are skipped.
                if(buffItem.Key.prototype.IsHasSkill(skill))
                {
                    if (UnityEngine.Random.value <= buffItem.Value.m_rate)
                    {
                        // A null skill passes the damage-type filter whatever m_damageType is.
                        if (skill == null || buffItem.Value.m_damageType == -1 || (buffItem.Value.m_damageType == 0 && !skill.isMagicDamage) || (buffItem.Value.m_damageType == 1 && skill.isMagicDamage))
                        {
                            if (buffItem.Value.m_type == 0)//计算方式 
                            {
                                attackMul += buffItem.Value.m_damage;
                            }
                            else if (buffItem.Value.m_type == 1 && source != null)
                            {
                                // Example: m_damage 0.5 with the source at hp ratio 0.4 adds 0.5 ×
                                // 0.6 = 0.3, and at full hp it adds nothing. A null source or
                                // target makes types 1 and 2 add nothing.
                                float right = 1 - source.getHpMul();
                                attackMul += buffItem.Value.m_damage * right;
                            }
                            else if (buffItem.Value.m_type == 2 && target != null)
                            {
                                float right = 1 - target.getHpMul();
                                attackMul += buffItem.Value.m_damage * right;
                            }
                        } 
                    } 
                   
                }
               
            }
            return attackMul;
        }

        public void Add(Buff buff, DamageItem item)
        {
            // Dictionary.Add throws on a second item for the same buff, so each buff can register
            // at most one item per slot.
            m_list.Add(buff, item);
        }

        public void Remove(Buff buff)
        {
            if (m_list.ContainsKey(buff))
            {
                m_list.Remove(buff);
            }   
        }

        public void Clear()
        {
            m_list.Clear();
        }
    }

  
    
  
    //攻击 对不同的类型的伤害提升 *= (1+fAttackDamageMul)
    public DamageTypeData[] m_attackAddDamages;
   
    //受击 对不同的类型的伤害减少 *= (1-fHurtDamageMul)
    public DamageTypeData[] m_hitedSubDamages;

    public BuffDamageManage()
    {
        //创建这五项
        m_attackAddDamages = new DamageTypeData[(int)BuffDamageManage.Type.Count];
        m_hitedSubDamages = new DamageTypeData[(int)BuffDamageManage.Type.Count];

        // Every slot, None included, gets an object, so Clear and the getters can index any
        // category without null checks.
        for (int index = 0; index < (int)BuffDamageManage.Type.Count; index++)
        {
            m_attackAddDamages[index] = new DamageTypeData();
            m_hitedSubDamages[index] = new DamageTypeData();
        }
    }

    public void Clear()
    {
        for (int index = 0; index < (int)BuffDamageManage.Type.Count; index++)
        {
            m_attackAddDamages[index].Clear();
            m_hitedSubDamages[index].Clear();
        }    
    }

    public float GetAddDamageMul(BaseRole source, BaseRole target, Skill skill, Type targetType)
    {
        float attackMul = 0;
        if (targetType == Type.None)
        {
            return attackMul;
        }
        attackMul += m_attackAddDamages[(int)BuffDamageManage.Type.All].GetDamageMul(source, target, skill);
        
        attackMul += m_attackAddDamages[(int)targetType].GetDamageMul(source, target, skill);
        return attackMul;
    }

    public float GetSubDamageMul(BaseRole source, BaseRole target, Skill skill, Type targetType)
    {
        float subMul = 0;
        if (targetType == Type.None)
        {
            return subMul;
        }
        subMul += m_hitedSubDamages[(int)BuffDamageManage.Type.All].GetDamageMul(source, target, skill);
        subMul += m_hitedSubDamages[(int)targetType].GetDamageMul(source, target, skill);
        return subMul;
    }

    /// <summary>
    /// Maps config label text to a category. Null, empty or any unmatched label gives None, which
    /// makes the getters return 0.
    /// </summary>
    public static BuffDamageManage.Type GetIndex(string name)
    {
        if (name == null || name.Equals(string.Empty))
        {
            return BuffDamageManage.Type.None;
        }
        if (name.Equals("主角"))
        {
            return BuffDamageManage.Type.Role;
        }
        else if (name.Equals("怪物"))
        {
            return BuffDamageManage.Type.Monster;
        }
        else if (name.Equals("建筑"))
        { 
            return BuffDamageManage.Type.Building;
        }
        else if (name.Equals("所有"))
        {
            return BuffDamageManage.Type.All;
        }
        return BuffDamageManage.Type.None;
    }
}
