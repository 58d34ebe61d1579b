using PackTool;
using UnityEngine;

namespace SimpleAI
{
    /// <summary>
    /// Castable from Grid, it adds a simple concept of solidity.
    /// </summary>
	public class SolidityGrid : Grid
	{
        /// <summary>
        /// Sentinel below any real ground. AccountHeight returns it when no ground is hit, and
        /// GetHeigth then treats the cell as having no height.
        /// </summary>
        private const float NO_HEIGHT = -10000;       

        public SolidityGrid() : base() { }

        /// <summary>
        /// Static, so every SolidityGrid instance shares these buffers; Awake on one grid resets
        /// the data of all.
        /// </summary>
        private static Bit2Array m_solidList = null;

        private static Array2D<short> m_fixSolidList;
        private static Array2D<short> m_moveSolidList;
        private static Array2D<short> m_terrainsList;
        private static Array2D<float> m_cellCostList;
        private static Array2D<float> m_heights;

        private static int m_numRows;
        private static int m_numCols;

        private static void InitBuf()
        {
            if (m_fixSolidList == null)
            {
                // Created once at 200 by 200, then Reset to each grid's size on every Awake.
                int maxrow = 200;
                int maxcol = 200;
                m_fixSolidList = new Array2D<short>(maxcol, maxrow);
                m_moveSolidList = new Array2D<short>(maxcol, maxrow);
                m_terrainsList = new Array2D<short>(maxcol, maxrow);
                m_cellCostList = new Array2D<float>(maxcol, maxrow);
                m_heights = new Array2D<float>(maxcol, maxrow);
            }        
        }

        /// <summary>
        /// Awake method
        /// </summary>
        /// <param name="origin">Origin of the grid on the game world. The lower left part of the grid.</param>
        /// <param name="numRows">Number of rows.</param>
        /// <param name="numCols">Number of columns.</param>
        /// <param name="cellSize">Size of a grid cell.</param>
        /// <param name="show">flag if the pathfinding grid will be shown or not</param>
        public override void Awake(Vector3 origin, int numRows, int numCols, float cellSize, bool show)
		{
			// Execute the Awake from the parent class
			base.Awake(origin, numRows, numCols, cellSize, show);

            InitBuf();
			
            if (m_solidList != null)
            {
                // The previous bit array goes back to the pool before a new one is taken for the
                // new size.
                Bit2ArrayBuf.Free(m_solidList);
            }
            m_solidList = Bit2ArrayBuf.Get(numCols, numRows);

			m_fixSolidList.Reset(numCols, numRows);
            m_terrainsList.Reset(numCols, numRows);
            m_cellCostList.Reset(numCols, numRows);
            m_moveSolidList.Reset(numCols, numRows);
            m_heights.Reset(numCols, numRows);

			m_numRows = numRows;
			m_numCols = numCols;
		}

        public bool IsPosCanBorn(float x, float z)
        {
            float left = x - Origin.x;
            float top = z - Origin.z;

            // The cast truncates toward zero, so an offset of -0.4 with cell size 1 gives column 0
            // and still counts as inside the grid.
            int col = (int)(left / CellSize);
            int row = (int)(top / CellSize);

            if (IsInBounds(col, row))
            {
                // A unit may spawn where there is ground and no fixed obstacle; moving units are
                // ignored here.
                return m_terrainsList[col, row] > 0 && m_fixSolidList[col, row] == 0;
            }

            return false;
        }

		/// <summary>
		/// Method to set the solidity of a cell by using its index on the grid
		/// </summary>
		/// <param name="cellIndex">Index of the cell on the grid</param>
		/// <param name="bSolid">If the cell is solid or not</param>
		public void SetSolidity (int cellIndex, bool bSolid)
		{
			if (!IsInBounds(cellIndex)) return;
			
			int col = GetColumn (cellIndex);
			int row = GetRow (cellIndex);

			// This writes the combined flag directly and bypasses the counters; the next counted
			// update on this cell recomputes the flag and overwrites it.
			m_solidList [col, row] = bSolid;
		}

		/// <summary>
		/// Method to know if a cell is solid given its world position
		/// </summary>
		/// <param name="pos">World position</param>
		/// <returns>If the cell corresponding to this world position is solid or not</returns>
		public bool IsBlocked (Vector3 pos)
		{
			// First translate the world position to an index of the grid
			int cellIndex = GetCellIndex (pos);
			// Second check that the cell is inside the bounds
			bool bInBounds = IsInBounds (cellIndex);
			// Positions outside the grid count as blocked.
			if (!bInBounds) return true;

			// Get the row and column of the cell using its index
			int col = GetColumn (cellIndex);
			int row = GetRow (cellIndex);

			return m_solidList [col, row];
		}

		/// <summary>
		/// Method to know if a cell is solid given its index on the grid
		/// </summary>
		/// <param name="index">Index of the cell on the grid</param>
		/// <returns>If the cell with this index is solid or not</returns>
		public bool IsBlocked (int index)
		{
			int row = GetRow (index);
			int col = GetColumn (index);
			// Check that the cell is inside the bounds
			if (!IsInBounds (col, row)) return true;

			return m_solidList [col, row];
		}
        /// <summary>
        /// Every cell becomes blocked because its terrain count is zero; cells open again only when
        /// SetTerrainsSolidity adds ground. Costs and heights are kept.
        /// </summary>
        public void ResetFixSolidty()
        {
            for ( int c = 0 ; c < m_numCols ; c ++ )
            {
                for ( int r = 0 ; r < m_numRows ; r ++ )
                {
                    m_solidList[c, r] = true;
                    m_fixSolidList[c, r] = 0;
                    m_moveSolidList[c, r] = 0;
                    m_terrainsList[c, r] = 0;
                }
            }
        }
        /// <summary>
        /// Method to set the solidity of a cell by using its index on the grid
        /// </summary>
        /// <param name="cellIndex">Index of the cell on the grid</param>
        /// <param name="bSolid">If the cell is solid or not</param>
        public void SetMoveSolidity(int cellIndex, bool bSolid)
        {
            if (!IsInBounds(cellIndex)) return;

            int col = GetColumn(cellIndex);
            int row = GetRow(cellIndex);
            
            // Counted, so overlapping units each add one and the cell frees only when all have
            // removed theirs. Set and clear calls must pair up.
            if (bSolid)
            {
                m_moveSolidList[col, row]++;
            }
            else
            {
                m_moveSolidList[col, row]--;
            }

            // A cell is blocked if it has any fixed obstacle, any unit, or no ground.
            m_solidList[col, row] = m_fixSolidList[col, row] > 0 || m_moveSolidList[col, row] > 0 || m_terrainsList[col, row] == 0;
        }
        /// <summary>
        /// Fixed obstacles are counted the same way, so overlapping obstacles need one clear call
        /// each.
        /// </summary>
        public void SetFixSolidity(int cellIndex, bool bSolid)
        {
            if (!IsInBounds(cellIndex)) return;

            int col = GetColumn(cellIndex);
            int row = GetRow(cellIndex);

            if (bSolid)
            {
                 m_fixSolidList[col, row]++;
            }
            else
            {
                 m_fixSolidList[col, row]--;
            }

            m_solidList[col, row] = m_fixSolidList[col, row] > 0 || m_moveSolidList[col, row] > 0 || m_terrainsList[col, row] == 0;
        }

        public void SetFixSolidity(int col, int row, bool bSolid)
        {
            if (!IsInBounds(col, row)) return;

            if (bSolid)
            {
                m_fixSolidList[col, row]++;
            }
            else
            {
                m_fixSolidList[col, row]--;
            }

            m_solidList[col, row] = m_fixSolidList[col, row] > 0 || m_moveSolidList[col, row] > 0 || m_terrainsList[col, row] == 0;
        }

        /// <summary>
        /// Here true adds ground and can make the cell walkable, the reverse of the other setters.
        /// </summary>
        public void SetTerrainsSolidity(int col, int row, bool bSolid)
        {
            if (!IsInBounds(col, row)) return;

            if (bSolid)
            {
                m_terrainsList[col, row]++;
            }
            else
            {
                m_terrainsList[col, row]--;
            }

            m_solidList[col, row] = m_fixSolidList[col, row] > 0 || m_moveSolidList[col, row] > 0 || m_terrainsList[col, row] == 0;
        }

        //事先处理格子的cost数值
        public float GetCellCost(int index)
        {
            // No bounds check; the index must lie inside the grid.
            int col = GetColumn(index);
            int row = GetRow(index);
            return m_cellCostList[col, row];
        }

        public void InitHeight()
        {
            // Rays start at height 100, so surfaces above that are never hit.
            Ray ray = new Ray(new Vector3(0, 100, 0), Vector3.down);
            {
                Vector3 pos;
                for (int c = 0; c < m_numCols; c++)
                {
                    for (int r = 0; r < m_numRows; r++)
                    {
                        pos = GetCellPosition(c, r);
                        pos.y = 100;
                        ray.origin = pos;
                        RaycastHit[] rhs = Physics.RaycastAll(ray);
                        m_heights[c, r] = AccountHeight(rhs);
                    }
                }
            }
        }
        /// <summary>
        /// Moves the transform toward the stored ground height by at most 10 units per second and
        /// stops once within 0.05. For example, a deltaTime of 0.02 gives a step of 0.2, and a gap
        /// of 0.15 is closed in one step. Returns true whenever a height is known for the cell.
        /// </summary>
        public bool GetHeigth(Transform trans)
        {
            if (PathInit.s_grid == null || !PathInit.s_grid.UseHeightCell || trans == null || m_heights == null)
            {
                return false;
            }
            Vector3 pos = trans.position;

            int col = (int)((trans.position.x - Origin.x) / m_cellSize);
            int row = (int)((trans.position.z - Origin.z) / m_cellSize);

            if (col >= 0 && col < m_numCols && row >= 0 && row < m_numRows)
            {
                if (m_heights[col, row] <= NO_HEIGHT)
                {
                    return false;
                }

                float delta = m_heights[col, row] - pos.y;

                if (Mathf.Abs(delta) < 0.05f)
                {
                    return true;
                }

                float sp = 10 * Time.deltaTime;
                if (delta < 0)
                {
                    sp = -sp;
                    if (sp < delta)
                    {
                        sp = delta;
                    }
                }
                else
                {
                    if (sp > delta)
                    {
                        sp = delta;
                    }
                }

                pos.y += sp;
                trans.position = pos;

                return true;
            }

            return false;
        }
        //计算出格子中最高的障碍物高度
        private float AccountHeight(RaycastHit[] rhs)
        {
            float height = NO_HEIGHT;
            bool findTerrains = false;

            for (int i = 0; i < rhs.Length; i++)
            {
                if (rhs[i].transform.name.Equals("[Terrains]"))
                {
                    if (!findTerrains)
                    {
                        findTerrains = true;
                        height = rhs[i].point.y;
                    }
                    else if (height < rhs[i].point.y)
                    {
                        height = rhs[i].point.y;
                    }
                }
            }
            return height;
        }

        /// <summary>
        /// Adds extra travel cost to free cells near blocked ones. Costs only ever rise, so the
        /// highest band that applies is kept.
        /// </summary>
        public void SetCellCost()
        {
            float cellsize = CellSize;
            // The 3-cell border is skipped so lookups up to 3 cells away stay inside the grid.
            for (int r = 3; r < m_numRows - 3; r++)
            {
                for (int c = 3; c < m_numCols - 3; c++)
                {
                    if (!m_solidList[c, r])
                    {
                        int sep = 1;
                        // Any of the 8 neighbours is blocked: the cost is 2 cells, e.g. 1.0 for a
                        // cell size of 0.5.
                        if (m_solidList[c - sep, r - 1] || m_solidList[c - sep, r] || m_solidList[c - sep, r + 1] ||
                            m_solidList[c, r - 1] || m_solidList[c, r + 1] ||
                            m_solidList[c + sep, r - 1] || m_solidList[c + sep, r] || m_solidList[c + sep, r + 1])
                        {
                            if (m_cellCostList[c, r] < 2 * cellsize)
                            {
                                m_cellCostList[c, r] = 2 * cellsize;
                            }
                        }
                        else
                        {
                            sep = 2;
                            // At 2 and 3 cells away only the four straight-line cells are checked,
                            // so diagonal obstacles at those ranges add nothing. Costs are 1 and
                            // 0.5 cells.
                            if (m_solidList[c - sep, r] || m_solidList[c + sep, r] || m_solidList[c, r + sep] || m_solidList[c, r - sep])
                            {
                                if (m_cellCostList[c, r] < 1 * cellsize)
                                {
                                    m_cellCostList[c, r] = 1 * cellsize;
                                }
                            }
                            else
                            {
                                sep = 3;

                                if (m_solidList[c - sep, r] || m_solidList[c + sep, r] || m_solidList[c, r + sep] || m_solidList[c, r - sep])
                                {
                                    if (m_cellCostList[c, r] < 0.5f * cellsize)
                                    {
                                        m_cellCostList[c, r] = 0.5f * cellsize;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
