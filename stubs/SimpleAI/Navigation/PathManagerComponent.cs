// Replacement for the path-finding library (SimpleAI), written from the game's calls: takes the agents' path
// requests and runs their A* searches over frames, in turn, at most m_maxNumberOfCyclesPerFrame node
// expansions a frame in all and m_maxNumberOfCyclesPerPlanner a search, handing each answer to its agent.
using System.Collections.Generic;
using UnityEngine;
using SimpleAI.Planning;

namespace SimpleAI.Navigation
{
    public class PathManagerComponent : MonoBehaviour
    {
        public int m_maxNumberOfCyclesPerFrame = 10;
        public int m_maxNumberOfCyclesPerPlanner = 5;

        readonly List<PathRequest> m_requests = new List<PathRequest>();

        public PathRequest RequestPathPlan(PathAgentComponent agent, Vector3 start, Vector3 goal)
        {
            PathRequest request = new PathRequest();
            request.Agent = agent;
            request.Start = start;
            request.Goal = goal;
            m_requests.Add(request);
            return request;
        }

        public void CancelRequest(PathRequest request)
        {
            if (request == null) return;
            request.Canceled = true;
            m_requests.Remove(request);
        }

        void Update()
        {
            PathGridComponent gridComponent = GetComponent<PathGridComponent>();
            if (gridComponent == null) return;
            PathGrid grid = gridComponent.PathGrid;

            int cyclesLeft = m_maxNumberOfCyclesPerFrame;
            int turns = m_requests.Count;
            while (cyclesLeft > 0 && turns-- > 0 && m_requests.Count > 0)
            {
                PathRequest request = m_requests[0];
                m_requests.RemoveAt(0);
                if (request.Planner == null)
                {
                    request.Planner = new PathPlanner();
                    request.Planner.Awake(grid);
                    request.Planner.StartPlan(grid.GetPathNodeIndex(request.Start), grid.GetPathNodeIndex(request.Goal));
                }
                cyclesLeft -= request.Planner.Update(Mathf.Min(cyclesLeft, Mathf.Max(1, m_maxNumberOfCyclesPerPlanner)));
                if (request.Planner.PlanStatus == PathPlanner.Status.Planning)
                {
                    m_requests.Add(request);
                }
                else
                {
                    Finish(request);
                }
            }
        }

        void Finish(PathRequest request)
        {
            request.Succeeded = request.Planner.PlanStatus == PathPlanner.Status.Succeeded;
            if (request.Succeeded)
            {
                // The cell centres between start and goal, then the goal position itself.
                List<Vector3> path = request.Planner.GetSolutionPath();
                if (path.Count > 0) path.RemoveAt(0);
                if (path.Count > 0) path.RemoveAt(path.Count - 1);
                Vector3 goal = request.Goal;
                goal.y = request.Start.y;
                path.Add(goal);
                for (int i = 0; i < path.Count; i++)
                {
                    Vector3 p = path[i];
                    p.y = request.Start.y;
                    path[i] = p;
                }
                request.Path = path;
            }
            request.Planner = null;
            if (request.Agent != null)
            {
                request.Agent.OnPathRequestCompleted(request);
            }
        }
    }
}
