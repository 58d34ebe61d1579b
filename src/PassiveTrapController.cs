/*
 * Passive trap state that accepts only a switch to "攻击" and returns false from CanSlave.
 */
using UnityEngine;

//被动陷阱
public class PassiveTrapController : Controller
{
	public const string ST_NAME = "被动陷阱";
	public PassiveTrapController()
	{
	}
    public override bool OnChangeController(string ctrlname, object[] para)
    {
        return ctrlname == "攻击";
    }
    public override bool CanSlave()
    {
        return false;
    }
}
