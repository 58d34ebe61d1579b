/*
 * Makes the target role cast one skill, picked by a weighted roll from comma-separated entries
 * that are each parsed by SkillCxt. A roll from 0 to 99 is checked against the running sum of
 * entry percents, and the first entry whose sum reaches it is used; if no sum reaches it, nothing
 * is cast. The entry type decides how the cast target is found: no target, the event skill's
 * point, or the nearest enemy in a cone around the source or the event point.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillEvent : BaseEvent
{
	/// <summary>
	/// Pipe fields in order: skill id, type, percent, force (default true), cast-on-self flag,
	/// search distance (default -1), cone angle (default 180) and the flag that clears the enemy's
	/// buff types.
	/// </summary>
	private class SkillCxt
	{
		public string skillId;

		public int type;

		public float percent;

		public bool force;

		public bool targetType;

		public float findDis;

		public float angle;

		public bool clearTargetBati;

		public SkillCxt(string str)
		{
			string[] fields = str.Split('|');
			skillId = fields[0];
			if (fields.Length < 2 || !int.TryParse(fields[1], out type))
			{
				type = 0;
			}
			// The last character is dropped before parsing, so "30%" gives 30.
			if (fields.Length < 3 || !float.TryParse(fields[2].Substring(0, fields[2].Length - 1), out percent))
			{
				percent = 100f;
			}
			int result;
			if (fields.Length < 4 || !int.TryParse(fields[3], out result))
			{
				force = true;
			}
			else
			{
				force = ((result == 1) ? true : false);
			}
			if (fields.Length < 5 || !int.TryParse(fields[4], out result))
			{
				targetType = false;
			}
			else
			{
				targetType = ((result == 1) ? true : false);
			}
			if (fields.Length < 6 || !float.TryParse(fields[5], out findDis))
			{
				findDis = -1f;
			}
			if (fields.Length < 7 || !float.TryParse(fields[6], out angle))
			{
				angle = 180f;
			}
			clearTargetBati = fields.Length > 7 && fields[7] == "1";
		}
	}

	public const string NAME = "技能";

	public SkillEvent()
	{
	}

	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		string[] entryTexts = param.Split(',');
		Skill eventSkill = GetEventSkill();
		List<SkillCxt> skillCxts = new List<SkillCxt>();
		for (int i = 0; i < entryTexts.Length; i++)
		{
			string entryText = entryTexts[i];
			if (!string.IsNullOrEmpty(entryText))
			{
				skillCxts.Add(new SkillCxt(entryText));
			}
		}
		// Random.Range with int arguments excludes the upper bound, so rolled is 0 to 99. Example:
		// percents 30 and 70 with a roll of 45 give sums 30 and then 100, so the second entry is
		// chosen.
		float rolled = Random.Range(0, 100);
		float percentTotal = 0f;
		// Chained skills are credited to the first skill of a chain; a null eventSkill
		// leaves skill null.
		Skill skill = ((eventSkill == null || eventSkill.firstSkill == null) ? eventSkill : eventSkill.firstSkill);
		for (int j = 0; j < skillCxts.Count; j++)
		{
			SkillCxt skillCxt = skillCxts[j];
			percentTotal += skillCxt.percent;
			if (!(rolled <= percentTotal))
			{
				continue;
			}
			// For a self-target whose prototype effect target type is not 0, only cast-on-self
			// entries may proceed; otherwise the loop stops without casting.
			if (target == source && prototype.effectTarget.type != 0 && !skillCxt.targetType)
			{
				break;
			}
			if (skillCxt.targetType)
			{
				target = source;
			}
			// Type 0 aims at the event skill's point when that skill is point-targeted; type -1
			// always casts without a target.
			if (skillCxt.type == 0)
			{
				if (eventSkill != null && eventSkill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Target)
				{
					target.skillAgent.ForceSkillBySkillPoint(skillCxt.skillId, eventSkill.m_skillPoint, eventSkill, 1, skillCxt.force, true, skill);
					FinishEvent();
				}
				else
				{
					target.skillAgent.ForceSkill(skillCxt.skillId, null, eventSkill, skillCxt.force, true, skill);
					FinishEvent();
				}
			}
			else if (skillCxt.type == -1)
			{
				target.skillAgent.ForceSkill(skillCxt.skillId, null, eventSkill, skillCxt.force, true, skill);
				FinishEvent();
			}
			else if (skillCxt.type == 1)
			{
				// Type 1 casts even when no enemy is found, passing null as the target.
				BaseRole closestAngleEnemy = ObjectHelp.GetClosestAngleEnemy(source, source.transform.position, source.transform.forward, 0f, skillCxt.findDis, (int)skillCxt.angle);
				if (closestAngleEnemy != null && skillCxt.clearTargetBati)
				{
					closestAngleEnemy.buffAgent.SetBuffType(BuffBaseAgent.Type.IsBaTi, 0);
					closestAngleEnemy.buffAgent.SetBuffType(BuffBaseAgent.Type.IsBuffBati, 0);
				}
				target.skillAgent.ForceSkill(skillCxt.skillId, closestAngleEnemy, eventSkill, true, true, skill);
				FinishEvent();
			}
			else if (skillCxt.type == 2)
			{
				// Types 2 and 3 return false when no enemy is found; type 3 searches around the
				// event point instead of the source position.
				BaseRole closestAngleEnemy = ObjectHelp.GetClosestAngleEnemy(source, source.transform.position, source.transform.forward, 0f, skillCxt.findDis, (int)skillCxt.angle, NAME);
				if (closestAngleEnemy != null)
				{
					if (skillCxt.clearTargetBati)
					{
						closestAngleEnemy.buffAgent.SetBuffType(BuffBaseAgent.Type.IsBaTi, 0);
						closestAngleEnemy.buffAgent.SetBuffType(BuffBaseAgent.Type.IsBuffBati, 0);
					}
					target.skillAgent.ForceSkill(skillCxt.skillId, closestAngleEnemy, eventSkill, true, true, skill);
					FinishEvent();
					return true;
				}
				return false;
			}
			if (skillCxt.type == 3)
			{
				BaseRole closestAngleEnemy = ObjectHelp.GetClosestAngleEnemy(source, point, source.transform.forward, 0f, skillCxt.findDis, (int)skillCxt.angle, NAME);
				if (closestAngleEnemy != null)
				{
					if (skillCxt.clearTargetBati)
					{
						closestAngleEnemy.buffAgent.SetBuffType(BuffBaseAgent.Type.IsBaTi, 0);
						closestAngleEnemy.buffAgent.SetBuffType(BuffBaseAgent.Type.IsBuffBati, 0);
					}
					target.skillAgent.ForceSkill(skillCxt.skillId, closestAngleEnemy, eventSkill, true, true, skill);
					FinishEvent();
					return true;
				}
				return false;
			}
			// Types 0, -1 and 1, and any unknown type, also stop here, so at most one entry acts
			// per call.
			break;
		}
		return true;
	}
}
