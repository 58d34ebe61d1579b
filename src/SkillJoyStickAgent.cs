/*
 * Skips automatic attacking in joystick-only mode or while the joystick is held; otherwise it uses
 * the own-role logic.
 */
using UnityEngine;

public class SkillJoyStickAgent : SkillLogicRole
{
	public override bool AttackAI ()
	{
		if (RoleInput.IsJoyStickAndNotAutoPlay)
			return false;
		if (!RoleInput.IsTouchInput && Joystick.instance != null && Joystick.instance.IsHolding) {
			return false;
		}
		return base.AttackAI ();
	}
}
