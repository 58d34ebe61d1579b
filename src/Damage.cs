using UnityEngine;

/// <summary>
/// One hit: how much hp it takes (negative heals), who dealt it with which skill, and whether it was a
/// critical (暴击) or a defence-breaking (破击) hit.
/// </summary>
public class Damage
{
    public int damage;
    public BaseRole source;
    public Skill skill;
    public bool isCritical;
    public bool isDestory;

    public Damage(BaseRole source, int damage)
        : this(source, damage, false, false, null)
    {
    }

    public Damage(BaseRole source, int damage, bool isCritical, bool isDestory)
        : this(source, damage, isCritical, isDestory, null)
    {
    }

    public Damage(BaseRole source, int damage, bool isCritical, bool isDestory, Skill skill)
    {
        this.source = source;
        this.damage = damage;
        this.isCritical = isCritical;
        this.isDestory = isDestory;
        this.skill = skill;
    }

    /// <summary>
    /// 计算技能伤害. Attribute indices: 1 attack, 2 armour, 3 magic attack, 4 magic resistance,
    /// 5 armour penetration, 6 spell penetration, 7 critical rate, 8 tenacity, 9 critical damage,
    /// 10 normal-attack damage, 11 skill damage.
    /// base = max(attack - defence, attack * fix) * (normal attack ? attackDamage : skillDamage), where the
    /// defence is cut by the penetration (capped by MaxArmorPenetration / MaxSpellPenetration) and by the
    /// defence-breaking buffs; then base * eventParam * (1 + adjustRate) + adjustValue, times one plus
    /// the attacker's damage bonuses, times one minus the target's damage reductions, times
    /// criticalTimes + critical damage on a critical hit, times a random float in
    /// [floatMinRate, floatMaxRate]. At least 1.
    /// </summary>
    public static Damage DamageCalculate(BaseRole role, bool isMagic, int adjustValue, float adjustRate, float eventParam, BaseRole target, Skill skill)
    {
        ConfigBattle config = ConfigBattle.instance;
        RoleAttributeAgent attri = role.m_attriAgent;
        RoleAttributeAgent targetAttri = target.m_attriAgent;
        BuffRoleAgent buff = role.buffAgent;
        BuffRoleAgent targetBuff = target.buffAgent;
        bool isNormal = skill == null || skill.m_isNormalSkill;

        float criticalRate = attri.GetRoleAttribute(7) - targetAttri.GetRoleAttribute(8)
            + buff.m_changeAttributeMgr.GetSkillCritical(skill) + buff.GetBuffValue(BuffBaseAgent.Value.AddBaojiRate);
        bool isCritical = Random.value < criticalRate;

        float attack = attri.GetRoleAttribute(isMagic ? 3 : 1) + buff.m_addAttackMgr.GetRoleAddAttackValue(role, skill, false);
        float defence = targetAttri.GetRoleAttribute(isMagic ? 4 : 2);
        float penetration = Mathf.Min(attri.GetRoleAttribute(isMagic ? 6 : 5), isMagic ? config.m_maxSpellPenetration : config.m_maxArmorPenetration);
        float defenceMul = buff.m_poji.GetDefenseMul(isCritical);
        bool isDestory = defenceMul < 1 || Random.value < buff.GetBuffValue(BuffBaseAgent.Value.AddPojiRate);
        if (isDestory && defenceMul == 1)
        {
            defenceMul = 0;
        }
        defence *= (1 - penetration) * defenceMul;

        float baseDamage = Mathf.Max(attack - defence, attack * (isNormal ? config.m_attackfix : config.m_skillfix)) * (isNormal ? config.m_attack : config.m_skill);
        baseDamage += buff.m_addAttackMgr.GetRoleAddAttackValue(role, skill, true);
        baseDamage = baseDamage * eventParam * (1 + adjustRate) + adjustValue;

        float addMul = attri.GetRoleAttribute(isNormal ? 10 : 11)
            + (isNormal ? buff.m_changeAttributeMgr.GetSkillAttackDamageMul(skill) : buff.m_changeAttributeMgr.GetSkillSkillDamageMul(skill))
            + buff.m_damage.GetAddDamageMul(role, target, skill, target.prototype.m_damageType)
            + buff.m_typeAddDamageMgr.GetTypeAddDamageMul(role, target, skill)
            + buff.m_typeAddDamageMgr.GetStageAddDamageMul(role, target);
        float subMul = targetBuff.m_damage.GetSubDamageMul(role, target, skill, role.prototype.m_damageType)
            - targetBuff.m_typeAddDamageMgr.GetStageSubDamageMul(role, target);
        float value = baseDamage * (1 + addMul) * Mathf.Max(0, 1 - subMul);

        if (isCritical)
        {
            value *= config.m_criticalTimes + attri.GetRoleAttribute(9) + buff.m_changeAttributeMgr.GetSkillCriticalMul(skill)
                + buff.GetBuffValue(BuffBaseAgent.Value.ChangeTargetBaoji) + buff.m_changeBaojiMgr.GetChangeValue(skill);
        }
        value *= Random.Range(config.m_floatMinRate, config.m_floatMaxRate);

        int final = (int)value;
        if (final < 1)
        {
            final = 1;
        }

        // The largest hit of each attacker is kept for the end-of-battle check.
        CheckBattle.DamageRecord record = CheckBattle.instance.AttackRecord(role);
        if (final >= record.finalDamage)
        {
            record.attack = role.prototype.id;
            record.attackInit = attri.GetBaseBattleAttribute(isMagic ? 3 : 1).ToString();
            record.attackType = CheckBattle.GetType(role);
            record.skillid = skill != null ? skill.prototypeId : string.Empty;
            record.hurt = target.prototype.id;
            record.hurtType = CheckBattle.GetType(target);
            record.baseDamage = (int)baseDamage;
            record.finalDamage = final;
            record.baoji = isCritical;
        }

        return new Damage(role, final, isCritical, isDestory, skill);
    }
}
