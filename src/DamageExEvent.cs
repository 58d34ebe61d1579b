/*
 * Deals damage computed from extra attributes, kept short of a kill. The first field is parsed by
 * AttributeTextToValue into fix data, and its sum for the target becomes the damage. The result
 * goes through DamageEvent.Handle with the optional play-effect flag from the second field, where
 * only 1 turns effects on.
 */
using System;
using UnityEngine;

public class DamageExEvent : BaseEvent
{
    public const string NAME = "损血";

    public DamageExEvent()
    {
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        if (target == null || target.transform == null)
        {
            return false;
        }
        string[] array = param.Split(new char[]
        {
            '|'
        });
        if (target.buffAgent.GetBuffType(BuffBaseAgent.Type.NoDamage) > 0)
        {
            return false;
        }
        AttributeTextToValue.ExAttributesFixData exAttributesFixData = null;
        if (!AttributeTextToValue.TryPraseExAttributesFixData(array[0], out exAttributesFixData))
        {
            base.LogEventError(string.Empty);
            return false;
        }
        bool playEffect;
        int playEffectValue;
        if (array.Length < 2 || !int.TryParse(array[1], out playEffectValue))
        {
            playEffect = false;
        }
        else
        {
            playEffect = (playEffectValue == 1);
        }
        Skill eventSkill = base.GetEventSkill();
        string damageStr = eventSkill.skillPrototype.damageEffect;
        Damage damage = new Damage(source, (int)exAttributesFixData.GetExAttributesSumValue(target, true), false, false, base.GetEventSkill());
        // A target already at 0 HP takes nothing and the event reports failure.
        if (target.hp == 0)
        {
            return false;
        }
        // Damage is limited to HP minus 1; for example, 150 damage against 100 HP becomes 99.
        if (damage.damage >= target.hp - 1)
        {
            damage.damage = target.hp - 1;
        }
        DamageEvent.Handle(source, target, param, point, eventSkill, this.m_frameTriggerCnt, this.m_triggerCnt, damage, damageStr, playEffect, false);
        return true;
    }
}
