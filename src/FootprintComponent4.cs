/*
 * Marks path-grid cells as solid while the object is enabled and releases them when it is
 * disabled. On enable, SetObstructed builds an odd-sized window of cells centred on the collider
 * bounds and fills m_dirtys with one flag per cell. Box colliders use a rotated-rectangle test and
 * other colliders use a distance test. SetDirty then writes those flags into the grid as terrain
 * or fixed solidity, offset by m_lastCol and m_lastRow. The flags and window are kept between
 * calls, so clearing touches the same cells that setting did, and the buffer goes back to
 * Bit2ArrayBuf on destroy.
 */
using UnityEngine;
using SimpleAI.Navigation;

//废弃，使用FootPrintCustomBase，手动处理景物遮挡。在出生点附近更新
public class FootprintComponent4 : FootPrintCustomBase
{

    //增加ADD_NUM_RECT个GridCell 的碰撞盒
    const float ADD_NUM_RECT = 0.999f;
    //增加ADD_NUM_CIRCLE个GridCell的半径
    const float ADD_NUM_CIRCLE = 0.5f;

    /// <summary>
    /// Last state written to the grid, so repeated calls with the same value do nothing.
    /// </summary>
    bool m_setCurObstructed;
    //非地形障碍占据的格子
    Bit2Array m_dirtys;
    int m_colNum;
    int m_rowNum;
    /// <summary>
    /// Grid column and row of the window's first cell; SetDirty adds these to the local indices.
    /// </summary>
    int m_lastCol;
    int m_lastRow;

    public void SetObstructed(bool set)
    {
        //主菜单
        if (PathInit.s_grid == null) return;
        PathGrid grid = PathInit.s_grid.PathGrid;
        bool isTerrains = false;
        // Colliders with these names write terrain solidity instead of fixed solidity, and the
        // layer change happens even when the state is unchanged.
        if (base.collider.name == "[Terrains]"
            || base.collider.name == "Born")
        {
            isTerrains = true;
            if (set)
                gameObject.layer = ComLayer.instance.Layer_Terrains;
        }

        if (set == m_setCurObstructed) return;
        m_setCurObstructed = set;

        if (set)
        {
            if (base.collider is BoxCollider)
            {
                GetBoxColliderBornDirtys(base.collider as BoxCollider, grid, out m_colNum, out m_rowNum);
            }
            else
            {
                GetColliderBornDirtys(base.collider, grid, out m_colNum, out m_rowNum);
            }
        }

        SetDirty(isTerrains, set);
    }

    void SetDirty(bool isTerrains, bool dirty)
    {
        PathGrid grid = PathInit.s_grid.PathGrid;
        // The sizes are still zero if nothing was computed yet, for example when disable comes
        // before any enable, so nothing is written.
        if (m_rowNum <= 0 || m_colNum <= 0) return;

        //设置格子占据情况
        for (int i = 0; i < m_colNum; ++i)
        {
            for (int j = 0; j < m_rowNum; ++j)
            {
                // Because && binds before ||, a cell is written if it is flagged outside the
                // middle column, if it is the centre cell, or if the window is narrower than 2
                // either way.
                if (m_dirtys[i, j] && (i != m_colNum / 2) || (i == m_colNum / 2 && j == m_rowNum / 2) || m_colNum < 2 || m_rowNum < 2)
                {
                    if (isTerrains)
                    {
                        grid.SetTerrainsSolidity(i + m_lastCol, j + m_lastRow, dirty);
                    }
                    else
                    {
                        grid.SetFixSolidity(i + m_lastCol, j + m_lastRow, dirty);
                    }
                }
            }
        }
    }

    void OnDisable()
    {
        // While a level loads, cells are left as they are instead of being cleared.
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
        if (m_dirtys != null)
        {
            Bit2ArrayBuf.Free(m_dirtys);
            m_dirtys = null;
        }
    }

    void Awake()
    {
        Vector3 scale = transform.lossyScale;
        // Makes negative x or z scale positive, so the box sizes computed from lossyScale later
        // are not negative.
        if (scale.x < 0 || scale.z < 0)
        {
            transform.localScale = new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
        }
        BoxCollider col = base.collider as BoxCollider;
        if (col != null)
        {
            Vector3 colSize = col.size;
            if (colSize.x < 0 || colSize.z < 0)
            {
                col.size = new Vector3(Mathf.Abs(colSize.x), Mathf.Abs(colSize.y), Mathf.Abs(colSize.z));
            }
        }
    }

    /// <summary>
    /// Always returns an odd count so that one cell sits at the centre: 4 gives 5, and 3 also gives
    /// 5.
    /// </summary>
    int MakeColRow(int num)
    {
        if ((num) % 2 == 0)
        {
            num += 1;
        }
        else
        {
            num += 2;
        }
        return num;
    }
    void GetBoxColliderBornDirtys(BoxCollider col, PathGrid grid, out int colNum, out int rowNum)
    {

        float addNum = grid.CellSize * ADD_NUM_RECT;
        // Full box width and depth plus almost one cell, never less than one cell; these are the
        // rectangle sides used in the test below.
        float hw = col.size.x * transform.lossyScale.x + addNum;
        float hh = col.size.z * transform.lossyScale.z + addNum;
        if (hw < grid.CellSize)
        {
            hw = grid.CellSize;
        }
        if (hh < grid.CellSize)
        {
            hh = grid.CellSize;
        }
        // With bounds 2.5 and cell 1: 2.5 + 0.999 truncates to 3, and MakeColRow gives 5.
        colNum = MakeColRow((int)((col.bounds.size.x) / grid.CellSize + ADD_NUM_RECT));
        rowNum = MakeColRow((int)((col.bounds.size.z) / grid.CellSize + ADD_NUM_RECT));
        if (m_dirtys != null)
        {
            Bit2ArrayBuf.Free(m_dirtys);
        }
        m_dirtys = Bit2ArrayBuf.Get(colNum, rowNum);
        Vector3 center = base.collider.bounds.center - grid.Origin;
        // With centre x 10.3, cell 1 and 5 columns, the window starts at 10 - 2 = 8 and covers
        // cells 8 to 12.
        m_lastCol = (int)(center.x / grid.CellSize) - colNum / 2;
        m_lastRow = (int)(center.z / grid.CellSize) - rowNum / 2;

        // Rotating by the negative yaw brings cell centres into the box's own frame, so an
        // axis-aligned rect centred at zero can test them.
        Quaternion rot = Quaternion.Euler(0, 360 - transform.eulerAngles.y, 0);
        Rect rect = new Rect(-hw / 2, -hh / 2, hw, hh);
        for (int i = 0; i < colNum; ++i)
        {
            // Centre of the cell, measured from the grid origin like center.
            float x = (i + m_lastCol + 0.5f) * grid.CellSize;
            for (int j = 0; j < rowNum; ++j)
            {
                float z = (j + m_lastRow + 0.5f) * grid.CellSize;
                Vector3 next = Vector3.right * x + Vector3.forward * z;
                next -= center;
                Vector3 v3rot = rot * next;
                Vector2 find = new Vector2(v3rot.x,v3rot.z);
                if (rect.Contains(find))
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
        colNum = MakeColRow((int)((col.bounds.size.x) / grid.CellSize + 0.5f));
        rowNum = MakeColRow((int)((col.bounds.size.z) / grid.CellSize + 0.5f));
        if (m_dirtys != null)
        {
            Bit2ArrayBuf.Free(m_dirtys);
        }
        m_dirtys = Bit2ArrayBuf.Get(colNum, rowNum);
        Vector3 center = base.collider.bounds.center - grid.Origin;
        m_lastCol = (int)(center.x / grid.CellSize) - colNum / 2;
        m_lastRow = (int)(center.z / grid.CellSize) - rowNum / 2;
        // The radius uses only the x extent of the bounds, plus half a cell.
        float radiusAdd = bounds.size.x / 2f + ADD_NUM_CIRCLE * grid.CellSize;
        for (int i = 0; i < colNum; ++i)
        {
            float x = (i + m_lastCol + 0.5f) * grid.CellSize;
            for (int j = 0; j < rowNum; ++j)
            {
                float z = (j + m_lastRow + 0.5f) * grid.CellSize;
                Vector3 next = Vector3.right * x + Vector3.forward * z;
                // Matching y keeps the distance horizontal.
                next.y = center.y;
                if (Vector3.Distance(next, center) <= radiusAdd)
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
