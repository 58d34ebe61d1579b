// Replacement for the path-finding library (SimpleAI), written from the game's calls: the component of the
// level's path object that holds the walk grid. The grid starts at this object's position; every cell is
// blocked until the terrain footprints ("[Terrains]", "Born") add ground to it.
using UnityEngine;

namespace SimpleAI.Navigation
{
    public class PathGridComponent : MonoBehaviour
    {
        public int m_numberOfRows = 100;
        public int m_numberOfColumns = 100;
        public float m_cellSize = 0.5f;
        public bool m_debugShow = false;
        /// <summary>Roles follow the ground height measured for each cell (SolidityGrid.GetHeigth).</summary>
        public bool UseHeightCell = false;

        PathGrid m_grid;

        /// <summary>Built on first use, so footprints enabled before this Awake still find it.</summary>
        public PathGrid PathGrid
        {
            get
            {
                if (m_grid == null)
                {
                    m_grid = new PathGrid();
                    m_grid.Awake(transform.position, m_numberOfRows, m_numberOfColumns, m_cellSize, m_debugShow);
                    m_grid.ResetFixSolidty();
                }
                return m_grid;
            }
        }

        void Awake()
        {
            PathGrid grid = PathGrid;
        }
    }
}
