/*
 * Moves a wandering decoration between idling and walking along a looping waypoint path. When its
 * AI data allows, it also makes the decoration flee from the battle player for a set time. Timers
 * run on MainTime's logic delta, while turning uses Time.deltaTime, and direction and speed are
 * mostly refreshed only every 20th frame. Waypoints come from the current room's level and a path
 * id; without them, only the escape part runs.
 */
using UnityEngine;

public class PatrolBehaviour : DecorateBehaviour
{
    const string IDLE_ANIM_NAME = "daiji";
    DecorateController m_decorateMotor;
    //移动速度
    float m_rotateSpeed = 10f;
    float m_wayMoveSpeed = 1f;
    ExtraObjectManage.AnimalAiData m_logicData;
    Vector3[] m_wayPoints;


    Vector3 m_escapeDirection = Vector3.zero;
    bool m_needEscape;
    BaseRole m_playerRole;
    Vector3 m_targetPoint = Vector3.zero;

    bool m_isMoving;
    int m_wayPointIndex = 0;
    float m_moveTimer;
    float m_idleTimer;
    float m_escapeTimer;

    Vector3 m_moveDirection = Vector3.zero;

    public PatrolBehaviour(DecorateController motor, RolePrototype p, string pathID,ExtraObjectManage.AnimalAiData logicData)
    {
        m_decorateMotor = motor;
        m_logicData = logicData;

        m_wayMoveSpeed = p.moveSpeed;
        // A zero or negative prototype speed falls back to 3.
        if (m_wayMoveSpeed <= 0.0f)
        {
            Debuger.LogWarning("警告：寻路的角色移动速度小于0，角色id:"+p.id);
            m_wayMoveSpeed = 3f;
        }

        string levelId = MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.levelId;
        m_wayPoints = ScenePathConfig.Get(levelId, pathID);
        // -1 means no waypoints were found, and patrol logic is skipped while the index stays
        // negative.
        m_wayPointIndex = -1;
        if (m_wayPoints != null && m_wayPoints.Length > 0)
        {
            m_wayPointIndex = 0;
            m_targetPoint = m_wayPoints[m_wayPointIndex];
        }

        m_isMoving = false;
        m_decorateMotor.AniPlay(IDLE_ANIM_NAME, WrapMode.Loop, true);
        m_moveTimer = 0;
        m_idleTimer = 0;
        m_escapeTimer = 0;
    }

    /// <summary>
    /// 更新每帧
    /// </summary>
    public override void OnUpdate()
    {
        //计算逃跑方向
        if (m_logicData.m_escape)
        {
            // The distance check runs only on every 20th frame, and only while the NPC is not
            // already fleeing.
            if (!m_needEscape && Time.frameCount % 20 == 0)
            {
                m_playerRole = MainThread.instance.roleManager.battlePlayer;
                if (XZDistance(m_playerRole.transform.position, m_decorateMotor.transform.position) < m_logicData.m_escapeDistance)
                {
                    // The flee direction is the full 3D vector away from the player, so any height
                    // difference tilts it.
                    m_moveDirection = (m_decorateMotor.transform.position - m_playerRole.transform.position).normalized;
                    m_decorateMotor.movectrl.SetRunSpeed(m_moveDirection * m_logicData.m_escapeSpeed);
                    m_escapeTimer = 0;
                    m_needEscape = true;
                }
            }
        }

        if (m_needEscape)
        {
            // During the flight, the refreshed direction only steers the rotation; the run speed
            // set when the flight began is kept.
            if (Time.frameCount % 20 == 0)
            {
                m_playerRole = MainThread.instance.roleManager.battlePlayer;
                m_moveDirection = (m_decorateMotor.transform.position - m_playerRole.transform.position).normalized;
            }
            // Lerp with t = 10 * deltaTime turns the NPC about a sixth of the remaining angle per
            // frame at 60 fps.
            m_decorateMotor.transform.rotation = Quaternion.Lerp(m_decorateMotor.transform.rotation, Quaternion.LookRotation(m_moveDirection, Vector3.up), m_rotateSpeed * Time.deltaTime);
            m_escapeTimer += MainTime.instance.logicTimeDelta;
            if (m_escapeTimer > m_logicData.m_escapeTime)
            {
                // When the flight ends, a resting NPC stops and idles, while a walking one heads
                // back toward its current waypoint.
                if (!m_isMoving)
                {
                    m_decorateMotor.movectrl.SetRunSpeed(Vector3.zero);
                    m_decorateMotor.AniFade(IDLE_ANIM_NAME, WrapMode.Loop, true);
                }
                else
                {
                    //计算方向和速度
                    m_moveDirection = XZDirection(m_targetPoint, m_decorateMotor.transform.position).normalized;
                    m_decorateMotor.movectrl.SetRunSpeed(m_moveDirection * m_wayMoveSpeed);
                }
                m_needEscape = false;
            }
        }
        else if (m_wayPointIndex >= 0)
        {
            //当前路径已经移动
            if (m_isMoving)
            {
                //到达近邻，寻找下一个点
                if (XZDistance(m_decorateMotor.transform.position, m_targetPoint) < 3.0f)
                {
                    // Being within 3 units on the ground plane counts as reached. The index wraps,
                    // so with four points, index 3 goes back to 0.
                    m_wayPointIndex++;
                    if (m_wayPointIndex >= m_wayPoints.Length)
                    {
                        m_wayPointIndex = 0;
                    }
                    m_targetPoint = m_wayPoints[m_wayPointIndex];
                }

                //计算方向和速度
                if (Time.frameCount % 20 == 0)
                {
                    // Between refreshes the last speed is kept, so a newly chosen waypoint can be
                    // steered toward up to 19 frames late.
                    m_moveDirection = XZDirection(m_targetPoint, m_decorateMotor.transform.position).normalized;
                    m_decorateMotor.movectrl.SetRunSpeed(m_moveDirection * m_wayMoveSpeed);
                }
                m_decorateMotor.transform.rotation = Quaternion.Lerp(m_decorateMotor.transform.rotation, Quaternion.LookRotation(m_moveDirection, Vector3.up), m_rotateSpeed * Time.deltaTime);

                m_moveTimer += MainTime.instance.logicTimeDelta;
                // A walk lasts m_movingTime even if no waypoint is reached; then the NPC stops and
                // idles.
                if (m_moveTimer > m_logicData.m_movingTime)
                {
                    m_moveTimer = 0;
                    m_decorateMotor.movectrl.SetRunSpeed(Vector3.zero);
                    m_decorateMotor.AniFade(IDLE_ANIM_NAME, WrapMode.Loop, true);
                    m_isMoving = false;
                }
            }
            else
            {
                m_idleTimer += MainTime.instance.logicTimeDelta;
                // After m_idleTime of rest, the NPC walks toward the same target it was heading
                // for before.
                if (m_idleTimer > m_logicData.m_idleTime)
                {
                    m_idleTimer = 0;
                    m_moveDirection = XZDirection(m_targetPoint, m_decorateMotor.transform.position).normalized;
                    m_decorateMotor.movectrl.SetRunSpeed(m_moveDirection * m_wayMoveSpeed);
                    m_isMoving = true;
                }
            }
        }
    }

    private float XZDistance(Vector3 a, Vector3 b)
    {
        // Height is dropped, so only ground-plane distance counts.
        return Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));
    }

    private Vector3 XZDirection(Vector3 target, Vector3 org)
    {
        // Returns an unnormalised ground-plane offset; callers normalise it.
        return new Vector3(target.x - org.x, 0, target.z - org.z);
    }
}
