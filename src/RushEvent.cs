using System;
using UnityEngine;

public class RushEvent : BaseEvent
{
	public const string NAME = "前进";

	public RushEvent()
	{
	}

	/// <summary>
	/// Param fields by '|': distance or "目标点", then four ints/float, a string, z and x offsets,
	/// face-nearest flag, search radius.
	/// </summary>
	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		if (source == null || source.transform == null)
		{
			return false;
		}
		if (source != target)
		{
			Debuger.LogError("前进事件的作用对象只能是自己 eventid=" + prototype.id);
			return false;
		}
		float num;
		Vector3 zero = Vector3.zero;
		string[] array = param.Split('|');
		Skill eventSkill = GetEventSkill();
		// Auto-facing the nearest enemy applies only when no skill point was set.
		bool flag = array.Length >= 9 && array[8] == "1";
		float findDis;
		if (array.Length < 10 || !float.TryParse(array[9], out findDis))
		{
			findDis = 5f;
		}
		if (eventSkill == source.skillAgent.extraSkillImpl.m_zhongjiSkill || eventSkill == source.skillAgent.extraSkillImpl.m_duosanSkill)
		{
			if (eventSkill != null)
			{
				zero = eventSkill.m_skillPoint;
			}
		}
		if (array[0] == "目标点")
		{
			Vector3 zero2 = Vector3.zero;
			if (array.Length >= 7)
			{
				float.TryParse(array[6], out zero2.z);
			}
			if (array.Length >= 8)
			{
				float.TryParse(array[7], out zero2.x);
			}
			if (eventSkill != null)
			{
				// Distance is to the target point plus an offset rotated into the caster-to-point
				// frame, e.g. z 1 stops one unit beyond the point.
				Vector3 skillPoint = eventSkill.m_skillPoint;
				skillPoint.y = source.transform.position.y;
				Vector3 vector = skillPoint - source.transform.position;
				vector.y = 0f;
				Quaternion rotation = Quaternion.LookRotation(vector);
				num = Vector3.Distance(source.transform.position, skillPoint + rotation * zero2);
				zero = skillPoint;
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
		else if (!float.TryParse(array[0], out num))
		{
			LogEventError(string.Empty);
			return false;
		}
		int result = 0;
		int result2 = 2;
		float result3 = -1f;
		int num2 = 0;
		// Optional fields may be absent, but one present and unparsable aborts the event.
		if (array.Length > ++num2 && !int.TryParse(array[num2], out result))
		{
			LogEventError(string.Empty);
			return false;
		}
		if (array.Length > ++num2 && !float.TryParse(array[num2], out result3))
		{
			LogEventError(string.Empty);
			return false;
		}
		if (array.Length > ++num2 && !int.TryParse(array[num2], out result2))
		{
			LogEventError(string.Empty);
			return false;
		}
		int result4 = 0;
		string empty = string.Empty;
		if (array.Length > ++num2 && !int.TryParse(array[num2], out result4))
		{
			LogEventError(string.Empty);
			return false;
		}
		if (array.Length > ++num2)
		{
			empty = array[num2];
		}
		// A zero vector means "no facing point", so a real point at the world origin is ignored.
		if (zero != Vector3.zero)
		{
			ObjectHelp.LookAt(source.transform, zero);
		}
		else if (flag)
		{
			BaseRole closestAngleEnemy = ObjectHelp.GetClosestAngleEnemy(source, source.transform.position, source.transform.forward, 0f, findDis, 180);
			if (closestAngleEnemy != null)
			{
				ObjectHelp.LookAt(source.transform, closestAngleEnemy.transform.position);
			}
		}
		// Order and types are read by the controller registered under NAME; keep them in step.
		object[] data = new object[]
		{
			num,
			result,
			result3,
			result2,
			result4,
			empty,
			0f
		};
		source.baseController.controller.SetController(NAME, data);
		return true;
	}
}
