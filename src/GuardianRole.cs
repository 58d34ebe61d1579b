/*
 * A role built from a role id, on the Friend team by default. If the id has no prototype, the
 * constructor logs an error and returns without creating an object. After creation the role is
 * grounded, gets "守护者" as its default controller, is forced into "出生", plays its idle loop and has
 * its hatred FOV set to zero.
 */
using UnityEngine;

public class GuardianRole : BaseRole
{
    public GuardianRole(string roleid, Vector3 pos, Quaternion rot, Team team = IObject.Team.Friend)
    {
        RolePrototype prototype = RolePrototype.Get(roleid);
        if ( prototype ==  null ) 
        {
            Debuger.LogError("找不到 roleid=" + roleid);
            return; 
        }
        if ( name == null )  
           name = prototype.name;
        else 
           name = name;
        CreateObject( RolePrototype.Get(roleid), pos, rot, team, false );
    }

    protected override void AfterCreateGO()
    {
        SetGroundPosition(transform.position);
        baseController.controller.SetBornAndDefaultCtrl("守护者", "出生");
        baseController.controller.ForceChangeController("出生");

        baseController.AniPlayDaijiLoop(false);
        m_hartred.SetFov(0);
    }

    public override bool IsCanRotate()
    {
        return false;
    }

    public override bool IsNeedGuideArrow()
    {
        return false;
    }

    public override bool IsCanHasHpBar()
    {
        return true;
    }
}
