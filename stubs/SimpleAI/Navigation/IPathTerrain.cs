// Replacement for the path-finding library (SimpleAI), written from the game's calls: what the planner
// searches over, a set of path nodes with neighbours and costs.
using UnityEngine;

namespace SimpleAI.Navigation
{
    public interface IPathTerrain
    {
        int NumberOfPathNodes { get; }
        Vector3 GetPathNodePos(int index);
        /// <summary>Fills neighbors with the open nodes next to index and returns how many there are.</summary>
        int GetNeighbors(int index, int[] neighbors, int goalIndex);
        float GetGCost(int fromIndex, int toIndex);
        float GetHCost(int fromIndex, int goalIndex);
    }
}
