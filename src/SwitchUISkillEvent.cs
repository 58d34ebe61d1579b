/*
 * Temporarily puts another skill into a UI skill slot for the player's role. effectImpl parses
 * slot id, skill id, lifetime, CD display and icon effect, stores the slot's old skill, and calls
 * Switch, which creates the new skill, sets it into the slot and subscribes to skill use. The
 * updater ends when the lifetime passes or the new skill is used. OnExit then restores the old
 * skill, removes the icon effect and unsubscribes. For roles other than the player, the slot is
 * left as it is, and the updater forces the skill id once the role is free.
 */
using System;
using UnityEngine;

public class SwitchUISkillEvent : BaseEvent
{
	private class SwitchUISkillEventUpdate : EventUpdate
	{
		public int m_uiId;

		public string m_skillId;

		public string m_soureId;

		public Skill m_triggerSkill;

		public Skill m_oldSkill;

		public Skill m_switchSkill;

		public float m_destroyTime;

		public float m_time;

		public bool m_finish;

		public bool m_showCd;

		public string m_iconFx;

		/// <summary>
		/// Skill-use subscription set by Switch and disconnected in OnExit.
		/// </summary>
		public CE.Connection<int> m_con;

		public BaseRole m_source;

		public override void OnUpdate()
		{
			if (MainTime.instance.timePass - m_time > m_destroyTime)
			{
				FinishUpdate();
			}
			else
			{
				// Under auto play with the panel visible, the switched skill is played through the
				// UI once half the lifetime has passed and the role is not playing a skill.
				if (AutoPlayManage.instance.IsAutoPlay() && m_source.m_isMe && UISkillManage.JiNengPanel != null && UISkillManage.JiNengPanel.gameObject.activeInHierarchy && MainTime.instance.timePass - m_time > m_destroyTime / 2f && m_source.m_state == IObject.State.Play && (m_source.skillAgent.GetCurSkill() == null || !m_source.skillAgent.GetCurSkill().IsPlaying))
				{
					if (UISkillManage.IsUISkill(m_switchSkill))
					{
						UISkillManage.PlaySkill(m_switchSkill.m_roleSkillId);
					}
				}
				else if (!m_source.m_isMe || UISkillManage.JiNengPanel == null || !UISkillManage.JiNengPanel.gameObject.activeInHierarchy)
				{
					// Without the player's panel, the skill id is forced directly after 0.1 has
					// passed, once the role is idle or playing a normal-type skill.
					if (MainTime.instance.timePass - m_time > 0.1f && m_source.m_state == IObject.State.Play && (m_source.skillAgent.GetCurSkill() == null || !m_source.skillAgent.GetCurSkill().IsPlaying || m_source.skillAgent.GetCurSkill().skillPrototype.jinengType == SkillPrototype.SkillType.NORMAL))
					{
						m_source.skillAgent.ForceSkill(m_skillId, m_source.m_hartred.GetTarget(), m_triggerSkill, true, false);
						FinishUpdate();
					}
				}
			}
		}

		public override void OnExit()
		{
			if (!m_finish)
			{
				if (m_source.m_isMe && UISkillManage.JiNengPanel != null && UISkillManage.JiNengPanel.gameObject.activeInHierarchy && !string.IsNullOrEmpty(m_iconFx) && UISkillManage.JiNengPanel != null)
				{
					UISkillManage.JiNengPanel.DestroyEffectBack(m_uiId, m_iconFx);
				}
				// The old skill is restored only while the slot still holds the switched skill, so
				// a slot changed in the meantime is left alone; the old skill's CDNeed is set to
				// its CD.
				if (m_switchSkill != null && m_switchSkill == UISkillManage.MainBattleGetSkill(m_uiId))
				{
					if (m_oldSkill != null)
					{
						m_oldSkill.CDNeed = m_oldSkill.CD;
					}
					UISkillManage.SetSkill(m_uiId, m_oldSkill, false);
				}
				if (m_con != null)
				{
					m_con.disconnect();
				}
				FinishUpdate();
				m_finish = true;
			}
		}

		protected override bool IsFinishUpdateBySkill()
		{
			return false;
		}

		/// <summary>
		/// Returns false only when skill creation fails; for non-player roles and for a second
		/// switch it returns true and leaves the slot unchanged.
		/// </summary>
		public bool Switch(BaseRole role)
		{
			if (!m_source.m_isMe)
			{
				return true;
			}
			if (m_switchSkill != null)
			{
				Debuger.LogError("技能切换了两次！！");
				return true;
			}
			m_switchSkill = MainThread.instance.skillManager.CreateSkill(role, m_skillId, 1);
			if (m_switchSkill != null)
			{
				m_switchSkill.m_skillType = Skill.SkillType.ActiveSkill;
				m_switchSkill.m_roleSkillId = m_uiId;
			}
			else
			{
				return false;
			}
			UISkillManage.SetSkill(m_uiId, m_switchSkill, true);
			m_con = CE.SceneEventSet.SubscribeEvent(CE.eSceneEventType.use_skill, new CE.Subscriber(OnUseSkill), -1);
			// With CD display off and an old skill present, the new skill stops updating the UI
			// and the slot is shown masked.
			if (!m_showCd && m_oldSkill != null)
			{
				m_switchSkill.m_isUpdateUI = false;
				if (UISkillManage.JiNengPanel != null)
				{
					UISkillManage.JiNengPanel.jineng[m_uiId].SetState(UIJiNengItem.State.mask);
				}
			}
			if (UISkillManage.JiNengPanel != null)
			{
				UISkillManage.JiNengPanel.PlayEffectBack(m_uiId, m_iconFx);
			}
			return true;
		}

		/// <summary>
		/// Only use of the switched skill ends the updater; use of any other skill is ignored.
		/// </summary>
		private bool OnUseSkill(CE.EventArgs eventArgs)
		{
			Skill skill = eventArgs.m_obj as Skill;
			if (skill == m_switchSkill)
			{
				FinishUpdate();
			}
			return true;
		}
	}

	public const string NAME = "切换技能";

	public SwitchUISkillEvent()
	{
	}

	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		// Only a null target or the source itself is accepted.
		if (target != null && source != target)
		{
			LogEventError("切换技能事件不支持填别人");
			return false;
		}
		SwitchUISkillEventUpdate switchUISkillEventUpdate = new SwitchUISkillEventUpdate();
		switchUISkillEventUpdate.m_time = MainTime.instance.timePass;
		switchUISkillEventUpdate.m_finish = false;
		switchUISkillEventUpdate.m_source = source;
		switchUISkillEventUpdate.m_triggerSkill = GetEventSkill();
		string[] fields = param.Split('|');
		if (fields.Length < 3)
		{
			LogEventError(string.Format("参数不足"));
			return false;
		}
		if (!int.TryParse(fields[0], out switchUISkillEventUpdate.m_uiId))
		{
			LogEventError(string.Format("面板id 解析出错"));
			return false;
		}
		switchUISkillEventUpdate.m_skillId = fields[1];
		if (!float.TryParse(fields[2], out switchUISkillEventUpdate.m_destroyTime))
		{
			LogEventError(string.Format("销毁时间 解析出错"));
			return false;
		}
		int result;
		// CD display defaults to on, and any non-zero value keeps it on.
		if (fields.Length < 4 || !int.TryParse(fields[3], out result))
		{
			switchUISkillEventUpdate.m_showCd = true;
		}
		else
		{
			switchUISkillEventUpdate.m_showCd = ((result != 0) ? true : false);
		}
		if (fields.Length < 5)
		{
			switchUISkillEventUpdate.m_soureId = string.Empty;
		}
		else
		{
			// "0" in the optional source and icon fields means empty.
			switchUISkillEventUpdate.m_soureId = ((fields[4] != "0") ? fields[4] : string.Empty);
		}
		if (fields.Length < 6)
		{
			switchUISkillEventUpdate.m_iconFx = string.Empty;
		}
		else
		{
			switchUISkillEventUpdate.m_iconFx = ((!(fields[5] == "0")) ? fields[5] : string.Empty);
		}
		switchUISkillEventUpdate.m_oldSkill = UISkillManage.MainBattleGetSkill(switchUISkillEventUpdate.m_uiId);
		// A non-empty source id is rejected, so only the source role's own slot can be switched.
		if (string.IsNullOrEmpty(switchUISkillEventUpdate.m_soureId))
		{
			if (!switchUISkillEventUpdate.Switch(source))
			{
				return false;
			}
		}
		else
		{
			LogEventError("怪物id参数已经弃用，切换技能事件不支持填别人");
			return false;
		}
		switchUISkillEventUpdate.Play(this);
		return true;
	}
}
