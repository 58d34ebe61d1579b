/*
 * Shows a range warning for the event skill and keeps an updater running so the warning can be
 * hidden. The parameter gives a duration divided by 24, optional tip text, a position type and a
 * team filter. The updater finishes once the duration has passed while HudManager.SkillHedgeObject
 * is null, and OnExit hides the tip.
 */
using Csv;
using UnityEngine;

public class SkillRangeTipEvent : BaseEvent
{
	private class SkillRangeTipEventUpdate : EventUpdate
	{
		public EffectSkillRangeTip m_tip;

		public float m_time;

		public float m_timeLen;

		public bool m_finish;

		public int m_posType;

		public SkillEffectShape m_effectShape;

		public SkillRangeTip m_cfg;

		public override void OnUpdate()
		{
			if (!(HudManager.SkillHedgeObject != null) && MainTime.instance.timePass - m_time > m_timeLen)
			{
				FinishUpdate();
			}
		}

		public override void OnExit()
		{
			if (!m_finish)
			{
				if (m_tip != null)
				{
					m_tip.Hide();
				}
				FinishUpdate();
				m_finish = true;
			}
		}

		/// <summary>
		/// Never ends with the skill; only the timer or OnExit ends it.
		/// </summary>
		protected override bool IsFinishUpdateBySkill()
		{
			return false;
		}
	}

	public const string NAME = "警示";

	public SkillRangeTipEvent()
	{
	}

	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		Skill eventSkill = GetEventSkill();
		if (eventSkill == null)
		{
			return false;
		}
		SkillRangeTipEventUpdate skillRangeTipEventUpdate = new SkillRangeTipEventUpdate();
		string[] fields = param.Split('|');
		string tipText = null;
		float.TryParse(fields[0], out skillRangeTipEventUpdate.m_timeLen);
		// A tip text of "0" means no text.
		if (fields.Length >= 2 && fields[1] != "0")
		{
			tipText = fields[1];
		}
		// For example, 48 becomes 2 units of timePass.
		skillRangeTipEventUpdate.m_timeLen /= 24f;
		skillRangeTipEventUpdate.m_time = MainTime.instance.timePass;
		skillRangeTipEventUpdate.m_finish = false;
		Vector3 skillPoint = GetEventSkill().m_skillPoint;
		if (fields.Length < 3 || !int.TryParse(fields[2], out skillRangeTipEventUpdate.m_posType))
		{
			skillRangeTipEventUpdate.m_posType = 0;
		}
		int teamFilter = 0;
		if (fields.Length > 3 && !int.TryParse(fields[3], out teamFilter))
		{
			teamFilter = 0;
		}
		// Filter 1 skips foe sources and filter 2 skips non-foe sources; any other value shows the
		// tip for all sources.
		if (teamFilter == 1)
		{
			if (source.m_team == IObject.Team.Foe)
			{
				return false;
			}
		}
		else if (teamFilter == 2 && source.m_team != IObject.Team.Foe)
		{
			return false;
		}
		// Position types 1 and 2 use the prototype's effect shape; when that shape is null, the
		// skill's own range tip config is used.
		if (skillRangeTipEventUpdate.m_posType == 1 || skillRangeTipEventUpdate.m_posType == 2)
		{
			skillRangeTipEventUpdate.m_effectShape = prototype.effectShape;
		}
		if (skillRangeTipEventUpdate.m_effectShape == null)
		{
			skillRangeTipEventUpdate.m_cfg = eventSkill.skillPrototype.m_rangetip;
		}
		else
		{
			skillRangeTipEventUpdate.m_cfg = new SkillRangeTip(skillRangeTipEventUpdate.m_effectShape);
		}
		// The duration goes in as the display time, and the last argument is true only for
		// position type 2; the team flag is true for any source not on the friendly team.
		skillRangeTipEventUpdate.m_tip = skillRangeTipEventUpdate.m_cfg.Show(source.transform, skillPoint, GetEventSkill(), source.m_team != IObject.Team.Friend, tipText, null, skillRangeTipEventUpdate.m_timeLen, false, skillRangeTipEventUpdate.m_posType == 2);
		skillRangeTipEventUpdate.Play(this);
		return true;
	}
}
