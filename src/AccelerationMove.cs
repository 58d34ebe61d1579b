/*
 * Moves something a set distance along one direction over a set time, at constant speed, speeding
 * up from rest, or slowing down to rest. PlaySpeed works out the start speed and the acceleration.
 * Each UpdateMove call then returns that frame's displacement until the distance is covered, the
 * speed reaches zero or the time runs out.
 */
using System;
using UnityEngine;

public class AccelerationMove
{
    public enum Type
    {
        FIX,
        UP,
        DOWN,
    }
    private float m_speed;
    private float m_acceleration;
    private float m_needDistance;
    private Vector3 m_moveForward;
    private Vector3 m_oldPos;
    private Vector3 m_curPos;
    private float m_playTime;
    private bool m_finish = false;

    public void Reset()
    {
        m_finish = true;
    }

    /// <summary>
    /// The chosen speeds cover exactly moveLen in moveTime. With moveLen 10 and moveTime 2, DOWN
    /// starts at 10 with acceleration -5, UP starts at 0 with acceleration 5, and FIX stays at 5.
    /// </summary>
    public void PlaySpeed(float moveLen, float moveTime, Type type, Vector3 forward)
    {
        m_curPos = m_oldPos = Vector3.zero;
        m_moveForward = forward.normalized;
        m_needDistance = moveLen;
        if (moveTime == 0 || moveLen == 0)
        {
            m_finish = true;
            return;
        }
        if (type == Type.DOWN)
        {
            m_speed = 2 * m_needDistance / moveTime;
            m_acceleration = -m_speed / moveTime;
        }
        else if (type == Type.UP)
        {
            m_speed = 0;
            m_acceleration = 2 * m_needDistance / moveTime / moveTime;
        }
        else
        {
            m_speed = moveLen / moveTime;
            m_acceleration = 0;
        }
        m_finish = false;
        m_playTime = moveTime;
    }

    public Vector3 UpdateMove()
    {
        if (m_finish)
        {
            return Vector3.zero;
        }
        float dt = Time.deltaTime;
        m_playTime -= dt;
        // Speed is updated before the step is taken, so each frame moves at its end-of-frame
        // speed.
        m_speed += m_acceleration * dt;
        // m_oldPos stays at zero, so this is the distance travelled so far.
        float curMoveLen = Vector3.Distance(m_curPos, m_oldPos);
        float thisMoveLen = m_speed * dt;
        if (curMoveLen + thisMoveLen >= m_needDistance 
            || (m_speed < 0.00001 && m_acceleration <= 0) 
            || m_playTime < 0)
        {
            // The last step is clamped to the distance left, so the total never exceeds
            // m_needDistance.
            thisMoveLen = m_needDistance - curMoveLen;
            m_finish = true;
        }

        Vector3 move = m_moveForward * thisMoveLen;
        m_curPos += move;
        return move;
    }

    public bool IsFinish()
    {
        return m_finish;
    }
}
