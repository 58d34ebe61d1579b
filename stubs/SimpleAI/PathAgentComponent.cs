// Replacement for the path-finding library (SimpleAI), written from the game's calls: an agent's link to the
// level's path manager. It holds the agent's open request (PathRequestQuery, null when none is waiting) and
// gives a found path to the agent's steering.
using UnityEngine;
using SimpleAI.Navigation;

public class PathAgentComponent : MonoBehaviour
{
    public PathManagerComponent m_pathManager;

    PathRequest m_request;

    public PathRequest PathRequestQuery
    {
        get { return m_request; }
    }

    public bool RequestPath(Vector3 start, Vector3 goal)
    {
        CancelActiveRequest();
        if (m_pathManager == null)
        {
            return false;
        }
        m_request = m_pathManager.RequestPathPlan(this, start, goal);
        return true;
    }

    public void CancelActiveRequest()
    {
        if (m_request != null && m_pathManager != null)
        {
            m_pathManager.CancelRequest(m_request);
        }
        m_request = null;
    }

    public void OnPathRequestCompleted(PathRequest request)
    {
        if (request != m_request)
        {
            return;
        }
        m_request = null;
        SteeringAgentComponent steering = GetComponent<SteeringAgentComponent>();
        if (steering != null && request.Succeeded)
        {
            steering.SetPath(request.Path);
        }
    }
}
