/*
 * Applies skill damage to a target and runs everything that follows a hit. effectImpl takes the
 * damage from the event's skill, or from the target's stored delay pool, and passes it to the
 * static Handle. Handle plays hit effects, updates hatred and combat time, lets shields absorb the
 * hit, fires attacker and victim triggers and buffs, lowers HP, shows the number and heals the
 * attacker through life steal. When Handle reports the hit was absorbed, effectImpl skips
 * reflected damage, label triggers and screen shake. DamageExEvent also calls Handle, so changes
 * to its order affect both events.
 */
using System;
using UnityEngine;

public class DamageEvent : BaseEvent
{
    public const string NAME = "伤害";

    /// <summary>
    /// Multiplier handed to Skill.SkillDamage; it is the first config field and is required.
    /// </summary>
    private float m_damageFix;

    /// <summary>
    /// Damage effect id; null or empty falls back to the skill's own damageEffect.
    /// </summary>
    private string m_effectid;

    /// <summary>
    /// A value of 1 lets the damage land through NoDamage buffs; see IsDamageIgnoreWudi.
    /// </summary>
    private int m_isIgnoreWudi;

    /// <summary>
    /// 0 is a normal hit, 1 stores the damage in the target's delay pool, and 2 releases that pool
    /// as one hit.
    /// </summary>
    private int m_delayType;

    public DamageEvent()
    {
    }

    /// <summary>
    /// Plays the hit sound when frameTriggerCnt is 0, the configured damage effect with its buffs,
    /// and the target's own hurt effect. Returns true when the damage effect table added at least
    /// one buff, which Handle passes inverted to BeHitBuff.
    /// </summary>
    private static bool PlayHitEffect(BaseRole source, BaseRole target, Skill skill, string effectid, bool playEffect, int frameTriggerCnt)
    {
        if (skill != null && skill.m_sndInfo != null && frameTriggerCnt == 0)
        {
            skill.m_sndInfo.PlayAniHitSnd(target.transform);
        }
        bool addedBuff = false;
        // The damage effect table is skipped when hit effects are off in the GM settings, the
        // skill wants optimized effects, the level does not want hit effects, memory optimization
        // is on or playEffect is false.
        if (ComGMTest.s_effectHit && skill != null && !skill.isNeedOptimizeEffect && playEffect && LevelLogicManage.instance.IsNeedPlayHitEffect() && !RoleResPreload.MemoryOptimize())
        {
            SkillManager.DamageInfo damageEffect = MainThread.instance.skillManager.GetDamageEffect(effectid);
            if (damageEffect != null)
            {
                if (damageEffect.buffs != null)
                {
                    for (int i = 0; i < damageEffect.buffs.Length; i++)
                    {
                        addedBuff = true;
                        target.buffAgent.CreateAndBuffTemp(damageEffect.buffs[i], source);
                    }
                }
                if (!string.IsNullOrEmpty(damageEffect.effectName))
                {
                    Vector3 pos;
                    // The effect spawns at the model's damage anchor, or at GetYOff(0.5f) when the
                    // model has none.
                    if (target.m_roleModel.damageFxTrans != null)
                    {
                        pos = target.m_roleModel.damageFxTrans.position;
                    }
                    else
                    {
                        pos = target.m_roleModel.GetYOff(0.5f);
                    }
                    ObjectPool.LoadPrefab(damageEffect.effectName, null, null, pos, Quaternion.identity, true);
                }
            }
        }
        // The hurt effect fires with probability skill rate times target rate (0.5 and 0.6 give a
        // 30 percent chance), and only while EffectCntManage allows another copy.
        if (skill != null && !skill.isNeedOptimizeEffect && LevelLogicManage.instance.IsNeedPlayHitEffect() && !string.IsNullOrEmpty(target.prototype.hurtEffect) && playEffect && !RoleResPreload.MemoryOptimize() && UnityEngine.Random.Range(0f, 1f) <= skill.skillPrototype.hurtEffectRate * target.prototype.hurtEffectRate && EffectCntManage.IsCanPlay(target.prototype.hurtEffect))
        {
            PlayEffectEvent.PlayEffectByRot(source, target, target.prototype.hurtEffect, target.prototype.hurtEffectWay, target.prototype.hurtEffectYoff);
        }
        return addedBuff;
    }

    /// <summary>
    /// Returns false when a shield absorbed the hit before triggers ran, and true once the full hit
    /// went through; the order of the steps below decides which buffs and triggers see the hit.
    /// </summary>
    public static bool Handle(BaseRole source, BaseRole target, string param, Vector3 point, Skill skill, int frameTriggerCnt, int triggerCnt, Damage damage, string effectid, bool playEffect = true, bool isDelay = false)
    {
        target.buffAgent.m_hurtEffectMgr.PlayEffect(target);
        bool hitEffectAddedBuff = DamageEvent.PlayHitEffect(source, target, skill, effectid, playEffect, frameTriggerCnt);
        bool hatredAdded = false;
        // Auto-retaliation applies only to the local player's role, without a
        // DisableEnemyAutoAttack buff, under touch input and not against traps. Hatred is added
        // here, and if there is no live hatred target the role moves toward the attacker: at once
        // when idle, otherwise as the next controller.
        if (source.transform != null && target.transform != null && target.m_isMe && target.buffAgent.GetBuffType(BuffBaseAgent.Type.DisableEnemyAutoAttack) == 0)
        {
            bool sourceIsNotTrap = true;
            if (source is TrapRole)
            {
                sourceIsNotTrap = false;
            }
            if (sourceIsNotTrap && RoleInput.IsTouchInput)
            {
                target.m_hartred.AddHatredWhenHurt(source, (float)damage.damage);
                // Marks hatred as already counted so it is not added a second time further down.
                hatredAdded = true;
                BaseRole hatredTarget = target.m_hartred.GetTarget();
                if (hatredTarget == null || (hatredTarget != null && !hatredTarget.afterCreateAndAlive))
                {
                    if (target.baseController.controller.GetCurStateName() == "主角待机")
                    {
                        ObjectHelp.LookAt(target.baseController.transform, source.transform.position);
                        target.baseController.controller.SetController("移动", new object[]
                        {
                            source.transform.position,
                            false
                        });
                    }
                    else
                    {
                        target.baseController.controller.SetNextController("移动", new object[]
                        {
                            source.transform.position,
                            false
                        });
                    }
                }
            }
        }
        // Both roles get the same last-battle time, even when a shield then absorbs the hit.
        source.m_lastBattleTime = (target.m_lastBattleTime = MainTime.instance.timePass);
        target.buffAgent.m_noDamageBuffsMgr.ResetAllNoDamageBuffs();
        // A shield with remaining block times stops the hit completely: no HP loss, triggers,
        // number or life steal.
        if (target.buffAgent.m_baseShieldMgr.HasShildTimes())
        {
            return false;
        }
        // A vampire protection pool or a shield value still goes through DecreaseHp, but the rest
        // of the hit (triggers, buffs, the damage number and life steal) is skipped.
        if (target.buffAgent.m_vampireProtectHP.HasProtectHP() || target.buffAgent.m_baseShieldMgr.HasShildValue())
        {
            target.DecreaseHp(damage, isDelay);
            return false;
        }
        source.buffAgent.m_skillTriggerMgr.OnSelfDamageTrigger(source, target, skill, frameTriggerCnt);
        if (damage.isCritical)
        {
            source.buffAgent.m_skillTriggerMgr.OnBaojiDamageTrigger(source, target, skill, frameTriggerCnt);
        }
        if (source.buffAgent.m_triggerBuffs.GetTargetTriggerBuffsCnt() > 0)
        {
            source.buffAgent.m_triggerBuffs.DoTargetTriggerBuffs(target, skill);
        }
        source.buffAgent.m_stampTriggerMgr.DoTargetTriggerBuffs(target, skill);
        // BeHitBuff receives false when the damage effect table already added buffs.
        target.BeHitBuff(!hitEffectAddedBuff);
        // Every damage buff listed on the skill prototype is created from the skill and added to
        // the target; ids that yield no buff are skipped.
        if (skill != null && skill.skillPrototype.damageBuffs.Count != 0)
        {
            foreach (string buffId in skill.skillPrototype.damageBuffs)
            {
                Buff buff = MainThread.instance.buffManager.CreateBuff(buffId, skill);
                if (buff != null)
                {
                    target.buffAgent.AddBuffTemp(buff, source);
                }
            }
        }
        target.DecreaseHp(damage, isDelay);
        // The floating number is hidden for NPC-versus-NPC hits in MOBA levels and for a
        // SceneAgumentation hitting an NPC. Otherwise it is shown when the target's title anchor
        // is on screen and the GM flag allows it, with critical taking precedence over break
        // (isDestory) when picking the style.
        if ((!LevelLogicManage.instance.IsMobaLevel() || !(source is Npc) || !(target is Npc)) && (!(source is SceneAgumentation) || !(target is Npc)) && target.damageNumTitle != null && HudManager.WorldOnScreen(target.damageNumTitle.position) && ComGMTest.s_effectHitUI)
        {
            HudManager.DamageType damageType = HudManager.DamageType.putou;
            if (damage.isCritical)
            {
                damageType = HudManager.DamageType.baoji;
            }
            else if (damage.isDestory)
            {
                damageType = HudManager.DamageType.poji;
            }
            HudManager.Damage(target, source.damageNumTitle, damage.damage, damageType, target.IsPlayerOrFriend());
        }
        if (!hatredAdded)
        {
            target.m_hartred.AddHatredWhenHurt(source, (float)damage.damage);
        }
        target.buffAgent.m_skillTriggerMgr.OnTargetDamageTrigger(target, source, skill, frameTriggerCnt);
        if (damage.isCritical)
        {
            target.buffAgent.m_skillTriggerMgr.OnTargetBaojiDamageTrigger(target, source, skill, frameTriggerCnt);
        }
        target.buffAgent.AddDamageTimeSpecailHandling();
        // Life steal and the attribute skill run once per event, on the first trigger: both
        // counters must be 0.
        if (triggerCnt == 0 && frameTriggerCnt == 0)
        {
            // The rate is attribute 13 plus the skill's vampire bonus, scaled by the role or
            // non-role multiplier. For example, a rate of 0.1 on 250 damage heals 25; on 5 damage
            // the 0.5 truncates to 0 and is raised to 1.
            float vampireRate = source.m_attriAgent.GetRoleAttribute(13, true) + source.buffAgent.m_changeAttributeMgr.GetSkillVampire(skill);
            if (source is Role)
            {
                vampireRate *= ConfigBattle.instance.m_roleVampireMul;
            }
            else
            {
                vampireRate *= ConfigBattle.instance.m_otherRoleVampireMul;
            }
            if (vampireRate > 0f)
            {
                int healHp = (int)(vampireRate * (float)damage.damage);
                if (healHp <= 0)
                {
                    healHp = 1;
                }
                source.AddHp(healHp);
                // Healing that leaves the source at or above max HP also adds the healed amount to
                // its vampire protection pool, which the check near the top of Handle reads when
                // this role is hit later.
                if (source.hp >= source.max_hp)
                {
                    source.buffAgent.m_vampireProtectHP.AddProtectHP(healHp);
                }
                if (healHp > 0 && source.damageNumTitle != null && HudManager.WorldOnScreen(source.damageNumTitle.position))
                {
                    HudManager.Damage(source, null, healHp, HudManager.DamageType.addBlood, source.IsPlayerOrFriend());
                }
            }
            if (source.skillAgent != null && source.skillAgent.attributeSkill != null)
            {
                source.skillAgent.attributeSkill.PlaySkill(source, target, skill);
            }
        }
        return true;
    }

    /// <summary>
    /// Reflects part of the damage back to the attacker, using attribute 16 for magic skills and 15
    /// otherwise. For example, 200 damage at a rate of 0.1 reflects 20; a result that truncates to
    /// 0 is raised to 1, then everything is capped at (attribute 1 + attribute 3) times
    /// m_reboundMaxRate. Damage with no skill reflects nothing.
    /// </summary>
    private void ReboundDamage(BaseRole source, BaseRole target, Damage damage)
    {
        if (damage.skill == null)
        {
            return;
        }
        bool isMagicDamage = damage.skill.isMagicDamage;
        float reboundRate = 0f;
        if (isMagicDamage)
        {
            reboundRate = target.m_attriAgent.GetRoleAttribute(16, true);
        }
        else
        {
            reboundRate = target.m_attriAgent.GetRoleAttribute(15, true);
        }
        if (reboundRate > 0f)
        {
            int reboundHp = (int)((float)damage.damage * reboundRate);
            if (reboundHp <= 0)
            {
                reboundHp = 1;
            }
            int maxReboundHp = (int)((float)(target.m_attriAgent.GetRoleAttribute(1, true) + target.m_attriAgent.GetRoleAttribute(3, true)) * ConfigBattle.instance.m_reboundMaxRate);
            if (reboundHp > maxReboundHp)
            {
                reboundHp = maxReboundHp;
            }
            Damage reboundDamage = new Damage(target, reboundHp, false, false, null);
            source.DecreaseHp(reboundDamage, false);
            if (source.damageNumTitle != null && HudManager.WorldOnScreen(target.damageNumTitle.position))
            {
                HudManager.DamageType damageType = HudManager.DamageType.putou;
                HudManager.Damage(source, target.damageNumTitle, reboundDamage.damage, damageType, source.IsPlayerOrFriend());
            }
        }
    }

    /// <summary>
    /// Config is damage multiplier | effect id | ignore-NoDamage flag | delay type. A bad
    /// multiplier logs an error and fails creation; the other fields default to null or 0.
    /// </summary>
    public override bool OnCreate(string para)
    {
        string[] array = para.Split(new char[]
        {
            '|'
        });
        if (!float.TryParse(array[0], out this.m_damageFix))
        {
            base.LogEventError(string.Empty);
            return false;
        }
        if (array.Length >= 2)
        {
            this.m_effectid = array[1];
            if (array.Length < 3 || !int.TryParse(array[2], out this.m_isIgnoreWudi))
            {
                this.m_isIgnoreWudi = 0;
            }
        }
        else
        {
            this.m_effectid = null;
        }
        if (array.Length < 4 || !int.TryParse(array[3], out this.m_delayType))
        {
            this.m_delayType = 0;
        }
        return true;
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        if (target == null || target.transform == null || target.buffAgent == null)
        {
            return false;
        }
        // A NoDamage buff blocks the hit unless this event is configured to ignore it.
        if (target.buffAgent.GetBuffType(BuffBaseAgent.Type.NoDamage) > 0 && !this.IsDamageIgnoreWudi())
        {
            return false;
        }
        Skill eventSkill = base.GetEventSkill();
        string damageStr;
        if (string.IsNullOrEmpty(this.m_effectid))
        {
            damageStr = eventSkill.skillPrototype.damageEffect;
        }
        else
        {
            damageStr = this.m_effectid;
        }
        Damage damage = eventSkill.SkillDamage(this.m_damageFix, target);
        bool isDelay = false;
        // Delay type 1 only banks the damage in the target's pool and plays the hit effect; no HP
        // is lost now.
        if (this.m_delayType == 1)
        {
            target.m_hartred.AddDelayDamage((float)damage.damage);
            DamageEvent.PlayHitEffect(source, target, eventSkill, damageStr, true, this.m_frameTriggerCnt);
            return true;
        }
        // Delay type 2 empties the pool into one hit with no skill, raised to 1 when the pool is
        // empty; for example, banked hits of 120 and 80 land together as 200.
        if (this.m_delayType == 2)
        {
            int delayDamage = (int)target.m_hartred.GetDelayDamage();
            target.m_hartred.SetDelayDamage(0f);
            if (delayDamage == 0)
            {
                delayDamage = 1;
            }
            damage = new Damage(target, delayDamage, false, false, null);
            isDelay = true;
        }
        // An absorbed hit still counts as handled, so true is returned.
        if (!DamageEvent.Handle(source, target, param, point, eventSkill, this.m_frameTriggerCnt, this.m_triggerCnt, damage, damageStr, true, isDelay))
        {
            return true;
        }
        this.ReboundDamage(source, target, damage);
        if (!string.IsNullOrEmpty(this.prototype.lable))
        {
            source.buffAgent.m_damageLabelTriggerMgr.TryTrigger(source, target, this.prototype.lable);
        }
        // Camera shake and vibration play only when the local player's role is hit and the level
        // wants shaking.
        if (LevelLogicManage.instance.m_curlogic != null && LevelLogicManage.instance.IsNeedPlayShakeEffect() && target.m_isMe)
        {
            MainThread.instance.nguiManager.battleAgent.PlayShakeAni();
            VibrateEvent.PlayVibrate(null, RoleBattleRes.fx_shake2_role, -1f);
        }
        return true;
    }

    public override bool IsDamage()
    {
        return true;
    }

    public override bool IsDamageIgnoreWudi()
    {
        return this.m_isIgnoreWudi == 1;
    }
}
