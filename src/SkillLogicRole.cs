/*
 * Own-role logic: when IsMeAddNoAutoPlay holds, a normal-attack-only loop runs; otherwise the base
 * AI runs.
 */
using System;
using UnityEngine;

public class SkillLogicRole : SkillLogicBase
{
	public override bool AttackAI ()
	{
		if (this.m_role.IsMeAddNoAutoPlay ()) {
			return this.AttackAIByMe ();
		}
		return base.AttackAI ();
	}

	private bool AttackAIByMe ()
	{
		if (!this.m_skillAgent.AIInterval ()) {
			return false;
		}
		if (this.m_skillAgent.SkillEffecting ()) {
			return false;
		}
		if (!this.m_role.baseController.CtrlCanAttack ()) {
			return false;
		}
		Skill curAttack = this.m_skillAgent.attackImpl.GetCurAttack ();
		// With no current attack the sequence is restarted and the held target dropped; the attack
		// waits for a later call.
		if (curAttack == null) {
			this.m_curCanAttackTarget = null;
			this.m_skillAgent.attackImpl.InitAttackSeq ();
			return false;
		}
		// The held target is kept while it is attackable and not a prop; otherwise a new one is
		// searched, and props are refused while the go arrow is shown.
		if (!this.m_skillAgent.IsCanAttack (this.m_curCanAttackTarget, curAttack.skillPrototype.attackAngle, curAttack.skillPrototype.attackDistance) || this.m_curCanAttackTarget.IsProp ()) {
			this.m_curCanAttackTarget = this.FindTargetByAuto (curAttack.skillPrototype.attackAngle, curAttack.skillPrototype.attackDistance);
            if (HudManager.IsGoArrowActive() && m_curCanAttackTarget != null && m_curCanAttackTarget.IsProp())
            {
                m_curCanAttackTarget = null;
            }
		}
		// The common cooldown is checked after the target refresh, so the target keeps being
		// tracked during the cooldown.
		if (!this.m_skillAgent.IsCanEffectByCommonCD ()) {
			return false;
		}
		BaseRole curCanAttackTarget = this.m_curCanAttackTarget;
		if (curCanAttackTarget != null && curCanAttackTarget.buffAgent.GetBuffType (BuffBaseAgent.Type.ImmuneNormalAttack) == 0) {
			this.m_skillAgent.EffectSkill (curAttack, curCanAttackTarget);
			return true;
		}
		return false;
	}
}
