/*
 * A stationary enemy that runs the attack AI on every update. When a scene object named
 * "mod_taitanshixiang_01" exists, the role takes that object's position and rotation and
 * deactivates it. The role then uses RoleLogicGiant, whose OnDestroy simply returns true. Rotation
 * is disabled, grounding is switched off and the NoMove buff type is applied.
 */
using UnityEngine;

public class GiantRole : BaseRole
{
    public GiantRole(RolePrototype prototype, Vector3 pos, Vector3 rot)
    {
        CreateObject(prototype, pos, Quaternion.Euler(rot), Team.Enemy, false);
        m_isNeedGround = false;
    }

    public override void OnUpdate()
    {
        skillAgent.AttackAI();
    }

    protected override void AfterCreateGO()
    {
        GameObject obj = GameObject.Find("mod_taitanshixiang_01");
        if (obj != null)
        {
            transform.position = obj.transform.position;
            transform.rotation = obj.transform.rotation;
            obj.SetActive(false);
        }
    
        SetRoleLogic(new RoleLogicGiant());

        baseController.controller.SetBornAndDefaultCtrl("巨人", "出生");
        buffAgent.ChangeBuffType(BuffBaseAgent.Type.NoMove, 1);
    }

    public override bool IsCanRotate()
    {
        return false;
    }
}


public class RoleLogicGiant : RoleLogicEnemy
{
    public RoleLogicGiant():base()
    {

    }

    public override bool OnDestroy()
    { 
        return true;  
    }
}
