/*
 * Guardian state that refuses every switch except "攻击" and returns false from CanSlave and
 * CanAttack.
 */
using UnityEngine;
using CE;

public class GuardianController : Controller
{
	public const string ST_NAME = "守护者";
	public GuardianController()
	{
		
	}

	public override bool OnChangeController(string ctrlname,object[] para)
	{
		return "攻击" == ctrlname;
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
