/*
 * Randomly triggers one of four extra attribute skills when a role lands a qualifying skill, and
 * runs those skills each frame. Each AttributeSkillImpl holds one attribute skill: the attribute
 * it reads for damage, the skill it plays and its own cooldown. PlaySkill reads four rate
 * attributes and keeps only the procs that are off cooldown with a positive rate. It makes one
 * roll to decide whether anything fires and a second, weighted roll to pick which proc fires.
 * Update must be called every frame so a playing proc skill advances and its cooldown restarts
 * once it ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillAttributeManage
{
	/// <summary>
	/// One proc: the attribute read into the damage value, the skill prototype id it plays and the
	/// cooldown in logic seconds, all bound to one role.
	/// </summary>
	public class AttributeSkillImpl
	{
		public int m_attributeID;

		public string m_skillId;

		public float m_cdTime;

		/// <summary>
		/// Set when the skill starts in ImplPlay and set again when it stops in SkillUpdate, so the
		/// cooldown counts from whichever of the two happened last.
		/// </summary>
		private float m_lastPlayTime;

		private Skill m_curSkill;

		private BaseRole m_role;

		public AttributeSkillImpl (BaseRole role)
		{
			this.m_role = role;
		}

		public void Init (int attriID, float cdTime, string skillId)
		{
			this.m_attributeID = attriID;
			this.m_cdTime = cdTime;
			this.m_skillId = skillId;
		}

		/// <summary>
		/// Compares against logic time, not real time. With a last play at 10 and m_cdTime 3, this
		/// is true until logic time reaches 13.
		/// </summary>
		public bool IsOnCD ()
		{
			return MainTime.instance.logicTimePass < this.m_lastPlayTime + this.m_cdTime;
		}

		/// <summary>
		/// Reads the damage attribute of the owning role at the moment of the trigger, builds a
		/// fresh stage-1 skill and starts it at the target's transform. It then copies the damage
		/// and the magic flag from the triggering skill, increments that skill's trigger counter
		/// and starts the cooldown. Any proc skill still held in m_curSkill is replaced, not
		/// stopped.
		/// </summary>
		public bool ImplPlay (BaseRole target, Skill skill)
		{
			float roleAttribute = this.m_role.m_attriAgent.GetRoleAttribute (this.m_attributeID, true);
			this.m_curSkill = new Skill (this.m_role, MainThread.instance.skillManager.GetSkillPrototype (this.m_skillId, 1));
			if (this.m_curSkill == null) {
				return false;
			}
			this.m_curSkill.PlayByBuff (target.transform);
			this.m_curSkill.elementAttributeDamage = roleAttribute;
			this.m_curSkill.isMagicDamage = skill.isMagicDamage;
			skill.AddAttributeSkillTriggerCnt ();
			this.m_lastPlayTime = MainTime.instance.logicTimePass;
			return true;
		}

		/// <summary>
		/// Advances the proc skill while it plays. On the first frame it is no longer playing, the
		/// skill is dropped and the cooldown restarts from that moment.
		/// </summary>
		public void SkillUpdate ()
		{
			if (this.m_curSkill != null) {
				if (this.m_curSkill.IsPlaying) {
					this.m_curSkill.Update ();
				} else {
					this.m_curSkill = null;
					this.m_lastPlayTime = MainTime.instance.logicTimePass;
				}
			}
		}
	}

    private SkillAttributeManage.AttributeSkillImpl m_wingSkillImpl;

    private SkillAttributeManage.AttributeSkillImpl m_fireSkillImpl;

    private SkillAttributeManage.AttributeSkillImpl m_thunderSkillImpl;

    private SkillAttributeManage.AttributeSkillImpl m_iceSkillImpl;

    private SkillAttributeManage.AttributeSkillImpl m_curSkillImpl;

	/// <summary>
	/// Reused on every PlaySkill call and cleared at its start. It holds the rate attribute ids (18
	/// to 21) of the procs that may fire on this call, in wing, fire, thunder, ice order.
	/// </summary>
	private List<int> m_tmpAttributeIndex = new List<int> ();

	/// <summary>
	/// Builds the four procs for the same role, pairing damage attributes 22 to 25 with the
	/// matching interval and skill id from the battle config.
	/// </summary>
	public SkillAttributeManage (BaseRole role)
	{
		this.m_wingSkillImpl = new SkillAttributeManage.AttributeSkillImpl (role);
		this.m_wingSkillImpl.Init (22, ConfigBattleLocal.instance.AttributeSkillWingInterval, ConfigBattleLocal.instance.AttributeSkillWingID);
		this.m_fireSkillImpl = new SkillAttributeManage.AttributeSkillImpl (role);
		this.m_fireSkillImpl.Init (23, ConfigBattleLocal.instance.AttributeSkillFireInterval, ConfigBattleLocal.instance.AttributeSkillFireID);
		this.m_thunderSkillImpl = new SkillAttributeManage.AttributeSkillImpl (role);
		this.m_thunderSkillImpl.Init (24, ConfigBattleLocal.instance.AttributeSkillThunderInterval, ConfigBattleLocal.instance.AttributeSkillThunderID);
		this.m_iceSkillImpl = new SkillAttributeManage.AttributeSkillImpl (role);
		this.m_iceSkillImpl.Init (25, ConfigBattleLocal.instance.AttributeSkillIceInterval, ConfigBattleLocal.instance.AttributeSkillIceID);
	}

	/// <summary>
	/// Does nothing without a target that has a transform, or without a skill that allows attribute
	/// triggers. The role argument supplies the rates, while each proc reads damage from the role
	/// passed to the constructor.
	/// </summary>
	public void PlaySkill (BaseRole role, BaseRole target, Skill skill)
	{
		if (target == null || target.transform == null) {
			return;
		}
		if (skill == null || !skill.IsCanTriggerAttributeSkill ()) {
			return;
		}
		float wingRate = role.m_attriAgent.GetRoleAttribute (18, true);
		float fireRate = role.m_attriAgent.GetRoleAttribute (19, true);
		float thunderRate = role.m_attriAgent.GetRoleAttribute (20, true);
		float iceRate = role.m_attriAgent.GetRoleAttribute (21, true);
		float totalRate = 0f;
		this.m_tmpAttributeIndex.Clear ();
		// A proc takes part only when it is off cooldown and its rate is above zero; its rate adds
		// to the total used by both rolls.
		if (!this.m_wingSkillImpl.IsOnCD () && wingRate > 0f) {
			totalRate += wingRate;
			this.m_tmpAttributeIndex.Add (18);
		}
		if (!this.m_fireSkillImpl.IsOnCD () && fireRate > 0f) {
			totalRate += fireRate;
			this.m_tmpAttributeIndex.Add (19);
		}
		if (!this.m_thunderSkillImpl.IsOnCD () && thunderRate > 0f) {
			totalRate += thunderRate;
			this.m_tmpAttributeIndex.Add (20);
		}
		if (!this.m_iceSkillImpl.IsOnCD () && iceRate > 0f) {
			totalRate += iceRate;
			this.m_tmpAttributeIndex.Add (21);
		}
		if (this.m_tmpAttributeIndex.Count == 0) {
			return;
		}
		// First roll: the chance to fire at all is the summed rate, so a total of 1 or more always
		// passes. Second roll: a weighted pick. With wing 0.1 and fire 0.2, the total is 0.3,
		// giving a 30% chance to fire; the second roll in 0 to 0.3 picks wing if it is at most 0.1
		// and fire otherwise.
		if (UnityEngine.Random.Range (0f, 1f) <= totalRate) {
			float roll = UnityEngine.Random.Range (0f, totalRate);
			float accumulatedRate = 0f;
			int attributeIndex = 0;
			for (int i = 0; i < this.m_tmpAttributeIndex.Count; i++) {
				attributeIndex = this.m_tmpAttributeIndex [i];
				switch (attributeIndex) {
				case 18:
                    this.m_curSkillImpl = this.m_wingSkillImpl;
                    break;
				case 19:
                    this.m_curSkillImpl = this.m_fireSkillImpl;
                    break;
				case 20:
                    this.m_curSkillImpl = this.m_thunderSkillImpl;
                    break;
				case 21:
                    this.m_curSkillImpl = this.m_iceSkillImpl;
                    break;
				}
				// The rate is read from the role again rather than reused from above; this running
				// sum gives each proc its slice of the second roll.
				accumulatedRate += role.m_attriAgent.GetRoleAttribute (attributeIndex, true);
                if (roll <= accumulatedRate)
                {
                    if (this.m_curSkillImpl != null)
                    {
                        this.m_curSkillImpl.ImplPlay(target, skill);
                    }
                    break;
                }
			}
		}
	}

	public void Update ()
    {
        this.m_wingSkillImpl.SkillUpdate ();
        this.m_fireSkillImpl.SkillUpdate ();
        this.m_thunderSkillImpl.SkillUpdate ();
        this.m_iceSkillImpl.SkillUpdate ();
	}
}
