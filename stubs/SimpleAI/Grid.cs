// Replacement for the path-finding library (SimpleAI), written from the game's calls: the cell grid that
// src/SimpleAI/SolidityGrid.cs builds on. Cells run in columns along x and rows along z from Origin, the
// lower-left corner; a cell's index is row * columns + column.
using UnityEngine;

namespace SimpleAI
{
    public class Grid
    {
        protected Vector3 m_origin;
        protected int m_numberOfRows;
        protected int m_numberOfColumns;
        protected float m_cellSize;

        public Grid() { }

        public virtual void Awake(Vector3 origin, int numRows, int numCols, float cellSize, bool show)
        {
            m_origin = origin;
            m_numberOfRows = numRows;
            m_numberOfColumns = numCols;
            m_cellSize = cellSize;
        }

        public Vector3 Origin { get { return m_origin; } }
        public float CellSize { get { return m_cellSize; } }

        public int NumberOfColumns { get { return m_numberOfColumns; } }
        public int NumberOfCells { get { return m_numberOfRows * m_numberOfColumns; } }

        public bool IsInBounds(int index)
        {
            return index >= 0 && index < NumberOfCells;
        }

        public bool IsInBounds(int col, int row)
        {
            return col >= 0 && col < m_numberOfColumns && row >= 0 && row < m_numberOfRows;
        }

        public int GetColumn(int index)
        {
            return index % m_numberOfColumns;
        }

        public int GetRow(int index)
        {
            return index / m_numberOfColumns;
        }

        public int GetCellIndex(int col, int row)
        {
            return IsInBounds(col, row) ? row * m_numberOfColumns + col : -1;
        }

        /// <summary>The cell holding a world position, -1 outside the grid.</summary>
        public int GetCellIndex(Vector3 pos)
        {
            int col = Mathf.FloorToInt((pos.x - m_origin.x) / m_cellSize);
            int row = Mathf.FloorToInt((pos.z - m_origin.z) / m_cellSize);
            return GetCellIndex(col, row);
        }

        /// <summary>The world position of a cell's centre, at the grid's height.</summary>
        public Vector3 GetCellPosition(int col, int row)
        {
            return new Vector3(m_origin.x + (col + 0.5f) * m_cellSize, m_origin.y, m_origin.z + (row + 0.5f) * m_cellSize);
        }

        public Vector3 GetCellPosition(int index)
        {
            return GetCellPosition(GetColumn(index), GetRow(index));
        }
    }
}
