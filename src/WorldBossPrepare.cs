/*
 * Built the same way as the battle world boss but never acts. Its update is empty, and after
 * creation it is grounded and set to the "静止" controller with the birth state.
 */
using UnityEngine;

public class WorldBossPrepare : BaseRole
{
	public WorldBossPrepare( RolePrototype prototype , Vector3 pos , Vector3 rot)
    {
		CreateObject( prototype , pos, Quaternion.Euler(rot), IObject.Team.Enemy, false );
	}

	public override void OnUpdate () 
	{

	}

	protected override void AfterCreateGO()
	{
		SetGroundPosition( transform.position );

        baseController.controller.SetBornAndDefaultCtrl("静止", "出生");

    }
}
