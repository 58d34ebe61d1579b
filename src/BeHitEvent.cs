/*
 * Switches a target's controller to the state named by NAME with no parameters, and exposes this
 * as a static Play so other code can trigger it directly.
 */
using UnityEngine;

public class BeHitEvent : BaseEvent
{
    public const string NAME = "被击";

    public BeHitEvent()
    {

    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        Play(source, target);
        return true;
    }

    public static bool Play(BaseRole source, BaseRole target)
    {
        if (target == null || target.transform == null)
        {
            return false;
        }

        target.baseController.controller.SetController(NAME, null);
        return true;
    }
}
