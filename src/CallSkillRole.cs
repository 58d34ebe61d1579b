/*
 * A short-lived role that fires its normal skill on the first update. On later updates it destroys
 * itself once that skill is no longer in effect. It searches for targets every update and gets the
 * ImmuneEvent buff type on creation.
 */
using UnityEngine;

public class CallSkillRole : BaseRole
{
	private bool effected = false;
	public CallSkillRole( RolePrototype prototype, IObject.Team team, Vector3 pos, Quaternion rot)
	{
		CreateObject(prototype, pos, rot,team, false);
	}

	protected override void AfterCreateGO()
	{
		SetGroundPosition(transform.position);
		buffAgent.ChangeBuffType( BuffBaseAgent.Type.ImmuneEvent, 1 );
	}

	public override void OnUpdate()
	{
		//寻找目标
		m_hartred.FindTarget();
		if (!effected)
		{
			effected = true;
			skillAgent.UseNormalSkill(null);
		}
		else if (effected)
		{
			if (!skillAgent.SkillEffecting())
			{
				DestoryObject();
			}
		}
	}

}
