/*
 * Attribute changes described by a buff's parameter text are applied through BuffParaPrase, which
 * calls back into Change for each attribute name and value. A buff limited to specific skills
 * sends five attribute indices to BuffChangeAttributeMgr, which stores them per buff and sums them
 * for the skills a buff covers. Every other change goes into the role's global buff attribute
 * value or rate. OnEffect applies the changes and OnExit relies on Effect(false) to undo them.
 */
using System.Collections.Generic;

public class BuffChangeAttribute : Buff
{
    /// <summary>
    /// All the work happens in the constructor: it feeds the parameters of one buff prototype into
    /// the caller's ComAttribute pair instead of into a role. Only prototypes of this buff type are
    /// read. An empty id returns before the targets are stored.
    /// </summary>
    private class AddBuffImpl
    {
        private ComAttribute m_value;
        private ComAttribute m_rate;

        public AddBuffImpl(string buffid, int skilllevel,ComAttribute value,ComAttribute rate)
        {
            if (string.IsNullOrEmpty(buffid))
                return;

            m_value = value;
            m_rate = rate;

            BuffPrototype bufProto = MainThread.instance.buffManager.GetBuffPrototype(buffid);
            if (bufProto != null && bufProto.type == NAME)
            {
                string str = bufProto.GetParaOriginal();
                List<BuffParaPrase.Info> list = BuffParaPrase.GetParaPrase(str, Change);
                foreach(BuffParaPrase.Info info in list)
                {
                    info.Change(true);
                }
            }
        }

        private void Change(string text, float value,bool isRate)
        {
            int index = ComAttribute.GetIndexByName(text);
            if (index == -1)
            {
                Debuger.LogError("添加属性出错 ：" + text);
                return;
            }

            // Rate entries go into the rate attribute and flat entries into the value attribute
            // through its int variant, the same split the buff itself uses.
            if (isRate)
            {
                m_rate.AddAttributeValue(index, value);
            }
            else
            {
                m_value.AddAttributeValueInt(index, value);
            }
        }
    }

    public const string NAME = "增减属性";

    private BuffParaPrase m_para;

    private void Change(string text,float value, bool isRate)
    {
        int index = ComAttribute.GetIndexByName(text);
        if (index == -1)
        {
            Debuger.LogError("增减属性出错id:" + prototype.id + ", 出错参数:" + text);
            return;
        }

        //如果状态作用全部技能，则判定是否是特殊技能类型
        if (!prototype.isAllSkill && prototype.HasSkillList())
        {
            // Only these indices get per-skill handling. Any other index falls through to the
            // global attributes below even when the buff is limited to skills.
            switch (index)
            { 
                case 7:
                    {
                        m_role.buffAgent.m_changeAttributeMgr.ChangeCritical(this, value);
                    }
                    return ;
                case 9:
                    {
                        m_role.buffAgent.m_changeAttributeMgr.ChangeCriticalMul(this, value);
                    }
                    return;
                case 10:
                    {
                        m_role.buffAgent.m_changeAttributeMgr.ChangeAttackDamageMul(this, value);
                    }
                    return;
                case 11:
                    {
                        m_role.buffAgent.m_changeAttributeMgr.ChangeSkillDamageMul(this, value);
                    }
                    return;
                case 13:
                    {
                        m_role.buffAgent.m_changeAttributeMgr.ChangeVampire(this, value);
                    }
                    return;
            }
        }

        if (isRate)
        {
            m_role.buffAgent.BufAttributeRate().AddAttributeValue(index, value);
        }
        else
        {
            m_role.buffAgent.BufAttributeValue().AddAttributeValueInt(index, value);
        }
    }

    protected override void OnInit()
    {
        m_para = new BuffParaPrase(m_role, this, Change);
    }

    protected override void OnExit()
    {
        m_para.Effect(false);
    }

    protected override void OnEffect()
    {
        m_para.Effect(true);
    }

    /// <summary>
    /// The created object is not kept, because its constructor has already written into value and
    /// rate.
    /// </summary>
    public static void AddBuffToAttribute(string buffid, ComAttribute value, ComAttribute rate)
    {
        new AddBuffImpl(buffid, 0,value,rate);
    }
}

/// <summary>
/// Keeps one dictionary per stat, from buff to amount. A buff's amount counts only for skills its
/// prototype lists.
/// </summary>
public class BuffChangeAttributeMgr
{
    private Dictionary<Buff, float> m_criticalDict = new Dictionary<Buff,float>();
    private Dictionary<Buff, float> m_criticalMulDict = new Dictionary<Buff, float>();
    private Dictionary<Buff, float> m_attackDamageMulDict = new Dictionary<Buff, float>();
    private Dictionary<Buff, float> m_skillDamageMulDict = new Dictionary<Buff, float>();
    private Dictionary<Buff, float> m_vampireDict = new Dictionary<Buff, float>();

    public float GetSkillCritical(Skill skill)
    {
        return GetSkillValue(m_criticalDict, skill);
    }

    public float GetSkillCriticalMul(Skill skill)
    {
        return GetSkillValue(m_criticalMulDict, skill);
    }

    public float GetSkillAttackDamageMul(Skill skill)
    {
        return GetSkillValue(m_attackDamageMulDict, skill);
    }

    public float GetSkillSkillDamageMul(Skill skill)
    {
        return GetSkillValue(m_skillDamageMulDict, skill);
    }

    public float GetSkillVampire(Skill skill)
    {
        return GetSkillValue(m_vampireDict, skill);
    }

    /// <summary>
    /// This sums the amounts of all buffs whose prototype includes the skill. For example, two
    /// matching buffs of 0.1 and 0.05 give 0.15, and an empty dictionary gives 0.
    /// </summary>
    private float GetSkillValue(Dictionary<Buff, float> typeDict, Skill skill)
    {
        if (typeDict.Count == 0)
        {
            return 0;
        }

        float value = 0;
        foreach(KeyValuePair<Buff, float> kvp in typeDict)
        {
            if (kvp.Key.prototype.IsHasSkill(skill))
            {
                value += kvp.Value;
            }
        }

        return value;
    }

    public void ChangeCritical(Buff buff, float changeValue)
    {
        ChangeValue(m_criticalDict, buff, changeValue);
    }

    public void ChangeCriticalMul(Buff buff, float changeValue)
    {
        ChangeValue(m_criticalMulDict, buff, changeValue);
    }

    public void ChangeAttackDamageMul(Buff buff, float changeValue)
    {
        ChangeValue(m_attackDamageMulDict, buff, changeValue);
    }

    public void ChangeSkillDamageMul(Buff buff, float changeValue)
    {
        ChangeValue(m_skillDamageMulDict, buff, changeValue);
    }

    public void ChangeVampire(Buff buff, float changeValue)
    {
        ChangeValue(m_vampireDict, buff, changeValue);
    }

    /// <summary>
    /// Each call flips whether the buff is present. The first call adds it with changeValue and the
    /// next call removes it whatever value it passes, so calls must come in apply and undo pairs.
    /// </summary>
    private void ChangeValue(Dictionary<Buff, float> dict, Buff buff, float changeValue)
    {
        if (dict.ContainsKey(buff))
        {
            dict.Remove(buff);
        }
        else
        {
            dict.Add(buff, changeValue);
        }
    }
}
