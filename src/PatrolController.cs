/*
 * Walks a role through a list of patrol points, optionally waiting at each one. OnInitState parses
 * the parameter array (points, idle-time text, mode, hit detection, path use, random radius and
 * start index), starts pathing, and picks the first target or begins idling. Update then
 * alternates between UpdateMove toward the target object and UpdateIdle, which advances the point
 * index according to the mode and calls ImplSetTarget. A static timestamp shared by all instances
 * spaces main-city target changes at least two seconds apart. When detection is on, Update exits
 * the controller as soon as the hatred agent yields a target.
 */
using UnityEngine;

public class PatrolController : PathBaseController
{
    /// <summary>
    /// 巡逻控制器：注意 巡逻参数 baseController.character.prototype.m_ai_idle.param 格式如：1，2
    /// </summary>
    public const string ST_NAME = "巡逻";

    //巡逻模式
    public PatrolMode m_mode;
    /// <summary>
    /// Empty object whose position is the current destination; it is created on init and returned
    /// to the pool on exit.
    /// </summary>
    private GameObject m_patrolTargetGo;
    public Vector3[] m_patrolPoints;
    /// <summary>
    /// Half-width of the square around each point in which the actual destination is randomised; 0
    /// disables the offset.
    /// </summary>
    public float m_pointRadius = 0;//巡逻随机半径
    /// <summary>
    /// Index of the current destination in m_patrolPoints. It is -1 before the first idle, so
    /// UpdateIdle's advance lands on 0 in Loop and PingPong0 modes.
    /// </summary>
    public int m_curPointIndex;

    private float m_beginIdleTime;//待机开始的时间
    private bool m_isIdle;//是否待机

    public string m_param1 = string.Empty;
    //巡逻数值

    private float m_minIdleTime = 1;
    private float m_maxIdleTime = 1;
    private float m_idleTime = 1;//巡逻待机时间

    /// <summary>
    /// Controls whether Update checks hatred and exits, and is also the value CanAttack reports.
    /// </summary>
    private bool m_detectHart = true;//是否检测巡逻过程是否被攻击

    /// <summary>
    /// When true, UpdateIdle advances at once instead of waiting out m_idleTime. It is set by any
    /// parameter array and cleared only by a positive maximum idle time.
    /// </summary>
    private bool m_withoutIdle = false;//是否没有站立，无站立状态则这个控制器只由这个动作移动 玩家不 没有巡逻IDLE参数有巡逻点

    private bool m_usePath = true;//巡逻时是否用寻路

    /// <summary>
    /// Shared by every instance; the main-city checks compare against it with a two-second window.
    /// </summary>
    public static float s_lastTime = 0;//防止让主城里多角色容易一起移动的

    public bool IsIdle
    {
        get { return m_isIdle; }
    }

    public override void ResetController(BaseRole role)
    {
        m_idleTime = 1;
        m_curPointIndex = 0;
        Init(role);
    }

    private void ImplSetTarget()
    {
        //防止让主城里多角色容易一起移动的
        if (LevelLogicManage.instance.IsMainCity())
        {
            // In the main city this proceeds only if more than 2 seconds have passed since any
            // patrol last set a target; for example, at 5.0 after 3.5 it returns. m_isIdle stays
            // as it was, and UpdateIdle, which checks the same window before advancing, retries on
            // later updates.
            if (Time.realtimeSinceStartup - s_lastTime > 2)
            {
                s_lastTime = Time.realtimeSinceStartup;
            }
            else
            {
                return;
            }
        }

        m_patrolTargetGo.transform.position = m_patrolPoints[m_curPointIndex];
        // Adds independent x and z offsets in [-r, r]: r = 2 can shift up to 2 units on each axis,
        // and height is unchanged.
        if (m_pointRadius > 0)
        {
            float point_x = UnityEngine.Random.Range(-m_pointRadius, m_pointRadius);
            float point_z = UnityEngine.Random.Range(-m_pointRadius, m_pointRadius);
            m_patrolTargetGo.transform.position += new Vector3(point_x, 0, point_z);
        }
        // Only logs when the offset point is not a valid spawn position; the target is still set.
        if (!PathInit.IsPosCanBorn(m_patrolTargetGo.transform.position.x, m_patrolTargetGo.transform.position.z))
        {
            Debuger.LogError("主城玩家移动点出错:"+m_patrolTargetGo.transform.position);
        }
        SetTarget(m_patrolTargetGo, false);
        m_isIdle = false;
    }

    public override void OnInitState(string preCtrl, object[] para)
    {
        // -1 means no starting index came in parameter 7.
        int point = -1;
        if (para != null)
        {
            if (para.Length >= 1)
            {
                m_patrolPoints = (Vector3[])para[0];
                // Fewer than two points cannot form a patrol; clearing the array sends
                // initialisation to the branch that exits the controller.
                if (m_patrolPoints != null && m_patrolPoints.Length < 2)
                {
                    m_patrolPoints = null;
                    Debuger.LogError("巡逻初始化参数错误，路径点需要两个或两个点以上才有效！");
                }
            }
            m_withoutIdle = true;
            if (para.Length >= 2)
            {
                m_param1 = para[1].ToString();
                // One value gives a fixed idle time, so "3" idles 3 seconds. Two values such as
                // "1,4" let GotoIdle pick a random time between them. Any other count disables
                // idling.
                string[] param = m_param1.Split(',');
                if (param.Length == 1)//有参数xxx
                {
                    m_idleTime = m_minIdleTime = m_maxIdleTime = Csv.Util.FloatParse(param[0],1);
                } else if (param.Length == 2)//随机参数
                {
                    m_minIdleTime = Csv.Util.FloatParse(param[0], 1);
                    m_maxIdleTime = Csv.Util.FloatParse(param[1], 1);
                    m_idleTime = m_minIdleTime;
                }
                else
                {
                    Debuger.LogError("巡逻控制器待机时间参数出错, 巡逻将不带待机：" + para[1]);
                    m_idleTime = m_minIdleTime = m_maxIdleTime = 0;
                }
                if (m_maxIdleTime <= 0)//没有时间就没有IDLE状态
                {
                    m_withoutIdle = true;
                }
                else
                {
                    m_withoutIdle = false;
                }
            }

            if (para.Length >= 3)
            {
                // Parameter 3 arrives as a boxed int and is converted to PatrolMode.
                m_mode = (PatrolMode)(int)para[2];
            }
            if (para.Length >= 4)
                m_detectHart = (bool)para[3];

            m_usePath = true;
            if (para.Length >= 5)
                m_usePath = (bool)para[4];

            m_pointRadius = 0;
            if (para.Length >= 6)
                m_pointRadius = (float)para[5];
            if(para.Length>=7)
            {
                point = (int)(para[6]);
            }
        }

        BeginPath(m_usePath);
        baseController.movectrl.SetDaiJi();

        //初始化行走点
        if (m_patrolTargetGo == null)
        {
            m_patrolTargetGo = ObjectPool.CreateEmptyGO();
        }
        if (m_patrolPoints != null)
        {
            // Without parameters, the stored points and index are reused and the walk resumes at
            // once. With a start index, the role idles at that point and the shared timestamp is
            // cleared so the next main-city change is not held back. With idling off it heads for
            // point 0; otherwise it idles first at index -1.
            if (para == null)
            {
                ImplSetTarget();
            }
			else if( point != -1 )
			{
				m_curPointIndex = point;
				PatrolController.s_lastTime = 0;			
				GotoIdle();
			}
            else if (m_withoutIdle)
            {
                m_curPointIndex = 0;
                ImplSetTarget();
            }
            else
            {
                m_isIdle = true;
                m_curPointIndex = -1;
                GotoIdle();
            }
        }
        else
        {
            ExitController();
            Debuger.LogError("巡逻控制器找不到路径点（两个或两个点以上才有效）！");
        }
    }
    public override void OnExitState(string nextCtrl)
    {
        StopPath();
        baseController.AniPlayDaijiLoop(false);
        if (m_patrolTargetGo != null)
        {
            ObjectPool.DestroyEmptyGO(m_patrolTargetGo);
            m_patrolTargetGo = null;
        }
    }

    public override void Update()
    {
        // Nothing happens until OnInitState has supplied points and the target object.
        if (m_patrolTargetGo == null || m_patrolPoints == null)
            return;

        // While the role cannot move, the path is paused and hatred is not checked on this update.
        if (!baseController.CtrlCanMove())
        {
            PausePath();
            return;
        }

        // The two branches differ only when UpdateMove returns false: without idling the next
        // point is chosen at once, otherwise GotoIdle starts the timed wait.
        if (m_withoutIdle)
        {
            if (m_isIdle)
            {
                UpdateIdle();
            }
            else
            {
                if (!UpdateMove(1.0f, true))
                {
                    UpdateIdle();
                }
            }
        }
        else
        {
            if (m_isIdle)
            {
                UpdateIdle();
            }
            else
            {
                if (!UpdateMove(1.0f, true))
                {
                    GotoIdle();
                }
            }
        }

        if (!m_detectHart)
            return;

        if (UpdateHartred())
            return;
    }

    /// <summary>
    /// Uses the current hatred target while it is alive, otherwise asks for a new one; any target
    /// found exits this controller.
    /// </summary>
    private bool UpdateHartred()
    {
        BaseRole target = m_role.m_hartred.GetTarget();
        if (target == null || !target.afterCreateAndAlive)
        {
            //检查一下有没有最近的敌人
            target = m_role.m_hartred.FindTarget();
        }
        if (target != null)
        {
            ExitController();
            return true;
        }
        return false;
    }

    private void GotoIdle()
    {
        m_isIdle = true;
        // The wait is measured on MainTime's timePass, not real time.
        m_beginIdleTime = MainTime.instance.timePass;
        // A range re-rolls the wait on each idle, so 1 to 4 gives a new value in that span; a
        // fixed time keeps m_idleTime as parsed.
        if (m_minIdleTime < m_maxIdleTime)
        {
            m_idleTime = UnityEngine.Random.Range(m_minIdleTime, m_maxIdleTime);
        }

        StopPath();
        baseController.AniPlayDaijiLoop(true);
    }

    private void UpdateIdle()
    {
        // With idling off the index advances immediately; otherwise it waits until timePass passes
        // the start time plus m_idleTime.
        if (m_withoutIdle || MainTime.instance.timePass > (m_beginIdleTime + m_idleTime))
        {
            if (LevelLogicManage.instance.IsMainCity() && Time.realtimeSinceStartup - s_lastTime <= 2)
                return;
            switch (m_mode)
            {
                case PatrolMode.Loop:
                    m_curPointIndex += 1;
                    if (m_curPointIndex >= m_patrolPoints.Length)
                    {
                        m_curPointIndex = 0;
                    }
                    break;
                // Walks forward to the last point, then switches to PingPong1 at the
                // second-to-last; with 3 points the order is 0,1,2,1,0,1,2. The mode field itself
                // is changed, so it stays flipped.
                case PatrolMode.PingPong0:
                    {
                        if (m_curPointIndex == m_patrolPoints.Length - 1)
                        {
                            m_curPointIndex = m_patrolPoints.Length - 2;
                            m_mode = PatrolMode.PingPong1;
                        }
                        else
                        {
                            m_curPointIndex++;
                        }
                    }
                    break;
                case PatrolMode.PingPong1:
                    {
                        if (m_curPointIndex == 0)
                        {
                            m_curPointIndex = 1;
                            m_mode = PatrolMode.PingPong0;
                        }
                        else
                        {
                            m_curPointIndex--;
                        }
                    }
                    break;
                // Can pick the current index again, in which case the role re-targets the same
                // point.
                case PatrolMode.Random:
                    {
                        int rand = UnityEngine.Random.Range(0, m_patrolPoints.Length);
                        m_curPointIndex = rand;
                    }
                    break;
            }

            ImplSetTarget();
        }
    }

    public override bool CanChangeMove()
    {
        return true;
    }

    public override bool CanAttack()
    {
        return m_detectHart;
    }

    public enum PatrolMode
    {
        //顺序循环
        Loop = 0,
        //折返，先正序
        PingPong0 = 1,
        //折返，先倒序
        PingPong1 = 2,
        //随机
        Random = 3,
    }
}
