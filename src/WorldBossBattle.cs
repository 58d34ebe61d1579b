/*
 * A world boss enemy built directly from a prototype, a position and an Euler rotation, without
 * the pool. It runs attack AI every update. After creation it is grounded and given the "世界boss"
 * controller together with the birth state.
 */
using UnityEngine;

public class WorldBossBattle : BaseRole
{
	public WorldBossBattle( RolePrototype prototype , Vector3 pos , Vector3 rot)
    {
		CreateObject( prototype , pos, Quaternion.Euler(rot), IObject.Team.Enemy, false );
	}

	public override void OnUpdate () 
	{
		skillAgent.AttackAI();
	}

	protected override void AfterCreateGO()
	{
		SetGroundPosition( transform.position );

        baseController.controller.SetBornAndDefaultCtrl("世界boss", "出生");

    }
}
