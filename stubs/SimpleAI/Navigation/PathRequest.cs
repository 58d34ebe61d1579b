// Replacement for the path-finding library (SimpleAI), written from the game's calls: one agent's request for
// a path, from where it stands to a goal position, and its answer.
using System.Collections.Generic;
using UnityEngine;
using SimpleAI.Planning;

namespace SimpleAI.Navigation
{
    public class PathRequest
    {
        public PathAgentComponent Agent;
        public Vector3 Start;
        public Vector3 Goal;
        public bool Canceled;
        public bool Succeeded;
        /// <summary>The waypoints, the start cell dropped and the goal position itself last.</summary>
        public List<Vector3> Path;
        /// <summary>The request's own search, kept between frames.</summary>
        public PathPlanner Planner;
    }
}
