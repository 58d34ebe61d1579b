/*
 * Dashes the source along the swipe drawn for its skill. The swipe's length and flattened
 * direction, with a speed type, time and friction from param, are handed to the source's "前进"
 * controller. It acts only when target is the source, and does nothing while that state is already
 * running.
 */
using UnityEngine;

public class InputRushEvent : BaseEvent
{
	public const string NAME = "划动前进";
	
	/// <param name="param">value1|value2|value3
	/// value1:速度类型:1(喷射型加速度),2(喷射型减速度)|
	/// value2:技能最大持续时间则0，否则大于0|
	/// value3:到达速度后的摩擦力</param>
	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		if( source == null || source.transform == null )
			return false;

		if( source != target )
		{
			Debuger.LogError("前进事件的作用对象只能是自己 eventid=" + this.prototype.id);
			return false;
		}
		
		if( source.baseController.controller.GetCurStateName() == "前进" )
			return false;

		string[] strarr = param.Split('|');

		int speedType = 0;
		// Missing or unparsable fields fall back to speed type 5, time 0 and friction 0.
		if( strarr.Length < 1 || !int.TryParse(strarr[0], out speedType) )
			speedType = 5;
		
		float timef, frictionF;
		if( strarr.Length < 2 || !float.TryParse(strarr[1], out timef) )
			timef = 0;
		if( strarr.Length < 3 || !float.TryParse(strarr[2], out frictionF) )
			frictionF = 0;

		Skill skill = GetEventSkill();
		if( skill == null || skill.m_input == null || skill.m_input.GetInputInfo() == null )
		{
			Debuger.LogError("滑动前进事件没有技能或者技能操作");
			return false;
		}
		SkillInputLogic.Info info = skill.m_input.GetInputInfo();
		// A zero vector at either end of the swipe is taken to mean no swipe was recorded.
		if( info.drawBegin == Vector3.zero || info.drawEnd == Vector3.zero )
		{
			Debuger.LogError("滑动前进事件技能操作信息不正确");
			return false;
		}
		float dis = Vector3.Distance(info.drawEnd, info.drawBegin);
		// The direction is normalized before y is zeroed, so a swipe with height gives a facing
		// shorter than one unit.
		Vector3 dir = (info.drawEnd - info.drawBegin).normalized;
		dir.y = 0;
		source.transform.forward = dir;
		//加速度与减速度
		object[] ps = new object[] {dis, speedType, timef, AccelerationMove.Type.FIX, 0, string.Empty, frictionF};
		source.baseController.controller.SetController("前进", ps);

		return true;
	}
}
