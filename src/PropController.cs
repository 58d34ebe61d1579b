/*
 * Item state that refuses every controller switch and returns false from CanSkill, CanSlave and
 * CanAttack. Other checks keep the base Controller's answers.
 */
using UnityEngine;

public class PropController : Controller
{
	public const string ST_NAME = "道具";
	public PropController()
	{
	}

    public override bool OnChangeController(string ctrlname, object[] para)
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
