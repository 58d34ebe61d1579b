/*
 * Moves a role forward by itself. The pipe-separated parameter gives distance, collider type,
 * duration, move type and finish settings. The role may first turn toward a skill point or the
 * nearest enemy, and the values are then handed to its controller under this event's name.
 * Distance is either a number or, when the first field holds the marker literal, the distance to
 * the event skill's point plus an offset.
 */
using System;
using UnityEngine;

public class RushEvent : BaseEvent
{
	public const string NAME = "前进";

	public RushEvent()
	{
	}

	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		if (source == null || source.transform == null)
		{
			return false;
		}
		// Only self-targeted use is allowed; any other target logs an error and fails.
		if (source != target)
		{
			Debuger.LogError("前进事件的作用对象只能是自己 eventid=" + prototype.id);
			return false;
		}
		float distance;
		Vector3 facePoint = Vector3.zero;
		string[] parts = param.Split('|');
		Skill eventSkill = GetEventSkill();
		// Field 8 equal to "1" makes the role face the nearest enemy within findDis, which
		// defaults to 5.
		bool faceNearest = parts.Length >= 9 && parts[8] == "1";
		float findDis;
		if (parts.Length < 10 || !float.TryParse(parts[9], out findDis))
		{
			findDis = 5f;
		}
		// When the event skill is one of the two skills held by extraSkillImpl, the role faces
		// that skill's point.
		if (eventSkill == source.skillAgent.extraSkillImpl.m_zhongjiSkill || eventSkill == source.skillAgent.extraSkillImpl.m_duosanSkill)
		{
			if (eventSkill != null)
			{
				facePoint = eventSkill.m_skillPoint;
			}
		}
		if (parts[0] == "目标点")
		{
			Vector3 pointOffset = Vector3.zero;
			if (parts.Length >= 7)
			{
				float.TryParse(parts[6], out pointOffset.z);
			}
			if (parts.Length >= 8)
			{
				float.TryParse(parts[7], out pointOffset.x);
			}
			if (eventSkill != null)
			{
				Vector3 skillPoint = eventSkill.m_skillPoint;
				skillPoint.y = source.transform.position.y;
				Vector3 vector = skillPoint - source.transform.position;
				vector.y = 0f;
				Quaternion rotation = Quaternion.LookRotation(vector);
				// The offset is in the frame facing the skill point, with z forward and x
				// sideways; for example, a point 4 ahead with offset z -1 gives distance 3.
				distance = Vector3.Distance(source.transform.position, skillPoint + rotation * pointOffset);
				facePoint = skillPoint;
				if (eventSkill.skillPrototype.m_rangetip.pointType != SkillRangeTip.PointType.Target && (eventSkill.m_triggerSkill == null || eventSkill.m_triggerSkill.skillPrototype.m_rangetip.pointType != SkillRangeTip.PointType.Target))
				{
					Debuger.LogError("技能或者前置技能不是目标点类型,不用使用目标点前进 id=" + eventSkill.skillPrototype.id);
				}
			}
			else
			{
				LogEventError(string.Empty);
				return false;
			}
		}
		else if (!float.TryParse(parts[0], out distance))
		{
			LogEventError(string.Empty);
			return false;
		}
		// Fields 1 to 5 are optional and default to 0, -1, 2, 0 and empty; a field that is present
		// but fails to parse fails the whole event.
		int colliderType = 0;
		int moveType = 2;
		float timeLength = -1f;
		int fieldIndex = 0;
		if (parts.Length > ++fieldIndex && !int.TryParse(parts[fieldIndex], out colliderType))
		{
			LogEventError(string.Empty);
			return false;
		}
		if (parts.Length > ++fieldIndex && !float.TryParse(parts[fieldIndex], out timeLength))
		{
			LogEventError(string.Empty);
			return false;
		}
		if (parts.Length > ++fieldIndex && !int.TryParse(parts[fieldIndex], out moveType))
		{
			LogEventError(string.Empty);
			return false;
		}
		int finishType = 0;
		string finishPara = string.Empty;
		if (parts.Length > ++fieldIndex && !int.TryParse(parts[fieldIndex], out finishType))
		{
			LogEventError(string.Empty);
			return false;
		}
		if (parts.Length > ++fieldIndex)
		{
			finishPara = parts[fieldIndex];
		}
		// A zero facing point counts as unset, so the nearest-enemy search runs only then.
		if (facePoint != Vector3.zero)
		{
			ObjectHelp.LookAt(source.transform, facePoint);
		}
		else if (faceNearest)
		{
			BaseRole closestAngleEnemy = ObjectHelp.GetClosestAngleEnemy(source, source.transform.position, source.transform.forward, 0f, findDis, 180);
			if (closestAngleEnemy != null)
			{
				ObjectHelp.LookAt(source.transform, closestAngleEnemy.transform.position);
			}
		}
		// The controller reads these values in this order; the last entry is always 0.
		object[] data = new object[]
		{
			distance,
			colliderType,
			timeLength,
			moveType,
			finishType,
			finishPara,
			0f
		};
		source.baseController.controller.SetController(NAME, data);
		return true;
	}
}
