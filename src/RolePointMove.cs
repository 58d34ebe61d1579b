/*
 * Straight-line move strategy. SetTargetGO must be called before UpdateMove or IsFinish, both of
 * which read the target object. UpdateMove returns false once movement calculation yields nullV3,
 * and IsFinish holds within 0.5 units.
 */
using UnityEngine;

public class RolePointMove : RoleBaseMove
{
    private RoleController baseController;
    private BaseRole m_role;

    public RolePointMove(BaseRole role)
    {
        m_role = role;
        baseController = role.baseController;
    }

    public override void InitMove()
    {

    }
    public override void StopMove()
    {
    }

    public override bool UpdateMove()
    {
        Vector3 diretion = RoleMoveControl.CalculateSpeedAddDirection(baseController, targetGO.transform.position, true);
        if (diretion == Controller.nullV3)
            return false;

        return true;
    }

    private GameObject targetGO;
    public override void SetTargetGO(GameObject go)
    {
        targetGO = go;
    }

    public override bool IsFinish()
    {
        return Vector3.Distance(targetGO.transform.position, m_role.transform.position) < 0.5f;
    }
}
