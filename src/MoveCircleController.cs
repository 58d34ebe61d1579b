/*
 * Strafes a role sideways around its m_hartred target for a set time, choosing a side at random on
 * entry. OnInitState reads duration, keep distance and speed from para[0], para[1] and para[2];
 * Update ends the controller when the target is missing, the time is up or CircleMove reports a
 * collision.
 */
using UnityEngine;

public class MoveCircleController : Controller
{
    public const string ST_NAME = "旋转";

    float m_moveSpeed = 3f;
    float m_keepDistance = 1f;
    bool m_moveLeft = false;

    float m_moveTimeLen = 0;
    BaseRole m_target; 
    float m_timeRecord;

    /// <summary>
    /// The flattened unit vector to the target is turned 90 degrees one way or the other about y;
    /// inside keepDistance a fifth of the toward vector is subtracted so the role drifts outward.
    /// With the target straight ahead along +z and the 90 degree turn, the sideways vector is (1,
    /// 0, 0), and when close it becomes (1, 0, -0.2) before normalizing. Returns true only for a
    /// role whose m_isMe is false and whose move control reports a collision.
    /// </summary>
    static public bool CircleMove(RoleController baseController, BaseRole target, bool isLeft, float keepDistance, float speed)
    {
        if (target.transform == null || baseController.transform == null)
        {
            return false;
        }

        bool close = Vector3.Distance(target.transform.position, baseController.transform.position) < keepDistance;
        Vector3 pos = target.transform.position - baseController.transform.position;
        pos.y = 0;
        pos.Normalize();

        float angle = isLeft ? 90 : -90;
        Vector3 direPos = Quaternion.Euler(0, angle, 0) * pos;

        Vector3 dire;
        if (close)
        {
            dire = direPos - pos / 5.0f;
        }
        else
        {
            dire = direPos;
        }

        dire.Normalize();

        Vector3 lastPos = baseController.m_lastPos;

        baseController.movectrl.SetRunSpeed(dire * speed);
        RoleMoveControl.SmoothRotation(baseController, lastPos);

        if (!baseController.character.m_isMe && baseController.movectrl.IsColliderOther())
        {
            return true;
        }
        return false;
    }

    override public void Update()
    {
        // Duration is measured on MainTime's timePass from the time recorded in OnInitState.
        if (m_target == null || MainTime.instance.timePass - m_timeRecord > m_moveTimeLen)
        {
            ExitController();
            return;
        }

        if (baseController.character.transform == null)
        {
            return;
        }

        if (!baseController.CtrlCanMove())
        {
            return;
        }

        if (CircleMove(m_baseController, m_target, m_moveLeft, m_keepDistance, m_moveSpeed))
        {
            ExitController();
           return;
        }
    }

    override public void OnInitState(string preCtrl, object[] para)
    {
        m_target = baseController.character.m_hartred.GetTarget();
        m_moveTimeLen = (float)para[0];
        m_keepDistance = (float)para[1];
        m_moveSpeed = (float)para[2];
        m_timeRecord = MainTime.instance.timePass;
        m_moveLeft = Random.Range(0, 100) < 50 ? true : false;
    }
}
