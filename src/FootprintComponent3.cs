/*
 * Blocks movement in the single grid cell under this object one frame after the object starts
 * updating, then disables its own updates. The cell index is saved, so destroying the object
 * clears that same cell even if the object has moved.
 */
using UnityEngine;



public class FootprintComponent3 : FootPrintCustomBase
{
    //是否是设置中的可视状态
    bool m_setCurObstructed;
    public bool m_showBoundingBox = true;
    int m_init = 0;
    int m_lastIndex;

    public void SetObstructed(bool set)
    {
        // Calls are ignored until the delayed initialisation in Update has started.
        if (PathInit.s_grid == null || m_init == 0)
        {
            return;
        }
        if (set == m_setCurObstructed)
            return;
        m_setCurObstructed = set;

        if (set)
        {
            m_lastIndex = PathInit.s_grid.PathGrid.GetCellIndex(transform.position);
            PathInit.s_grid.PathGrid.SetMoveSolidity(m_lastIndex, true);
        }
        else
        {
            PathInit.s_grid.PathGrid.SetMoveSolidity(m_lastIndex, false);
        }
    }

    void OnDestroy()
    {
        if (m_setCurObstructed)
        {
            SetObstructed(false);
        }
    }

    void Update()
    {
        // The first Update only advances the counter, which delays the grid write by one frame.
        // The second Update applies the obstruction and disables the component so Update stops
        // running.
        if (m_init == 0)
        {
            m_init++;
            return;
        }
        else if (m_init == 1)
        {
            SetObstructed(true);
            m_init++;
            enabled = false;
        }
    }
}
