/*
 * Marks the path-grid cells covered by this object's collider as solid while the object is
 * enabled, and clears them when it is disabled. When the footprint is applied, a rectangle test
 * (box colliders) or a circle test (other colliders) fills a pooled bit mask. The mask is sized to
 * an odd number of cells centred on the collider. SetDirty then writes the mask into the grid at
 * the stored corner offset. Clearing reuses the same mask and offset, so the cells cleared are
 * exactly those that were set.
 */
using UnityEngine;
using SimpleAI.Navigation;

[RequireComponent(typeof(BoxCollider))]
public class FootprintComponent2 : FootPrintCustomBase
{
    /// <summary>
    /// Added before truncation so fractional cell counts round up (3.2 cells gives 4); it also pads
    /// the box test rectangle by almost one cell.
    /// </summary>
    const float ADD_NUM_RECT = 0.999f;
    /// <summary>
    /// Makes cell counts round to nearest instead of up, and adds half a cell to the circle radius.
    /// </summary>
    const float ADD_NUM_CIRCLE = 0.5f;

    //是否是设置中的可视状态
    bool m_setCurObstructed;
    /// <summary>
    /// Cell mask borrowed from Bit2ArrayBuf, indexed [column, row] relative to m_lastCol and
    /// m_lastRow; it goes back to the pool before each new Get and on destroy.
    /// </summary>
    Bit2Array m_dirtys;
    int m_colNum, m_rowNum;
    /// <summary>
    /// Grid cell of the mask's first column and row, kept so clearing touches the same cells that
    /// were set even if the object has moved since.
    /// </summary>
    int m_lastCol, m_lastRow;

    public void SetObstructed(bool set)
    {
        if (PathInit.s_grid == null)
        {
            return;
        }
        PathGrid grid = PathInit.s_grid.PathGrid;

        //地形
        bool isTerrains = false;
        // Colliders with these names write terrain solidity instead of fixed solidity, and are
        // moved to the terrain layer on every call with set true, even when the state does not
        // change.
        if (collider.name == "[Terrains]" || collider.name == "Born")
        {
            isTerrains = true;
            if (set)
            {
                gameObject.layer = ComLayer.instance.Layer_Terrains;
            }
        }

        // Repeated calls with the same state return here, so a mask is never recomputed or written
        // twice in a row.
        if (set == m_setCurObstructed)
            return;
        m_setCurObstructed = set;

        // The mask is rebuilt only when applying; clearing uses the mask and offsets saved by the
        // last apply.
        if (set)
        {
            BoxCollider boxColl = collider as BoxCollider;
            if (boxColl != null)
            {
                GetBoxColliderBornDirtys(boxColl, grid, out m_colNum, out m_rowNum);
            }
            else
            {
                GetColliderBornDirtys(collider, grid, out m_colNum, out m_rowNum);
            }
        }

        SetDirty(isTerrains, set);
    }

    //设置网格集合dirty状态
    void SetDirty(bool isTerrains, bool dirty)
    {
        PathGrid grid = PathInit.s_grid.PathGrid;
        // If no mask was ever built, m_colNum and m_rowNum are zero and nothing is written. Only
        // cells whose mask bit is set are touched, so cells outside the shape keep whatever state
        // they already had.
        for (int i = 0; i < m_colNum; ++i)
        {
            for (int j = 0; j < m_rowNum; ++j)
            {
                if (m_dirtys[i, j])
                {
                    if (isTerrains)
                        grid.SetTerrainsSolidity(i + m_lastCol, j + m_lastRow, dirty);
                    else
                        grid.SetFixSolidity(i + m_lastCol, j + m_lastRow, dirty);
                }
            }
        }
    }

    void OnDisable()
    {
        // Solidity is left in the grid while a level is loading.
        if (!Application.isLoadingLevel)
        {
            SetObstructed(false);
        }
    }

    void OnEnable()
    {
        SetObstructed(true);
    }

    void OnDestroy()
    {
        // Only returns the mask to the pool; the grid cells are cleared by OnDisable, which Unity
        // runs before OnDestroy.
        if (m_dirtys != null)
        {
            Bit2ArrayBuf.Free(m_dirtys);
            m_dirtys = null;
        }
    }

    void Awake()
    {
        Vector3 scale = transform.lossyScale;
        // A negative X or Z scale is made positive through localScale, so the size-times-scale and
        // bounds math below works with positive extents.
        if (scale.x < 0 || scale.z < 0)
        {
            transform.localScale = new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
        }
        BoxCollider box = collider as BoxCollider;
        if (box != null)
        {
            Vector3 size = box.size;
            // Same for a box collider with a negative size.
            if (size.x < 0f || size.z < 0f)
            {
                box.size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
            }
        }
    }

    /// <summary>
    /// Always returns an odd count, so the mask has a centre cell with equal cells on each side: 4
    /// becomes 5, and an odd 3 also becomes 5 by adding one cell to each side.
    /// </summary>
    int MakeColRow(int num)
    {
        //必须是奇数
        if (num % 2 == 0)
        {
            num += 1;
        }
        else
        {
            num += 2;//两边各加1
        }
        return num;
    }

    void GetBoxColliderBornDirtys(BoxCollider col, PathGrid grid, out int colNum, out int rowNum)
    {
        // The test rectangle is the box's scaled local size padded by 0.999 of a cell, and never
        // smaller than one cell on either axis.
        float gridScale = grid.CellSize * ADD_NUM_RECT;
        float boundX = col.size.x * transform.lossyScale.x + gridScale;
        float boundZ = col.size.z * transform.lossyScale.z + gridScale;
        if (boundX < grid.CellSize)
        {
            boundX = grid.CellSize;
        }
        if (boundZ < grid.CellSize)
        {
            boundZ = grid.CellSize;
        }

        ///求出影响的格子数
        colNum = (int)(col.bounds.size.x / grid.CellSize + ADD_NUM_RECT);
        // Counts come from the world-axis bounds, which grow when the box is rotated, so the mask
        // covers the rotated box; bounds 3.2 wide with 1-unit cells give (int)4.199 = 4, then 5
        // after MakeColRow.
        rowNum = (int)(col.bounds.size.z / grid.CellSize + ADD_NUM_RECT);
        colNum = MakeColRow(colNum);
        rowNum = MakeColRow(rowNum);

        // The old mask is freed first, so the pool can reuse its space for the new one.
        if (m_dirtys != null)
        {
            Bit2ArrayBuf.Free(m_dirtys);
        }
        m_dirtys = Bit2ArrayBuf.Get(colNum, rowNum);

        Vector3 orgPos = collider.bounds.center - grid.Origin;
        // The collider's centre cell minus half the count gives the first column; with 5 columns
        // and the centre in cell 12, the mask spans cells 10 to 14.
        m_lastCol = (int)(orgPos.x / grid.CellSize) - colNum / 2;
        m_lastRow = (int)(orgPos.z / grid.CellSize) - rowNum / 2;

        // Inverse of the object's yaw, used to turn grid-space offsets into the box's own axes so
        // that an axis-aligned Rect can test a rotated box.
        Quaternion rotation = Quaternion.Euler(0, 360 - transform.eulerAngles.y, 0);
        Rect rect = new Rect(-boundX / 2, -boundZ / 2, boundX, boundZ);
        Vector2 pos;

        for (int i = 0; i < colNum; i++)
        {
            // Cell centre, in the same grid-origin-relative space as orgPos.
            float posX = (i + m_lastCol + 0.5f) * grid.CellSize;
            for (int j = 0; j < rowNum; j++)
            {
                float posZ = (j + m_lastRow + 0.5f) * grid.CellSize;
                ///世界坐标
                Vector3 worldPos = Vector3.right * posX + Vector3.forward * posZ;
                worldPos -= orgPos;
                // Offset from the collider centre rotated into box space; only X and Z are kept
                // for the 2D test.
                Vector3 lPos = rotation * worldPos;
                pos.x = lPos.x;
                pos.y = lPos.z;
                if (rect.Contains(pos))
                {
                    m_dirtys[i, j] = true;
                }
                else
                {
                    m_dirtys[i, j] = false;
                }
            }
        }
    }

    void GetColliderBornDirtys(Collider col, PathGrid grid, out int colNum, out int rowNum)
    {
        Bounds bounds = col.bounds;
        ///求出影响的格子数
        colNum = (int)((col.bounds.size.x / grid.CellSize) + ADD_NUM_CIRCLE);
        // Bounds 2.0 wide with 1-unit cells give (int)2.5 = 2, which becomes 3 columns.
        rowNum = (int)((col.bounds.size.z / grid.CellSize) + ADD_NUM_CIRCLE);
        colNum = MakeColRow(colNum);
        rowNum = MakeColRow(rowNum);

        if (m_dirtys != null)
        {
            Bit2ArrayBuf.Free(m_dirtys);
        }
        m_dirtys = Bit2ArrayBuf.Get(colNum, rowNum);

        Vector3 orgPos = collider.bounds.center - grid.Origin;
        m_lastCol = (int)(orgPos.x / grid.CellSize) - colNum / 2;
        m_lastRow = (int)(orgPos.z / grid.CellSize) - rowNum / 2;

        // Radius is half the X extent of the bounds plus half a cell; with bounds 2 wide and
        // 1-unit cells, cells whose centres lie within 1.5 units are marked. The Z extent is not
        // used.
        float fAddVal = bounds.size.x / 2.0f + ADD_NUM_CIRCLE * grid.CellSize;

        for (int i = 0; i < colNum; i++)
        {
            float posX = (i + m_lastCol + 0.5f) * grid.CellSize;
            for (int j = 0; j < rowNum; j++)
            {
                float posZ = (j + m_lastRow + 0.5f) * grid.CellSize;
                ///世界坐标
                Vector3 worldPos = Vector3.right * posX + Vector3.forward * posZ;
                // Copying the centre's height turns the distance into a flat XZ distance.
                worldPos.y = orgPos.y;

                if (Vector3.Distance(worldPos, orgPos) <= fAddVal)
                {
                    m_dirtys[i, j] = true;
                }
                else
                {
                    m_dirtys[i, j] = false;
                }
            }
        }
    }
}
