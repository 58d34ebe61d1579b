/*
 * A pooled, non-rotating prop on the enemy team, created from a role id. After creation it is
 * grounded and uses "道具" as both its born and default controller, with its hatred FOV set to zero.
 * It adds no hatred when hurt, needs no distance check or guide arrow, and reports IsProp as true.
 * Create logs an error and returns null when the id has no prototype. Free hands the instance back
 * to BaseRolePool.
 */
using UnityEngine;

public class PropRole : BaseRole
{
    public PropRole()
        : base()
    {

    }

    //设置IObject
    public override void Reset()
    {
        base.Reset();
    }

    public override void Free()
    {
        base.Free();

        BaseRolePool.Free(this);
    }

    static public PropRole Create(string roleid, Vector3 pos, Quaternion rot)
    {
        RolePrototype prototype = RolePrototype.Get(roleid);
        if (prototype == null)
        {
            Debuger.LogError("创建PropRole类型角色失败，找不到roleid : " + roleid);
            return null;
        }

        PropRole roel =  BaseRolePool.Create<PropRole>();
        roel.Reset();
		roel.InitNew();

        //设置IObject
        roel.name = prototype.name;
        roel.CreateObject(prototype, pos, rot, IObject.Team.Enemy, false);

        return roel;
    }

    protected override void AfterCreateGO()
    {
        SetGroundPosition(transform.position);
        baseController.controller.SetBornAndDefaultCtrl("道具", "道具");
        m_hartred.SetFov(0);
    }

    public override bool IsAddHatredWhenHurt()
    {
        return false;
    }

    public override bool IsCanRotate()
    {
        return false;
    }

    public override bool IsNeedCheckDistance()
    {
        return false;
    }

    public override bool IsNeedGuideArrow()
    {
        return false;
    }

    public override bool IsProp()
    {
        return true;
    }
}
