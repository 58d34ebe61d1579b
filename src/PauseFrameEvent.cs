/*
 * Pauses the target's animation for the frame count in param, converted at 24 per second, so 6
 * gives 0.25. A role other than the source is skipped while its own skill is in effect.
 */
using UnityEngine;

/// <summary>
/// 有这个事件只能是自己
/// 卡帧
/// </summary>
public class PauseFrameEvent : BaseEvent
{
	public const string NAME = "卡帧";
	
	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		if( target == null || target.isdeath )
			return false;
		
		if( source != target && target.skillAgent.SkillEffecting() )
			return false;
		
		float t;
		if( !float.TryParse(param, out t))
		{ LogEventError(string.Empty); return false; }

        t = t/24;

        target.baseController.GetAniCtrl().SetPauseTime(t);
		return true;
	}
}
