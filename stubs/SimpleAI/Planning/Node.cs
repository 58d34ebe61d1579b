// Replacement for the path-finding library (SimpleAI), written from the game's calls: one search node of the
// planner, a path node index with its costs and the node it was reached from.
namespace SimpleAI.Planning
{
    public class Node
    {
        public enum Status { Unvisited, Open, Closed }

        public int Index;
        public Node Parent;
        public float G;
        public float F;
        public Status State;
        /// <summary>The search that last reset this node; older values mean unvisited in this search.</summary>
        public int SearchId;

        public void Reset(int index)
        {
            Index = index;
            Parent = null;
            G = 0;
            F = 0;
            State = Status.Unvisited;
        }
    }
}
