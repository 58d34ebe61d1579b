// Replacement for the path-finding library (SimpleAI), written from the game's calls: walks an agent along
// its path, waypoint by waypoint, at m_maxSpeed, turning it toward where it goes. It moves once a frame,
// from its own Update or from the role's move control (UpdateMove), whichever comes first.
using System.Collections.Generic;
using UnityEngine;

public class SteeringAgentComponent : MonoBehaviour
{
    /// <summary>With a moving target the end of a path is not the end of the walk: a new path follows.</summary>
    public bool m_targetIsMove = true;
    public float m_maxSpeed = 5f;
    public float m_turnSpeed = 10f;
    public float m_arriveDistance = 0.1f;

    List<Vector3> m_path;
    int m_next;
    bool m_steering;
    bool m_finish;
    int m_movedFrame = -1;

    public void StartSteering()
    {
        m_steering = true;
        m_finish = false;
    }

    public void StopSteering()
    {
        m_steering = false;
        m_path = null;
    }

    public void SetPath(List<Vector3> path)
    {
        m_path = path;
        m_next = 0;
        m_finish = false;
    }

    public bool IsHasPath()
    {
        return m_steering && m_path != null && m_next < m_path.Count;
    }

    public bool IsFinish()
    {
        return m_finish;
    }

    public void UpdateMove()
    {
        if (!IsHasPath() || m_movedFrame == Time.frameCount)
        {
            return;
        }
        m_movedFrame = Time.frameCount;

        Vector3 pos = transform.position;
        Vector3 waypoint = m_path[m_next];
        waypoint.y = pos.y;
        while ((waypoint - pos).magnitude <= m_arriveDistance)
        {
            if (++m_next >= m_path.Count)
            {
                m_path = null;
                m_finish = !m_targetIsMove;
                return;
            }
            waypoint = m_path[m_next];
            waypoint.y = pos.y;
        }

        Vector3 dir = waypoint - pos;
        transform.position = Vector3.MoveTowards(pos, waypoint, m_maxSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * m_turnSpeed);
    }

    void Update()
    {
        UpdateMove();
    }
}
