/*
 * Automatic attack decisions and target finding for a role. The agent calls AttackAI each time the
 * role may act; it passes through the common cooldown, the 0.1 s throttle and a busy check, then
 * tries an active skill before falling back to the current normal attack. Roles on the player's
 * own team search all roles for a target, while others use only their hatred target.
 * m_lastAttackTime and m_aiInterval are written by the agent, and subclasses reuse
 * m_curCanAttackTarget.
 */
using System;
using UnityEngine;

public class SkillLogicBase
{
	protected BaseRole m_curCanAttackTarget;
	public float m_lastAttackTime;
	public float m_aiInterval;
	public BaseRole m_role;
	public SkillBaseAgent m_skillAgent;
	private float m_lastSkillTime;
	/// <summary>
	/// Random spacing between AI active-skill uses, rerolled within the configured range each time
	/// a skill is chosen.
	/// </summary>
	private float m_useSkillCD;
	public bool m_isMeTeam;

	/// <summary>
	/// The whole role list is scanned, keeping the latest attackable candidate for which any of
	/// these holds: it is nearer, it has fewer ImmuneNormalAttack buffs, or it is not a prop while
	/// the current pick is. Without touch input, the nearest attackable Role in a battle team wins
	/// instead.
	/// </summary>
	public BaseRole FindTargetByAuto (float angle, float distance)
	{
		if (this.m_isMeTeam) {
			BaseRole baseRole = null;
			BaseRole teamTarget = null;
			float nearestTeamDistance = float.MaxValue;
			float nearestDistance = float.MaxValue;
			foreach (BaseRole candidate in MainThread.instance.roleManager.GetRoles()) {
                // While the controller is in the state named by this string, narrower angles are
                // widened to 45 degrees.
                if (m_role.baseController.controller.GetCurStateName() == "跟随主人" && angle < 45f) {
					angle = 45f;
				}
				if (this.m_skillAgent.IsCanAttack (candidate, angle, distance)) {
					float roleDistance = ObjectHelp.GetRoleDistance (this.m_role.transform.position, candidate.transform.position);
					if (baseRole == null || nearestDistance > roleDistance || candidate.buffAgent.GetBuffType (BuffBaseAgent.Type.ImmuneNormalAttack) < baseRole.buffAgent.GetBuffType (BuffBaseAgent.Type.ImmuneNormalAttack) || (baseRole.IsProp () && !candidate.IsProp ())) {
						nearestDistance = roleDistance;
						baseRole = candidate;
					}
					if (!RoleInput.IsTouchInput && candidate.m_battleTeam != null && candidate is Role && roleDistance < nearestTeamDistance) {
						nearestTeamDistance = roleDistance;
						teamTarget = candidate;
					}
				}
			}
			if (teamTarget != null) {
				baseRole = teamTarget;
			}
			return baseRole;
		}
		// Roles outside the player's own team only consider their hatred target, and return it
		// only if it is attackable with the given angle and distance.
		BaseRole target = this.m_role.m_hartred.GetTarget ();
		if (target == null || this.m_role.m_roleModel == null || this.m_role.transform == null) {
			return null;
		}
		if (this.m_skillAgent.IsCanAttack (target, angle, distance)) {
			return target;
		}
		return null;
	}

	public virtual bool AttackAI ()
	{
		if (!this.m_skillAgent.IsCanEffectByCommonCD ()) {
			return false;
		}
		if (!this.m_skillAgent.AIInterval ()) {
			return false;
		}
		// While an active skill plays, the skill-use spacing keeps restarting, so it effectively
		// counts from when that skill ends.
		if (this.m_skillAgent.SkillEffecting ()) {
			if (this.m_skillAgent.GetCurSkill ().m_isActiveSkill) {
				this.m_lastSkillTime = MainTime.instance.logicTimePass;
			}
			return false;
		}
		BaseRole target = this.m_role.m_hartred.GetTarget ();
		if (target == null && !this.m_role.m_isMe) {
			return false;
		}
		Skill skill = null;
		if (this.m_role.baseController.CtrlCanSkill () && MainTime.instance.logicTimePass - this.m_lastSkillTime > this.m_useSkillCD && target != null && !target.IsProp ()) {
			float targetDistance = ObjectHelp.GetRoleDistance (this.m_role.transform.position, target.transform.position) - target.m_beHitDistance;
			float pickedCD = 100000f;
			Skill[] skills = this.m_skillAgent.skillImpl.skills;
			if (skills.Length != 0) {
				// Starting at a random slot spreads the choice among the skills. The first usable
				// skill is taken because its m_stopTime is below 100000; after that, a later skill
				// replaces it only if its m_stopTime is below the chosen skill's CD. Roles with
				// summoner data skip skills at level 0.
				int startIndex = UnityEngine.Random.Range (0, skills.Length);
				for (int i = 0; i < skills.Length; i++) {
					int index = (startIndex + i) % skills.Length;
					if (pickedCD > skills [index].m_stopTime && skills [index].Available) {
						if (this.m_role.summonerData != null && skills [index].skillLevel == 0)
							continue;
						if (this.m_skillAgent.IsCanAttack (target, skills [index].skillPrototype.attackAngle, skills [index].skillPrototype.attackDistance)) {
							skill = skills [index];
							pickedCD = skills [index].CD;
							this.m_useSkillCD = UnityEngine.Random.Range (ConfigBattleLocal.instance.AIUseSkillMinCD, ConfigBattleLocal.instance.AIUseSkillMaxCD);
						}
					}
				}
			}
		}
		// Fallback to the normal attack. Own-team roles search for a fresh target; other roles
		// give up unless their hatred target is attackable. Targets with the ImmuneNormalAttack
		// buff are never hit.
		if (skill == null && this.m_role.baseController.CtrlCanAttack ()) {
			Skill curAttack = this.m_skillAgent.attackImpl.GetCurAttack ();
			if (curAttack != null && curAttack.Available) {
				if (this.m_isMeTeam) {
					target = this.FindTargetByAuto (curAttack.skillPrototype.attackAngle, curAttack.skillPrototype.attackDistance);
				} else if (target == null || !this.m_skillAgent.IsCanAttack (target, curAttack.skillPrototype.attackAngle, curAttack.skillPrototype.attackDistance)) {
					return false;
				}
				if (target != null && target.buffAgent.GetBuffType (BuffBaseAgent.Type.ImmuneNormalAttack) == 0 && curAttack != null && this.m_role.baseController.CtrlCanAttack ()) {
					skill = curAttack;
				}
			}
		}
		if (skill != null) {
			this.m_skillAgent.EffectSkill (skill, target);
			return true;
		}
		return false;
	}
}
