// Replacement for the path-finding library (SimpleAI), written from the game's calls: an A* search over an
// IPathTerrain that runs a given number of cycles (node expansions) at a time, so a path manager can spread
// a search over frames. It ends when the ReachedGoalNode_SuccessCondition of src/SimpleAI holds.
using System.Collections.Generic;
using UnityEngine;
using SimpleAI.Navigation;

namespace SimpleAI.Planning
{
    public class PathPlanner
    {
        public enum Status { Idle, Planning, Succeeded, Failed }

        IPathTerrain m_terrain;
        Node[] m_nodes;
        readonly List<Node> m_open = new List<Node>();
        int m_searchId;
        readonly ReachedGoalNode_SuccessCondition m_success = new ReachedGoalNode_SuccessCondition();
        int[] m_neighbors = new int[8];
        int m_goalIndex;
        Node m_solution;

        public Status PlanStatus { get; private set; }

        public void Awake(IPathTerrain terrain)
        {
            m_terrain = terrain;
            m_nodes = new Node[terrain.NumberOfPathNodes];
            PlanStatus = Status.Idle;
        }

        Node GetNode(int index)
        {
            Node node = m_nodes[index];
            if (node == null)
            {
                node = m_nodes[index] = new Node();
            }
            if (node.SearchId != m_searchId)
            {
                node.Reset(index);
                node.SearchId = m_searchId;
            }
            return node;
        }

        public void StartPlan(int startIndex, int goalIndex)
        {
            m_searchId++;
            m_open.Clear();
            m_solution = null;

            if (startIndex < 0 || goalIndex < 0 || startIndex >= m_nodes.Length || goalIndex >= m_nodes.Length)
            {
                PlanStatus = Status.Failed;
                return;
            }
            m_goalIndex = goalIndex;
            m_success.Awake(GetNode(goalIndex));

            Node start = GetNode(startIndex);
            start.G = 0;
            start.F = m_terrain.GetHCost(startIndex, goalIndex);
            start.State = Node.Status.Open;
            m_open.Add(start);
            PlanStatus = Status.Planning;
        }

        /// <summary>Runs up to maxCycles node expansions; returns the number used.</summary>
        public int Update(int maxCycles)
        {
            int cycles = 0;
            while (PlanStatus == Status.Planning && cycles < maxCycles)
            {
                cycles++;
                if (m_open.Count == 0)
                {
                    PlanStatus = Status.Failed;
                    break;
                }
                int best = 0;
                for (int i = 1; i < m_open.Count; i++)
                {
                    if (m_open[i].F < m_open[best].F) best = i;
                }
                Node current = m_open[best];
                m_open[best] = m_open[m_open.Count - 1];
                m_open.RemoveAt(m_open.Count - 1);
                current.State = Node.Status.Closed;

                if (m_success.Evaluate(current))
                {
                    m_solution = current;
                    PlanStatus = Status.Succeeded;
                    break;
                }

                int count = m_terrain.GetNeighbors(current.Index, m_neighbors, m_goalIndex);
                for (int i = 0; i < count; i++)
                {
                    Node next = GetNode(m_neighbors[i]);
                    if (next.State == Node.Status.Closed) continue;
                    float g = current.G + m_terrain.GetGCost(current.Index, next.Index);
                    if (next.State == Node.Status.Open && g >= next.G) continue;
                    next.G = g;
                    next.F = g + m_terrain.GetHCost(next.Index, m_goalIndex);
                    next.Parent = current;
                    if (next.State != Node.Status.Open)
                    {
                        next.State = Node.Status.Open;
                        m_open.Add(next);
                    }
                }
            }
            return cycles;
        }

        /// <summary>The node positions of the found path, start first.</summary>
        public List<Vector3> GetSolutionPath()
        {
            List<Vector3> path = new List<Vector3>();
            for (Node n = m_solution; n != null; n = n.Parent)
            {
                path.Insert(0, m_terrain.GetPathNodePos(n.Index));
            }
            return path;
        }
    }
}
