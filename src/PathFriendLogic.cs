/*
 * Steers a companion role around its master with a three-state machine: Idel waits, Follow paths
 * back to the master, and Battle chases an enemy through an owned PathEnemyLogic that shares the
 * same path controller. Update picks the branch each frame and searches for enemies around the
 * master through GetEnemy, which also writes the chosen enemy into the role's hatred. It falls
 * back to Follow when the master gets too far away. InitState starts in Battle with no target, so
 * the first Update searches at once, and ExitState stops the path and clears the hatred target.
 */
using UnityEngine;

/// <summary>
/// Navigation controller.
/// 寻路工具用于NavMesh跟随功能
/// </summary>

/*
 *  1、朋友系统寻路状态为：跟随和战斗待命状态（寻路在这两种状态下具备）
 *  2、在战斗待机状态中，朋友系统寻路如果发现玩家距离自身超过一定值后会立即开始自动回玩家
 *  3、回到玩家身边后又找到攻击目标后，或者自动发现攻击目标后攻击目标
 */
public class PathFriendLogic
{

    enum State
    {
        //发呆
        Idel = 0,
        //跟随
        Follow = 1,
        //战斗到达
        Battle = 2
    }

    public BaseRole m_master = null;
    /// <summary>
    /// The target.
    /// </summary>
    private BaseRole m_target = null;

    /// <summary>
    /// These four distances are set inline but overwritten from ConfigBattleLocal in the
    /// constructor.
    /// </summary>
    public float m_minFollowDistance = 1f;
    public float m_maxFollowDistance = 10f;
    //自动寻找敌人距离
    public float m_autoBattleDistance = 20f;
    //跟随模式下自动寻找敌人距离
    public float m_maxBattleDistance = 20;

    /// <summary>
    /// The m_nav find enmey distance.
    /// 寻找敌人时首先会找攻击范围然后找玩家距离敌人范围
    /// 必须不大于m_autoBattleDistance值
    /// </summary>
    public float m_findEnemyDistance = -1;

    /// <summary>
    /// Shared throttle, created with 0.1, for the Idel enemy search and the Battle master-distance
    /// check.
    /// </summary>
    CheckInterval m_findEnemyInterval = new CheckInterval(0.1f);

    //内部状态机状态
    private State m_state;
    /// <summary>
    /// The m_character.
    /// </summary>
    private RoleController m_baseController;
    private PathBaseController m_path;
    /// <summary>
    /// The m_nav to enemy.
    /// </summary>
    private PathEnemyLogic m_pathEnmeyLogic;
    //有另外吸引力的目标
    public BaseRole m_keepDistanceRole;

    //创建寻路组件
    public PathFriendLogic(BaseRole role, PathBaseController path)
    {
        m_path = path;
        this.m_baseController = role.baseController;
        m_minFollowDistance = ConfigBattleLocal.instance.heroFollowMinDistance;
        m_maxFollowDistance = ConfigBattleLocal.instance.heroFollowMaxDistance;
        m_autoBattleDistance = ConfigBattleLocal.instance.heroFollowAutoBattleDistance;
        m_maxBattleDistance = ConfigBattleLocal.instance.heroFollowMaxBattleDistance;

        m_pathEnmeyLogic = new PathEnemyLogic(role, path);
    }
    public void InitState()
    {
        m_path.BeginPath();
        m_baseController.movectrl.SetDaiJi();
        m_state = State.Battle;
        this.m_target = null;
        m_baseController.character.m_hartred.m_clearHartedOutOfDistance = true;
        // The field of view matches the battle search radius, so hatred looks as far as the Battle
        // search does.
        m_baseController.character.m_hartred.SetFov(m_maxBattleDistance);
        
    }

    public void ExitState()
    {
        m_path.StopPath();
        this.m_baseController.AniPlayDaijiLoop(false);
        m_baseController.character.m_hartred.SetTarget(null);//计时器间隔0.1秒避免立即切换状态没有结束危险
    }
    private void ChangeState(State state)
    {
        m_state = state;
    }

    public void Update()
    {
        if (m_master != null && this.m_master.m_battleTeam != null)
        {
            // A dead or hidden master is replaced by the team's current role before any state
            // logic runs.
            if (this.m_master.isdeath || !this.m_master.gameObject.activeSelf)
            {
                this.m_master = this.m_master.m_battleTeam.GetCurRole();
            }
        }
        if (m_state == State.Idel)
        {
            if (m_findEnemyInterval.Check())
            {
                // Idel searches the auto-battle radius around the master, not the battle radius.
                m_target = GetEnemy(m_autoBattleDistance);
                if (m_target != null)
                {
                    ChangeState(State.Battle);
                }
                else
                {
                    //发呆状态没有找到敌人但是玩家和当前精灵的距离大于某个值是时候进入跟随状态了
                    //这里用寻路距离来判断，这里寻路距离判断故意用0.1秒做间隔避免和跟随状态来回切换
                    //当然这样的设计有漏洞如果玩家依次移动大于上面一个距离远远大于0.1秒时间如果足够长
                    //则当前朋友系统精灵和玩家距离可能太远了都无法自动回到玩家身边，这个设计暂不考虑因为这里的距离设计玩家发现不了 
                    if (ObjectHelp.GetRoleDistance(m_baseController.character.transform.position,
                                                    m_master.transform.position) >= m_maxFollowDistance)
                    {
                        ChangeState(PathFriendLogic.State.Follow);
                    }
                }
            }
        }
        else if (m_state == State.Follow)
        {
            UpdateFollow();
        }
        else
        {
            //正常逻辑为玩家移动的时候会检查距离主人的距离如果大于一个值也会强制切换到回玩家状态的
            if (m_target == null || m_target.isdeath)
            {
                m_target = GetEnemy(m_maxBattleDistance);
                if (m_target != null)
                {
                    ChangeState(State.Battle);
                }
                else
                {
                    // With no live target and none within m_maxBattleDistance, the companion heads
                    // back to the master.
                    ChangeState(State.Follow);
                }
            }
            else
            {
                //时而检测玩家身边有敌人
                if (m_findEnemyInterval.Check())
                {
                    // On frames where the interval fires, only the master distance is checked; the
                    // chase step runs on the other frames.
                    if (ObjectHelp.GetRoleDistance(m_baseController.character.transform.position, 
                                                    m_master.transform.position) >= m_maxBattleDistance)
                    {
                        ChangeState(PathFriendLogic.State.Follow);
                    }
                }
                else
                {
                    m_pathEnmeyLogic.UpdateMoveToEnemy(m_target);
                }
            }
        }
    }

    private void UpdateFollow()
    {
        if (!m_baseController.CtrlCanMove())
        {
            m_path.PausePath();
            return;
        }

        if (m_master == null)
        {
            return;
        }

        if (m_master.m_battleTeam != null)
        {
            // Refreshed on every follow frame, so a swapped-in team member becomes the path target
            // at once.
            m_master = m_master.m_battleTeam.GetCurRole();
        }
        if (m_master.gameObject != m_path.GetTarget())
        {
            m_path.SetTarget(m_master.gameObject);
        }

        // A false result from UpdateMove ends following and idles the role; a true one adds the
        // sideways push from SetExtraSpeed.
        if (!m_path.UpdateMove(m_minFollowDistance))
        {
            //离目标足够远了没有导航路径则认为target为最终目标 
            ChangeState(State.Idel);//切换待机状态而已没有别的
            m_path.PausePath();
            this.m_baseController.AniPlayDaijiLoop(false);
        }
		else
		{
			SetExtraSpeed ();
		}
    }

	/// <summary>
	/// 朝向修正
	/// </summary>
	private void SetExtraSpeed()
	{
		if (m_keepDistanceRole == null)
			return;

		Vector3 extraSpeed = Vector3.zero;

		Vector3 dis = this.m_baseController.transform.position - this.m_master.transform.position;
		
		// other runs from the master to the midpoint of this role and m_keepDistanceRole; dis runs
		// from the master to this role. Both are flattened below.
		Vector3 other = (this.m_keepDistanceRole.transform.position + this.m_baseController.transform.position) / 2 - this.m_master.transform.position;
        other.y = 0;
        dis.y = 0;
        bool left;
        Vector3 cross = Vector3.Cross(other, dis);
        if(cross.y == 0)
        {
            // When the two vectors are parallel, the dbid comparison breaks the tie, so the side
            // chosen stays fixed for a given pair.
            left = m_baseController.character.dbid > m_keepDistanceRole.dbid;
        }
        else
        {
            left = cross.y > 0;
        }
		

		// Example: master at the origin, this role at (1,0,1), the other role at (-1,0,1). Then
		// other is (0,0,1), dis is (1,0,1) and cross.y is 1, so left is true; rotating other by 90
		// degrees gives (1,0,0), which pushes this role away from the other one.
		extraSpeed = Quaternion.Euler (0, left ? 90 : -90, 0) * other;
		
		extraSpeed.Normalize ();
		
		// The unit direction is scaled by 2.5.
		this.m_baseController.movectrl.SetExtraSpeed (extraSpeed * 2.5f, 0.01f);


	}

    public bool IsCanAttack()
    {
        // Attacking is allowed in Idel and Battle, but not while returning to the master.
        return m_state != State.Follow;
    }

    private BaseRole GetEnemy(float distance)
    {
        if (m_master == null)
        {
            return null;
        }

        // The search is centred on the master, not on this role.
        BaseRole enemy = ObjectHelp.GetRiskEnemy(m_master, 0, distance, m_master.transform.position);
        if (enemy == null)
        {
            return null;
        }

        // A positive m_findEnemyDistance further limits how far the enemy may be from the master;
        // the default of -1 turns this off.
        if (m_findEnemyDistance > 0 && ObjectHelp.GetRoleDistance(m_master.transform.position, enemy.transform.position) > m_findEnemyDistance)
        {
            return null;
        }


        // Side effect: the found enemy becomes this role's hatred target.
        m_baseController.character.m_hartred.SetTarget(enemy);
        return enemy;

    }
}
