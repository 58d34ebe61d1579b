/*
 * Completes a hero swap: when the source's current controller is a ChangeRoleExitController, it
 * tells that controller to switch roles; otherwise it logs an error and reports failure.
 */
using UnityEngine;
public class ChangeRoleInEvent : BaseEvent
{
    public const string NAME = "换人进场";

    public ChangeRoleInEvent()
    {
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        ChangeRoleExitController changeRoleExitController = source.baseController.controller.GetCurController() as ChangeRoleExitController;
        if (changeRoleExitController == null)
        {
            Debuger.LogError("换人退场事件是角色不在指定控制器");
            return false;
        }
        changeRoleExitController.ChangeRole();
        return true;
    }
}
