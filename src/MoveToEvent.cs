/*
 * Sends the target toward a role chosen by a skill target filter by force-switching it to the "寻路"
 * pathing controller with a stop distance and a skill id. param is
 * "distance|skillId|filterKey|hType", and only the fourth field is optional.
 */
using System;

/// <summary>
/// 移动到某个目标，这个可以给buff用
/// </summary>
public class MoveToEvent : BaseEvent
{
	public const string NAME = "移动";
	
	public static void MoveToTarget(BaseRole role, SkillEffectTarget targetInfo, float distance, string skillid = null)
	{
		role.baseController.controller.ForceChangeController("寻路", PathTargetController.MoveType.SkillTarget, targetInfo, distance, skillid);
	}
	
	public override bool effectImpl(BaseRole source, BaseRole target, string param, UnityEngine.Vector3 point)
	{
		if( target == null )
			return false;

		string[] strarr = param.Split('|');
		float distance;
		string skillid = null;
		// An unparsable distance logs and fails the event; the skill id and filter key after it
		// are read without a length check.
		if(!float.TryParse(strarr[0], out distance))
		{ LogEventError(string.Empty); return false; }

		skillid = strarr[1];
		
		string targetFilterKey = strarr[2];
		string hType = strarr.Length > 3 ? strarr[3] : null;
		
		SkillEffectTarget targetInfo = new SkillEffectTarget(targetFilterKey, hType);
		MoveToTarget(target, targetInfo, distance, skillid);
		return true;
	}

    public override bool IsOnlySelf()
    {
        return true;
    }
    public override bool IsTriggerOne()
    {
        return true;
    }
}
