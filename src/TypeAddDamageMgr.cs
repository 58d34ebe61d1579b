/*
 * Stores conditional damage modifiers per buff and sums them for a given attacker, target and
 * skill. Each TypeParam precomputes what its condition needs from the parameter text: an HP
 * fraction for type 0 and a stage threshold for types 3 and 4. GetTypeAddDamageMul covers types -1
 * to 2, filtered by each buff's skill list. GetStageAddDamageMul adds type-3 bonuses against
 * targets below the threshold stage. GetStageSubDamageMul subtracts type-4 amounts when the
 * attacker's stage is below the threshold.
 */
using System.Collections.Generic;

public class TypeAddDamageMgr
{
    public class TypeParam
    {
        public TypeParam(int type, float damageMul, string typeParam)
        {
            m_conditionType = type;
            m_addDamageMul = damageMul;
            m_typeParam = typeParam;

            m_hpMul = 0;
            m_heroStage = 0;

            if (type == 0)
            {
                // Type 0 needs a trailing '%': "30%" gives 0.3. Without it m_hpMul stays 0, so the
                // condition passes only when the target's HP multiplier is 0 or less.
                if (m_typeParam.EndsWith("%"))
                {
                    m_typeParam = m_typeParam.Substring(0, m_typeParam.Length - 1);
                    m_hpMul = Csv.Util.FloatParse(m_typeParam, 0) / 100f;
                }
            }
            else if (type == 3 || type == 4)
            {
                // For types 3 and 4 the parameter is an integer stage, such as "5".
                m_heroStage = Csv.Util.IntParse(m_typeParam, 0);
            }
        }

        public int m_conditionType = -1;
        public string m_typeParam = string.Empty;
        public float m_addDamageMul;

        public float m_hpMul;
        public int m_heroStage;
    }

    private Dictionary<Buff, TypeParam> m_typeAddDamageType = new Dictionary<Buff, TypeParam>();

    public TypeAddDamageMgr()
    {
    }

    public void AddTypeDamageMul(Buff buff, int type, float damageMul, string typeParam)
    {
        if (!m_typeAddDamageType.ContainsKey(buff))
        {
            TypeParam tp = new TypeParam(type, damageMul, typeParam);
            m_typeAddDamageType.Add(buff, tp);
        }
    }

    public void RemoveDamageMul(Buff buff)
    {
        if (m_typeAddDamageType.ContainsKey(buff))
        {
            m_typeAddDamageType.Remove(buff);
        }
    }

    public float GetStageAddDamageMul(BaseRole role, BaseRole target)
    {
        float sum = 0;
        foreach (KeyValuePair<Buff, TypeParam> kv in m_typeAddDamageType)
        {
            if (kv.Value.m_conditionType == 3)
            {
                // With a threshold of 5, a target at stage 3 adds the bonus. Targets without role
                // data or a stage agent are skipped.
                if (target.m_roledata != null && target.m_roledata.stageAgent != null && target.m_roledata.stageAgent.m_stage < kv.Value.m_heroStage)
                {
                    sum += kv.Value.m_addDamageMul;
                }
            }
        }
        return sum;
    }

    public float GetStageSubDamageMul(BaseRole role, BaseRole target)
    {
        float sum = 0;
        foreach (KeyValuePair<Buff, TypeParam> kv in m_typeAddDamageType)
        {
            if (kv.Value.m_conditionType == 4)
            {
                if (role.m_roledata != null && role.m_roledata.stageAgent != null && role.m_roledata.stageAgent.m_stage < kv.Value.m_heroStage)
                {
                    // The sum is subtracted, so two type-4 entries of 0.1 each give -0.2.
                    sum -= kv.Value.m_addDamageMul;
                }
            }
        }
        return sum;
    }

    public float GetTypeAddDamageMul(BaseRole role, BaseRole target, Skill skill)
    {
        float sum = 0;
        foreach (KeyValuePair<Buff, TypeParam> kv in m_typeAddDamageType)
        {
            // The skill-list filter applies only in this method; the two stage methods ignore it.
            if (kv.Key.prototype.IsHasSkill(skill))
            {
                // Types 3 and 4 match no case here and add nothing, so they are counted only by
                // the stage methods.
                switch (kv.Value.m_conditionType)
                {
                    case -1://无条件
                        sum += kv.Value.m_addDamageMul;
                        break;
                    case 0://目标血量某比例以下
                        if (target.getHpMul() <= kv.Value.m_hpMul)
                        {
                            sum += kv.Value.m_addDamageMul;
                        }
                        break;
                    case 1://普通技能攻击
                        if (skill != null && skill.m_isNormalSkill)
                        {
                            sum += kv.Value.m_addDamageMul;
                        }
                        break;
                    case 2://主动技能攻击
                        if (skill != null && skill.m_isActiveSkill)
                        {
                            sum += kv.Value.m_addDamageMul;
                        }
                        break;
                }
            }
        }
        return sum;
    }
}
