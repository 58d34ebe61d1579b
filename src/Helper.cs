/*
 * An allied helper unit built from a prototype id through the role pool. Create looks up the
 * prototype, takes a pooled Helper, resets and initializes it as a Friend-team object, and turns
 * off event triggering. AfterCreateGO grounds it and binds the "援军控制" controller to the battle
 * player before registering it with the birth state. Each update either runs attack AI or, when a
 * path-hatred controller has lost its target, forces control back to "援军控制".
 */
using UnityEngine;

public class Helper : BaseRole
{
    public Helper()
    {
    }

    public override void Reset()
    {
        base.Reset();

    }

    public override void Free()
    {
        base.Free();
        // Returns this instance to the Helper pool after the base cleanup.
        BaseRolePool.Free<Helper>(this);
    }

    public static Helper Create(string roleid, Vector3 pos, Quaternion rot)
    {
        RolePrototype prototype = RolePrototype.Get(roleid);
        if (prototype == null)
        {
            Debuger.LogError("创建Helper类型角色失败，找不到roleid : " + roleid);
            // An unknown roleid is logged and yields null, so callers must check the result.
            return null;
        }

        Helper role = BaseRolePool.Create<Helper>();
        role.Reset();
        role.InitNew();
        role.Init(prototype, pos, rot);
        role.SetCanBeTriggerEvent(false);
        return role;
    }
    public void Init(RolePrototype prototype, Vector3 pos, Quaternion rot)
    {
        this.name = prototype.name;

        CreateObject(prototype, pos, rot, IObject.Team.Friend, false);

        m_hartred.SetFov(0.0f);
    }
    protected override void AfterCreateGO()
    {
        SetGroundPosition( transform.position );

        // The cast assumes the controller registered under that name is a HelperController, and it
        // throws InvalidCastException if it is not.
        HelperController ctrl = (HelperController)baseController.controller.GetController("援军控制");
        ctrl.SetHelperController(this, MainThread.instance.roleManager.battlePlayer, 0, 0);

        baseController.controller.SetBornAndDefaultCtrl("援军控制", "出生");

        baseController.AniPlayDaijiLoop(false);
    }

    public override void OnUpdate()
    {
        Controller ctrl = baseController.controller.GetCurController();
        if (ctrl != null && ctrl is PathHartedController)
        {
            PathHartedController pctrl = (PathHartedController)ctrl;

            // With no hatred target there is nothing left to chase, so the helper is sent back to
            // its own controller instead of running attack AI.
            if (m_hartred.GetTarget() == null)
            {
                baseController.controller.ForceChangeController("援军控制", null);
            }
            else
            {
                skillAgent.AttackAI();
            }
        }
        else
        {
            skillAgent.AttackAI();
        }
    }

    /// <summary>
    /// Helpers never gain hatred from being hurt.
    /// </summary>
    public override bool IsAddHatredWhenHurt()
    {
        return false;
    }

    public override bool IsCanHasHpBar()
    {
        return true;
    }
}
