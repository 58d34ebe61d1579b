/*
 * Exposes the path manager, grid and obstacle grid components from the same object through static
 * fields, so that other code, such as the footprint components, can reach them. Awake caches the
 * components and sets the pathing budgets, while the PathGrid itself is read in Start. Every
 * static is cleared again on destroy.
 */
using UnityEngine;
using SimpleAI;
using SimpleAI.Navigation;

public class PathInit : MonoBehaviour
{
    public const int WAIT_FRAME_CNT = 3;
    public const int maxNumberOfCyclesPerFrame = 10;            //最大单帧最大pathing更新次数
    public const int maxNumberOfCyclesPerPlanner = 5;           //每个栅格最大更新次数
    
    public static ObstacleGridComponent s_obstacle;
    public static PathManagerComponent s_pathManage;
    public static PathGridComponent s_grid;
    public static PathGrid s_pathGrid;

    int m_state = 0;
  
    public static bool UsePath()
    {
        return s_pathManage != null;
    }

    /// <summary>
    /// Scales both budgets by level: level 2 gives 20 cycles per frame and 10 per planner.
    /// </summary>
    public static void SetLevel(int level = 1)
    {
        s_pathManage.m_maxNumberOfCyclesPerFrame = PathInit.maxNumberOfCyclesPerFrame * level;           //最大单帧最大pathing更新次数
        s_pathManage.m_maxNumberOfCyclesPerPlanner = PathInit.maxNumberOfCyclesPerPlanner * level;           //每个栅格最大更新次数
    }

    public static bool IsPosCanBorn(float x, float z)
    {
        // With no grid, every position counts as a valid spawn point.
        if(s_pathGrid == null)
        {
            return true;
        }
        return s_pathGrid.IsPosCanBorn(x, z);
    }

    public static bool IsPosObstacle(Vector3 pos)
    {
        // With no grid, every position reports as blocked, the opposite default to IsPosCanBorn.
        if (s_pathGrid == null)
        {
            return true;
        }
        return s_pathGrid.IsBlocked(pos);
    }

    void Awake()
    {
        s_pathManage = transform.GetComponent<PathManagerComponent>();
        s_grid = transform.GetComponent<PathGridComponent>();
        s_obstacle = transform.GetComponent<ObstacleGridComponent>();
        // Debug display and per-frame obstacle rasterization are switched off only when a path
        // manager exists; the grid and obstacle components are then expected to be present.
        if (s_pathManage != null)
        {
            s_grid.m_debugShow = false;

            s_obstacle.m_show = false;
            s_obstacle.m_rasterizeEveryFrame = false;
            SetLevel();
        }
    }

    void Start()
    {
        PathGridComponent com = transform.GetComponent<PathGridComponent>();
        if (com != null)
        {
            // Read in Start, so it happens after every Awake has run.
            s_pathGrid = com.PathGrid;
        }
    }

    void OnDestroy()
    {
        // Nulling the statics makes UsePath return false, and the static queries fall back to
        // their defaults once this object is gone.
        s_obstacle = null;
        s_pathManage = null;
        s_grid = null;
        s_pathGrid = null;
    }
}
