/*
 * Moves a role to a target object using navigation, steering and path agents, with a straight-line
 * fallback in Move. SetTargetGO requests a path and starts steering. UpdateMove is then called
 * each update; it returns false when steering has finished or Move detects the role is stuck, and
 * true otherwise. Move steers straight at the target at the role's speed or a custom speed in
 * three cases: pathing is disabled, a non-player role has waited over a second on a path request,
 * or no request exists.
 */
using UnityEngine;
//npc寻路脚本

public class RolePathMove : RoleBaseMove
{
    private RoleController baseController;
    private BaseRole m_role;

    private NavigationAgentComponent m_agent;
    private SteeringAgentComponent m_agentsteering;
    private PathAgentComponent m_pathAgent;

    private float m_speedUpdateTime = 0;
    private float m_findPathTime = 0;
    private float m_noPathMoveTime = 0;

    private GameObject m_pathTarget;

    private bool m_useCustomMove = false;
    private bool m_withRotate = true;
    private float m_moveSpeed = 0;

	public RolePathMove(BaseRole role)
    {
        m_role = role;
        baseController = role.baseController;
		// Adds the navigation agent when it is absent; the steering and path agents are looked up
		// on the same object.
		m_agent = baseController.gameObject.GetComponent<NavigationAgentComponent>();
		if ( m_agent == null )
		{
			m_agent = baseController.gameObject.AddComponent<NavigationAgentComponent>();
		}
        m_agentsteering = m_role.baseController.gameObject.GetComponent<SteeringAgentComponent>();
        role.baseController.movectrl.m_agentsteering = m_agentsteering;
        m_pathAgent = m_agent.GetComponent<PathAgentComponent>();
        m_pathAgent.m_pathManager = PathInit.s_pathManage;
    }

    public override void InitMove()
    {
        if (!PathInit.UsePath())
            return;

        m_pathAgent.m_pathManager = PathInit.s_pathManage;

        if (m_role.m_isMe)
        {
            // The player's role sets path level 50 here, and StopMove sets it back to 1.
            PathInit.SetLevel(50);
        }
    }

    public override void SetTargetGO(GameObject go)
    {
        m_pathTarget = go;

        //防止报错
        if (PathInit.s_pathManage == null || go == null)
            return;

        //主城里的NPC寻路到达判定
        float targetM = LevelLogicManage.instance.IsMainCity() ? 10000f : 0.7f;
        // The arrival value passed to the agent is 10000 in the main city and 0.7 elsewhere.
        m_agent.MoveToGameObject(m_pathTarget, targetM);

        m_agentsteering.StartSteering();
        // Start time for the one-second path wait checked in UpdateMove.
        m_findPathTime = MainTime.instance.timePass;

        m_noPathMoveTime = 0;
    }

    public override bool IsFinish()
    {
        return m_agentsteering.IsFinish();
    }

    public override void StopMove()
    {
        if (!PathInit.UsePath())
            return;

        if ( m_agent == null || m_agentsteering == null )
        {
            return;
        }

        if (m_role.m_isMe)
        {
            PathInit.SetLevel(1);
        }
        baseController.movectrl.SetDaiJi();
        m_agent.CancelActiveRequest();
    }

    public override bool UpdateMove()
    {
        // With no target, true is returned, the same as for an ongoing move.
        if (m_pathTarget == null)
            return true;

        //没用寻路时
        if (!PathInit.UsePath())
        {
            return Move();
        }

        if(IsFinish())
            return false;
        
        if(m_agentsteering.IsHasPath())
            return true;
    
        //主城玩家移动时走方块
        if (LevelLogicManage.instance.IsMainCity() && !m_role.m_isMe)
            return true;

        //寻路状态
        if(m_pathAgent.PathRequestQuery != null)
        {
            //主角和特殊角色一直寻路，其它角色1s移到目标，后面转为直线寻路
            if(!m_role.m_isMe && MainTime.instance.timePass - m_findPathTime > 1.0f)
            {
                return Move();
            }
        }
        else //无寻路状态，有问题
        {
            // Time without a path request accumulates. Past one second outside the main city,
            // SetTargetGO requests the path again, which also resets this counter.
            m_noPathMoveTime += MainTime.instance.logicTimeDelta;
            if (m_noPathMoveTime > 1 && !LevelLogicManage.instance.IsMainCity())
            {
                SetTargetGO(m_pathTarget);
            }

            return Move();
        }

     

        return true;
    }

    /// <summary>
    /// 使用自定义移动
    /// </summary>
    /// <param name="active"></param>
    public void UseCustomMove(bool active)
    {
        m_useCustomMove = active;
    }

    public void SetCustomMove(bool withRotate, float moveSpeed)
    {
        m_withRotate = withRotate;
        m_moveSpeed = moveSpeed;
    }

    private bool Move()
    {
        // Previous position, used by the stuck check below.
        Vector3 lastpos = baseController.m_lastPos;
        float speed = 0;
        if (m_useCustomMove)
        {
            speed = m_moveSpeed;
        }
        else
        {
            speed = baseController.character.m_attriAgent.GetRoleTrueMoveSpeed();
        }
        // Flattened and normalised so speed alone sets the run velocity; speed 4 gives a 4-unit
        // velocity on the ground plane.
        Vector3 diretion = m_pathTarget.transform.position - baseController.transform.position;
        diretion.y = 0;
        diretion.Normalize();
        baseController.movectrl.SetRunSpeed(diretion * speed);
        
        if (LevelLogicManage.instance.IsMainCity() || m_role.m_isMe)
        {
           // Stuck detection applies to main-city roles and the player's role; returning false
           // ends the move.
           if( baseController.movectrl.DealMeCollider(lastpos, 0.05f, 0.05f))
           {
               return false;
           }
        }
        
        // Rotation is skipped only for custom moves with rotation turned off.
        if (!m_useCustomMove || (m_useCustomMove && m_withRotate))
        {
            RoleMoveControl.SmoothRotationToRole(baseController, m_pathTarget.transform.position);
        }
        return true;
    }
}
