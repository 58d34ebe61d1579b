// Replacement for the path-finding library (SimpleAI), written from the game's calls: the level's walk grid.
// It is the SolidityGrid of src/SimpleAI as path terrain: eight neighbours a cell, a diagonal step only
// where both side cells are open, step cost the distance plus the cell's cost near obstacles.
using UnityEngine;

namespace SimpleAI.Navigation
{
    public class PathGrid : SolidityGrid, IPathTerrain
    {
        static readonly int[] s_colStep = { 1, -1, 0, 0, 1, 1, -1, -1 };
        static readonly int[] s_rowStep = { 0, 0, 1, -1, 1, -1, 1, -1 };

        public int NumberOfPathNodes { get { return NumberOfCells; } }

        public int GetPathNodeIndex(Vector3 pos)
        {
            return GetCellIndex(pos);
        }

        public Vector3 GetPathNodePos(int index)
        {
            return GetCellPosition(index);
        }

        /// <summary>The goal cell is always enterable: a target stands on its own footprint.</summary>
        public int GetNeighbors(int index, int[] neighbors, int goalIndex)
        {
            int col = GetColumn(index);
            int row = GetRow(index);
            int count = 0;
            for (int i = 0; i < 8; i++)
            {
                int c = col + s_colStep[i];
                int r = row + s_rowStep[i];
                if (!IsInBounds(c, r)) continue;
                int n = r * NumberOfColumns + c;
                if (n != goalIndex && IsBlocked(n)) continue;
                if (i >= 4 && (IsOpen(c, row, goalIndex) == false || IsOpen(col, r, goalIndex) == false)) continue;
                neighbors[count++] = n;
            }
            return count;
        }

        bool IsOpen(int col, int row, int goalIndex)
        {
            int n = row * NumberOfColumns + col;
            return n == goalIndex || !IsBlocked(n);
        }

        public float GetGCost(int fromIndex, int toIndex)
        {
            bool diagonal = GetColumn(fromIndex) != GetColumn(toIndex) && GetRow(fromIndex) != GetRow(toIndex);
            return (diagonal ? 1.41421356f : 1f) * CellSize + GetCellCost(toIndex);
        }

        /// <summary>Octile distance: never more than the cheapest real way, so A* finds the shortest path.</summary>
        public float GetHCost(int fromIndex, int goalIndex)
        {
            int dc = Mathf.Abs(GetColumn(fromIndex) - GetColumn(goalIndex));
            int dr = Mathf.Abs(GetRow(fromIndex) - GetRow(goalIndex));
            int straight = Mathf.Abs(dc - dr);
            int diagonal = Mathf.Min(dc, dr);
            return (straight + diagonal * 1.41421356f) * CellSize;
        }
    }
}
