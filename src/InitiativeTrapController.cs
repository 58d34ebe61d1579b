/*
 * Active trap state that accepts only a switch to "攻击" and returns false from CanSlave.
 */
using UnityEngine;

//主动陷阱
public class InitiativeTrapController : Controller
{
	public const string ST_NAME = "主动陷阱";
	public InitiativeTrapController()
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
