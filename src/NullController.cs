/*
 * Inert state that refuses every controller switch and returns false from CanTriggerEvent,
 * CanSkill, CanSlave and CanAttack. Other checks keep the base Controller's answers.
 */
using UnityEngine;

public class NullController : Controller
{
	public const string ST_NAME = "空";
	public NullController()
	{
		
	}
    public override bool OnChangeController(string ctrlname, object[] para)
    {
        return false;
    }
	public override bool CanTriggerEvent()
	{
		return false;
	}
	public override bool CanSkill()
	{
        return false;
	}
    public override bool CanSlave()
    {
        return false;
    }
	public override bool CanAttack()
	{
        return false;
	}
}
