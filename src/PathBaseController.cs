/*
 * Gives path-following controllers a point mover and a path mover, one of which BeginPath selects
 * and SetTarget feeds with a target GameObject. Init must run before BeginPath, and BeginPath
 * before SetTarget or UpdateMove, since they use the movers Init creates and the one BeginPath
 * picks. Pausing idles the role and raises the controller's path-pause flag, which UpdateMove
 * lowers again while moving.
 */
using UnityEngine;

public class PathBaseController : Controller
{
    protected BaseRole m_role;
    protected GameObject m_targetGO;

    RolePointMove m_pointMove;
    RolePathMove m_pathMove;
    RoleBaseMove m_curMove;

    float m_maxSpeed;
    float m_speedUpdateTime;

    public void Init(BaseRole role)
    {
        m_role = role;

        m_pointMove = new RolePointMove(role);
        m_pathMove = new RolePathMove(role);
    }

    public void BeginPath(bool usePath = true)
    {
        m_targetGO = null;
        m_pointMove.InitMove();
        m_pathMove.InitMove();
        if (usePath)
        {
            m_curMove = m_pathMove;
        }
        else
        {
            m_curMove = m_pointMove;
        }
    }

    /// <summary>
    /// Pauses first so the role is left idle, stops both movers, then lowers the pause flag again
    /// and sets m_targetIsMove back to true.
    /// </summary>
    public void StopPath()
    {
        PausePath();

        m_pointMove.StopMove();
        m_pathMove.StopMove();
        ResumePath();
        baseController.movectrl.m_agentsteering.m_targetIsMove = true;
    }


    public void PausePath()
    {
        baseController.movectrl.SetDaiJi();
        baseController.m_pathPause = true;
    }

    public void ResumePath()
    {
        baseController.m_pathPause = false;
    }

    public void UseCustomMove(bool active)
    {
        m_pathMove.UseCustomMove(active);
    }

    public void SetCustomMove(bool withRotate, float moveSpeed)
    {
        m_pathMove.SetCustomMove(withRotate, moveSpeed);
    }


    /// <summary>
    /// Ignored for a dead role; a null target clears the stored target but passes nothing to the
    /// mover.
    /// </summary>
    public void SetTarget(GameObject target, bool targetIsMove = true)
    {
        if (m_role.isdeath)
        {
            return;
        }

        m_targetGO = target;
        if (target != null)
        {
            m_curMove.SetTargetGO(target);
        }

        baseController.movectrl.m_agentsteering.m_targetIsMove = targetIsMove;
    }

    public GameObject GetTarget()
    {
        return m_targetGO;
    }

    /// <summary>
    /// Returns true while still moving. It returns false with no active target, when within
    /// distance, where it also pauses and turns, or when the mover's UpdateMove returns false and
    /// finishWhenFinish is true; with finishWhenFinish false the role keeps running straight at the
    /// target at its true move speed.
    /// </summary>
    public bool UpdateMove(float distance, bool finishWhenFinish = true)
    {
        if (m_targetGO == null || !m_targetGO.activeSelf)
        {
            return false;
        }

        if (HandelDistanceClose(m_targetGO.transform.position, distance))
        {
            return false;
        }

        if (m_curMove.UpdateMove())
        {
            ResumePath();
            return true;
        }
        else if (!finishWhenFinish)
        {
            float speed = baseController.character.m_attriAgent.GetRoleTrueMoveSpeed();
            Vector3 direction = m_targetGO.transform.position - baseController.transform.position;
            direction.y = 0;
            direction.Normalize();
            baseController.movectrl.SetRunSpeed(direction * speed);
            RoleMoveControl.SmoothRotationToRole(baseController, m_targetGO.transform.position);
            ResumePath();
            return true;
        }
        return false;
    }

    public static void UpdateSmoothRotation(RoleController ctrl, Vector3 toPos)
    {
        Vector3 dir = toPos - ctrl.transform.position;
        dir.y = 0;
        dir.Normalize();
        if (dir != Vector3.zero)
        {
            // The slerp factor is rotation speed times logic delta, so 10 and 0.02 close 20% of
            // the remaining angle per call.
            ctrl.transform.rotation = Quaternion.Slerp(ctrl.transform.rotation, Quaternion.LookRotation(dir), ctrl.movectrl.GetRotationSpeed() * MainTime.instance.logicTimeDelta);
        }
    }

    public bool HandelDistanceClose(Vector3 toPos, float distance, bool isRotate = true)
    {
        // Height is ignored by copying the role's y, so a target 3 units above and 0.5 across
        // counts as within 1.
        toPos.y = baseController.character.transform.position.y;
        if (Vector3.Distance(baseController.character.transform.position, toPos) <= distance)
        {
            if (isRotate)
            {
                UpdateSmoothRotation(baseController, toPos);
            }
            PausePath();
            return true;
        }
        return false;
    }
}
