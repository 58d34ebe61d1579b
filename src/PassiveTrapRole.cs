/*
 * Builds a fixed role, on the enemy team unless told otherwise, that never rotates, adds no hatred
 * when hurt, and needs neither distance checks nor a guide arrow.
 */
using UnityEngine;

public class PassiveTrapRole : BaseRole {

    public PassiveTrapRole(RolePrototype prototype, Vector3 pos, Vector3 rot, IObject.Team team = IObject.Team.Enemy)
    {
        // Called before CreateObject, so the flag is already in place when the object is built.
        SetCanBeTriggerEvent(false);
        CreateObject(prototype, pos, Quaternion.Euler(rot), team);
    }

    // --- IObject
    protected override void AfterCreateGO()
    {
        // Uses the "noCollierRole" layer and the "被动陷阱" state as both born and default control.
        transform.gameObject.layer = ComLayer.GetLayer("noCollierRole");
        this.baseController.controller.SetBornAndDefaultCtrl("被动陷阱", "被动陷阱");
    }

    public override bool IsCanRotate()
    {
        return false;
    }

    public override bool IsAddHatredWhenHurt()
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
}
