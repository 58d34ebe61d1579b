/*
 * Per-role skill hub that owns the normal-attack combo, the active skills, the extra skills and,
 * for Role instances only, the attribute-skill procs. It also owns an AI logic object chosen by
 * whether the role is the local player and by the input mode. Skill requests go through
 * ImplEffectSkill, which turns a target into a ground point, and then ImplEffectSkillBySkillPoint,
 * which passes a condition string and parameters to the role's state controller. The playing skill
 * is stored through SetCurSkill; StopSkill hands it back to the combo sequence and stamps
 * m_lastAttackTime, which is what the common cooldown and combo window are measured from. Update
 * must run every frame to advance skills and refresh the combo once its window lapses.
 */
using System;
using UnityEngine;

public class SkillBaseAgent
{
	public SkillImplSkill skillImpl;
	public SkillImplAttack attackImpl;
	public SkillImplExtraSkill extraSkillImpl;
	public SkillAttributeManage attributeSkill;
	private SkillLogicBase m_logic;
	private BaseRole m_curSkillTarget;
	private BaseRole m_lastSkillTarget;
	protected BaseRole m_role;
	private float m_commonCD;
	private Skill m_skill;
	private bool m_needRefreshAttack = true;
	
	/// <summary>
	/// One shared target filter used by every IsCanAttack call.
	/// </summary>
	private static SkillEffectTarget s_effectTarget = new SkillEffectTarget("1");

	public BaseRole LastSkillTarget {
		get {
			return this.m_lastSkillTarget;
		}
	}

	/// <summary>
	/// Sets m_role before InitLogic, because InitLogic reads the role; the agent is also registered
	/// on the role model here. The common cooldown is the first entry of the prototype's array and
	/// stays 0 when that array is empty.
	/// </summary>
	public static void Create (BaseRole role)
	{
		SkillBaseAgent skillBaseAgent = new SkillBaseAgent ();
		skillBaseAgent.attackImpl = new SkillImplAttack (role);
		skillBaseAgent.skillImpl = new SkillImplSkill (role);
		skillBaseAgent.extraSkillImpl = new SkillImplExtraSkill (role);
		if (role is Role) {
			skillBaseAgent.attributeSkill = new SkillAttributeManage (role);
		}
		role.m_roleModel.skillAgent = skillBaseAgent;
		skillBaseAgent.m_role = role;
		if (role.prototype.m_commonCD.Length >= 1) {
			skillBaseAgent.m_commonCD = role.prototype.m_commonCD [0];
		}
		skillBaseAgent.InitLogic ();
	}

	/// <summary>
	/// Touch input on the local role uses SkillLogicRole, other input on the local role uses the
	/// joystick variant, and every other role uses the base logic. m_isMeTeam is true when the
	/// role's summoner data is the game's own summoner.
	/// </summary>
	public void InitLogic ()
	{
		if (this.m_role.m_isMe) {
			if (RoleInput.IsTouchInput) {
				this.m_logic = new SkillLogicRole ();
			} else {
				this.m_logic = new SkillJoyStickAgent ();
			}
		} else {
			this.m_logic = new SkillLogicBase ();
		}
		this.m_logic.m_role = this.m_role;
		this.m_logic.m_skillAgent = this;
		this.m_logic.m_isMeTeam = (this.m_role.summonerData == GameData.instance.summoner);
	}

	public bool SkillEffecting ()
	{
		return this.m_skill != null;
	}

	/// <summary>
	/// Logic seconds elapsed since the logic last recorded an attack or a skill stop.
	/// </summary>
	public float GetLastTimePass ()
	{
		return MainTime.instance.logicTimePass - this.m_logic.m_lastAttackTime;
	}

	public bool IsNormalAttack ()
	{
		return this.m_skill != null && this.m_skill.m_isNormalSkill;
	}

	public bool AttackAI ()
	{

		if (PlotManager.IsPlaying) {
			return false;
		}
		return this.m_logic.AttackAI ();
	}

	public void UseNormalSkill (BaseRole target = null)
	{
		this.ForceSkill (this.attackImpl.GetCurAttack ());
	}

	/// <summary>
	/// Builds the skill at stage 1 and logs and returns if the id has no prototype. With checkMp,
	/// it refuses and shows a hint when the consumeMp cost, truncated to int, exceeds the role's
	/// m_mp. By default the controller is changed by force, so the skill interrupts the current
	/// state.
	/// </summary>
	public void ForceSkill (string skillid, BaseRole target = null, Skill triggerSkill = null, bool force = true, bool checkMp = false, Skill firstSkill = null)
	{
		Skill skill = new Skill (this.m_role, MainThread.instance.skillManager.GetSkillPrototype (skillid, 1));
		if (skill.skillPrototype == null) {
			Debuger.LogError ("缺少技能id:" + skillid);
			return;
		}
		if (checkMp && (int)skill.skillPrototype.consumeMp > this.m_role.m_mp) {
			MainThread.instance.nguiManager.hintPanel.ShowHint (StrUtil.GetStr ("怒气不够"), 0f);
			return;
		}
		skill.m_triggerSkill = triggerSkill;
		skill.firstSkill = firstSkill;
		this.ImplEffectSkill (skill, target, force, false);
		skill.SetCanUseTargetPointBySkill (triggerSkill);
	}

	public void ForceSkill (Skill skill)
	{
		this.ImplEffectSkill (skill, null, true, false);
	}

	/// <summary>
	/// Same checks as ForceSkill, but it casts at a given world position and stage instead of at a
	/// target.
	/// </summary>
	public void ForceSkillBySkillPoint (string skillid, Vector3 position, Skill triggerSkill = null, int stage = 1, bool force = true, bool checkMp = false, Skill firstSkill = null)
	{
		Skill skill = new Skill (this.m_role, MainThread.instance.skillManager.GetSkillPrototype (skillid, stage));
		if (skill.skillPrototype == null) {
			Debuger.LogError ("缺少技能id:" + skillid);
			return;
		}
		if (checkMp && (int)skill.skillPrototype.consumeMp > this.m_role.m_mp) {
			MainThread.instance.nguiManager.hintPanel.ShowHint (StrUtil.GetStr ("怒气不够"), 0f);
			return;
		}
		skill.m_triggerSkill = triggerSkill;
		skill.firstSkill = firstSkill;
		this.ImplEffectSkillBySkillPoint (skill, position, force, false);
		skill.SetCanUseTargetPointBySkill (triggerSkill);
	}

	public bool EffectSkill (Skill skill, BaseRole target = null)
	{
		return this.ImplEffectSkill (skill, target, false, false);
	}

	/// <summary>
	/// Chains the combo: it only acts when the given skill is the current attack and has finished
	/// all its events, then forces the next attack in the sequence.
	/// </summary>
	public bool EffectNextNormalSkill (Skill skill, BaseRole target = null)
	{
		if (skill == this.attackImpl.GetCurAttack () && skill.isFinishAllEvents) {
			Skill nextAttack = this.attackImpl.GetNextAttack ();
			return this.ImplEffectSkill (nextAttack, target, true, false);
		}
		return false;
	}

	/// <summary>
	/// Derives the cast point from the target. For an active skill aimed at a Target-type point,
	/// the point is flattened to the caster's height and clamped to the range tip's limits. For
	/// example, with tipDistance 5 and a target 8 away, the point is moved to 5 along the same
	/// direction. Below minLimit, the point is pushed out to minLimit along that direction, or
	/// straight ahead when forwardIfMinLimit is set. That case gets an extra 0.2 lift on top of the
	/// 0.2 every point gets. With no target, the point is the caster's own position.
	/// </summary>
	public bool ImplEffectSkill (Skill skill, BaseRole target = null, bool force = false, bool isUIClick = false)
	{
		Vector3 skillPoint;
		if (target != null) {
			skillPoint = target.transform.position;
			if (skill.m_isActiveSkill && skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Target) {
				Vector3 position = this.m_role.transform.position;
				skillPoint.y = position.y;
				float distance = Vector3.Distance (skillPoint, position);
				if (distance > skill.skillPrototype.tipDistance) {
					skillPoint = position + (skillPoint - position).normalized * skill.skillPrototype.tipDistance;
				} else if (distance < skill.skillPrototype.m_rangetip.minLimit) {
					if (!skill.skillPrototype.m_rangetip.forwardIfMinLimit) {
						skillPoint = position + (skillPoint - position).normalized * skill.skillPrototype.m_rangetip.minLimit;
					} else {
						skillPoint = position + this.m_role.transform.forward * skill.skillPrototype.m_rangetip.minLimit;
					}
				}
				skillPoint += new Vector3 (0f, 0.2f, 0f);
			}
		} else {
			skillPoint = this.m_role.transform.position;
		}
		skillPoint.y += 0.2f;
		bool result = this.ImplEffectSkillBySkillPoint (skill, skillPoint, force, isUIClick);
		// The role turns to face the target only on success and only when it can rotate.
		if (result && target != null && target.transform != null && this.m_role.IsCanRotate ()) {
			ObjectHelp.LookAt (this.m_role.transform, target.transform.position);
		}
		// Both target fields are overwritten even when the request fails or the target is null.
		this.m_curSkillTarget = target;
		this.m_lastSkillTarget = target;
		return result;
	}

	/// <summary>
	/// A UI click on a skill with a range tip under touch input only enters the preparing state, so
	/// the player can aim. Under joystick input, an aim point is chosen instead: one unit ahead for
	/// sector or line skills while the stick is held, otherwise the auto target (and the role turns
	/// to it). Failing that, a Target-type skill aims 6 units ahead and any other skill aims at the
	/// role itself. Any other call attacks at the given point.
	/// </summary>
	public bool ImplEffectSkillBySkillPoint (Skill skill, Vector3 skillPoint, bool force = false, bool isUIClick = false)
	{
		bool result = false;
		string condition;
		object[] param;
		if (isUIClick && skill.skillPrototype.m_rangetip.pointType != SkillRangeTip.PointType.NONE) {
			if (RoleInput.IsTouchInput) {
				condition = "技能准备";
				param = new object[]{ skill };
			} else {
				Vector3 position;
				SkillRangeTip.PointType pointType = skill.skillPrototype.m_rangetip.pointType;
				if (Joystick.instance.IsHolding && (pointType == SkillRangeTip.PointType.Sector || pointType == SkillRangeTip.PointType.Line)) {
					position = this.m_role.transform.position + this.m_role.transform.forward;
				} else {
					BaseRole autoTarget = SkillPrepareController.GetAutoTarget (this.m_role, skill);
					if (autoTarget != null) {
						position = autoTarget.transform.position;
						ObjectHelp.LookAt (this.m_role.transform, position);
					} else if (pointType == SkillRangeTip.PointType.Target) {
						position = this.m_role.transform.position + this.m_role.transform.forward * 6f + new Vector3 (0f, 0.2f, 0f);
					} else {
						position = this.m_role.transform.position;
					}
				}
				condition = "攻击";
				param = new object[]{ skill, position };
			}
		} else {
			condition = "攻击";
			param = new object[]{ skill, skillPoint };
		}
		if (skill == null) {
			return false;
		}
		// TWICE-type skills skip the controller and play at skillPoint directly, always reporting
		// success; the UI-chosen aim position is not used for them.
		if (skill.skillPrototype.jinengType == SkillPrototype.SkillType.TWICE) {
			skill.PlayByTwice (skillPoint);
			return true;
		}
		// A forced change always reports success; otherwise the controller's answer decides.
		if (force) {
			this.m_role.baseController.controller.ForceChangeController (condition, param);
			result = true;
		} else {
			result = this.m_role.baseController.controller.SetController (condition, param);
		}
		return result;
	}

	/// <summary>
	/// Hands the stopped skill back to the combo sequence and sets the refresh flag so Update can
	/// re-evaluate the sequence. The attack time is stamped even when no skill was playing, which
	/// restarts both the common cooldown and the combo window.
	/// </summary>
	public void StopSkill ()
	{
		if (this.m_skill != null) {
			this.attackImpl.SetNextAttack (this.m_skill);
			this.m_needRefreshAttack = true;
			this.m_skill.Stop ();
			this.m_skill = null;
		}
		this.m_logic.m_lastAttackTime = MainTime.instance.logicTimePass;
		this.m_curSkillTarget = null;
	}

	public void SetCurSkill (Skill skill)
	{
		this.m_skill = skill;
	}

	public Skill GetCurSkill ()
	{
		return this.m_skill;
	}

	public void ResetSkill ()
	{
		foreach (Skill skill in this.skillImpl.skills) {
			skill.ResetCD ();
		}
	}

	/// <summary>
	/// Keeps the current target while it is still attackable within the next attack's angle and
	/// distance, and otherwise looks for a new one automatically. It returns null when the chosen
	/// target has the ImmuneNormalAttack buff.
	/// </summary>
	public BaseRole GetTargetByCombo ()
	{
		Skill nextAttack = this.attackImpl.GetNextAttack ();
		if (nextAttack == null) {
			return null;
		}
		float angle;
		float distance;
		JoyStickController.GetNormalAttackRange (nextAttack, out angle, out distance);
		if (!this.IsCanAttack (this.m_curSkillTarget, angle, distance)) {
			this.m_curSkillTarget = this.FindTargetByAuto (angle, distance);
		}		
		if (this.m_curSkillTarget != null && this.m_curSkillTarget.buffAgent.GetBuffType (BuffBaseAgent.Type.ImmuneNormalAttack) == 0) {
			return this.m_curSkillTarget;
		}
		return null;
	}

	/// <summary>
	/// Null while no skill with a prototype is playing. If no target is held, one is searched with
	/// the skill's attack angle and distance; a target in a battle team is swapped for that team's
	/// current role.
	/// </summary>
	public BaseRole GetCurSkillTarget ()
	{
		if (this.m_skill == null || this.m_skill.skillPrototype == null) {
			return null;
		}
		if (this.m_curSkillTarget == null) {
			float attackAngle = this.m_skill.skillPrototype.attackAngle;
			float attackDistance = this.m_skill.skillPrototype.attackDistance;
			this.m_curSkillTarget = this.FindTargetByAuto (attackAngle, attackDistance);
			if (this.m_curSkillTarget == null) {
				return null;
			}
		}
		if (this.m_curSkillTarget.m_battleTeam != null) {
			return this.m_curSkillTarget.m_battleTeam.GetCurRole ();
		}
		return this.m_curSkillTarget;
	}

	/// <summary>
	/// The target must pass the shape test and also have a controller that can currently take
	/// events.
	/// </summary>
	public bool IsCanAttack (BaseRole target, float angle, float distance)
	{
		if (SkillEffectShape.IsTarget (this.m_role, target, angle, distance, s_effectTarget, Vector3.zero)) {
			return target.baseController.CtrlCanBeEvent();
		}
		return false;
	}

	/// <summary>
	/// With m_lastAttackTime 10 and m_commonCD 1.5, this turns true once logic time reaches 11.5.
	/// </summary>
	public bool IsCanEffectByCommonCD ()
	{
		return MainTime.instance.logicTimePass >= this.m_logic.m_lastAttackTime + this.m_commonCD;
	}

	/// <summary>
	/// Throttles AI decisions to one every 0.1 s of real time, regardless of the logic clock; each
	/// success moves the window forward.
	/// </summary>
	public bool AIInterval ()
	{
		if (Time.realtimeSinceStartup >= this.m_logic.m_aiInterval + 0.1f) {
			this.m_logic.m_aiInterval = Time.realtimeSinceStartup;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Zeroing the stamp makes the next AIInterval call pass at once.
	/// </summary>
	public void ResetAIInterval ()
	{
		this.m_logic.m_aiInterval = 0f;
	}

	public BaseRole FindTargetByAuto (float angle, float distance)
	{
		return this.m_logic.FindTargetByAuto (angle, distance);
	}

	public void FireSkill (string id, BaseRole target = null)
	{
		Skill skill = MainThread.instance.skillManager.CreateSkill (this.m_role, id, 1);
		if (skill != null) {
			this.EffectSkill (skill, target);
		}
	}

	/// <summary>
	/// Range of the first attack in the current sequence; it falls back to the attack with id 0,
	/// then to 4.9.
	/// </summary>
	public float nextAttackDistance {
		get {
			Skill firstAttack = this.attackImpl.GetFirstAttack ();
			if (firstAttack == null) {
				firstAttack = this.attackImpl.GetSkillById (0);
				if (firstAttack == null) {
					return 4.9f;
				}
			}
			return firstAttack.skillPrototype.attackDistance;
		}
	}

	/// <summary>
	/// Unlike the distance, there is no fallback to the attack with id 0 here: with no first attack
	/// the angle is 16.
	/// </summary>
	public float nextAttackAngle {
		get {
			Skill firstAttack = this.attackImpl.GetFirstAttack ();
			if (firstAttack == null) {
				return 16f;
			}
			return firstAttack.skillPrototype.attackAngle;
		}
	}

	public float firstAttackDistance {
		get {
			Skill skillById = this.attackImpl.GetSkillById (0);
			if (skillById == null) {
				return 4.9f;
			}
			return skillById.skillPrototype.attackDistance;
		}
	}

	public float firstAttackAngle {
		get {
			Skill skillById = this.attackImpl.GetSkillById (0);
			if (skillById == null) {
				return 16f;
			}
			return skillById.skillPrototype.attackAngle;
		}
	}

	/// <summary>
	/// The attribute procs advance first, then the playing skill. When no skill is playing after a
	/// stop, the combo sequence is rebuilt once the combo window has passed or no current attack
	/// exists. Until then the flag stays set and the check repeats each frame. It returns false
	/// once the role's transform is gone, and true when the agent has no role.
	/// </summary>
	public bool Update ()
	{
		if (this.m_role == null) {
			return true;
		}
		if (this.attributeSkill != null) {
			this.attributeSkill.Update ();
		}
		if (this.m_skill != null) {
			this.m_skill.Update ();
		} else if (this.m_needRefreshAttack) {
			if (this.attackImpl == null) {
				return true;
			}
			if (!this.attackImpl.IsComboTime (MainTime.instance.logicTimePass - this.m_logic.m_lastAttackTime) || this.attackImpl.GetCurAttack () == null) {
				this.attackImpl.RefreshAttackNextSeq ();
				this.m_needRefreshAttack = false;
			}
		}
		return this.m_role.transform != null;
	}

	// The active skills in force before each replacement, oldest first.
	private System.Collections.Generic.List<Skill[]> m_skillReplaces = new System.Collections.Generic.List<Skill[]> ();

	/// <summary>
	/// Replaces the active skills in slot order by the skills named (at the level of the skill
	/// they replace); an id that names no skill leaves its slot as it is (SetSkill fails). Undone by
	/// PopSkillReplaceByIndex.
	/// </summary>
	public void PushSkillReplace (string[] skillIds)
	{
		Skill[] skills = this.skillImpl.skills;
		// The snapshot is a copy of the array only, so it shares the same Skill objects; it is
		// taken before SetSkill changes any slot.
		this.m_skillReplaces.Add ((Skill[])skills.Clone ());
		for (int i = 0; i < skillIds.Length && i < skills.Length; i++) {
			Skill old = skills [i];
			// The new skill keeps the stage and level of the skill it replaces; an empty slot gets
			// the default stage and level 1.
			int stage = old != null ? old.skillPrototype.stage : SkillPrototype.STAGE_DEFAULT;
			this.skillImpl.SetSkill (i, skillIds [i], old != null ? old.skillLevel : 1, stage);
		}
	}

	/// <summary>
	/// Number of skill replacements in force.
	/// </summary>
	public int GetSkillPrototypeCount ()
	{
		return this.m_skillReplaces.Count;
	}

	/// <summary>
	/// Takes back the index-th replacement (from 1; the newest when index is
	/// GetSkillPrototypeCount()); nothing when there is none. The newest one gives the skills it
	/// replaced back; an older one hands them on to the replacement made after it.
	/// </summary>
	public void PopSkillReplaceByIndex (int index)
	{
		if (index < 1 || index > this.m_skillReplaces.Count) {
			return;
		}
		// Example with snapshots [S0, S1, S2] from three pushes. Index 3 restores S2 to the skill
		// slots and drops it. Index 2 stores S1 over S2 and removes S1's slot, leaving [S0, S1],
		// so a later pop of the newest still restores the skills from before the removed
		// replacement.
		if (index == this.m_skillReplaces.Count) {
			this.skillImpl.skills = this.m_skillReplaces [index - 1];
		} else {
			this.m_skillReplaces [index] = this.m_skillReplaces [index - 1];
		}
		this.m_skillReplaces.RemoveAt (index - 1);
	}
}
