// Replacement for the path-finding library (SimpleAI), written from the game's calls: sends an agent to a
// game object. It asks for a path to where the object stands and, while the object keeps moving, asks again
// at most once every replan interval (seconds) once the object has left the planned goal cell.
using UnityEngine;
using SimpleAI.Navigation;

[RequireComponent(typeof(PathAgentComponent), typeof(SteeringAgentComponent))]
public class NavigationAgentComponent : MonoBehaviour
{
    GameObject m_target;
    float m_replanInterval;
    float m_lastPlanTime;
    Vector3 m_plannedGoal;

    public void MoveToGameObject(GameObject target, float replanInterval)
    {
        m_target = target;
        m_replanInterval = replanInterval;
        if (target != null)
        {
            Plan();
        }
    }

    public void CancelActiveRequest()
    {
        m_target = null;
        GetComponent<PathAgentComponent>().CancelActiveRequest();
        GetComponent<SteeringAgentComponent>().StopSteering();
    }

    void Plan()
    {
        m_lastPlanTime = Time.time;
        m_plannedGoal = m_target.transform.position;
        GetComponent<PathAgentComponent>().RequestPath(transform.position, m_plannedGoal);
    }

    void Update()
    {
        if (m_target == null)
        {
            return;
        }
        PathAgentComponent pathAgent = GetComponent<PathAgentComponent>();
        if (pathAgent.PathRequestQuery != null || Time.time - m_lastPlanTime < m_replanInterval)
        {
            return;
        }
        PathManagerComponent manager = pathAgent.m_pathManager;
        PathGridComponent grid = manager != null ? manager.GetComponent<PathGridComponent>() : null;
        float cellSize = grid != null ? grid.PathGrid.CellSize : 0.5f;
        Vector3 moved = m_target.transform.position - m_plannedGoal;
        moved.y = 0;
        if (moved.magnitude > cellSize)
        {
            Plan();
        }
    }
}
