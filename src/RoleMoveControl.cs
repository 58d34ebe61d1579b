/*
 * Base movement for a role. Callers set a velocity through SetRunSpeed, SetMovement or SetDaiJi,
 * plus an optional timed extra velocity, and subclasses apply them in OnMove. MoveUpdate clears
 * the velocity and flags and expires the extra velocity, so speeds must be set again after it.
 * MoveUpdateLate then plays the move animation, restarts the blocked-time clock while nothing is
 * moving, and calls OnMove. The static helpers turn and steer a RoleController toward a point
 * through its movectrl.
 */
using UnityEngine;

[System.Serializable]
public abstract class RoleMoveControl
{
    public const float DISTANCE_OFF = 0.5f;                 //预计点和当前点间的距离误差

    /// <summary>
    /// Velocity for the current update; zeroed by MoveUpdate and by DealMeCollider when a blocked
    /// role times out.
    /// </summary>
    public Vector3 m_speed;
	/// <summary>
	/// Added velocity kept across updates until m_speedExtraDuration seconds of MainTime.timePass
	/// have passed since SetExtraSpeed.
	/// </summary>
	protected Vector3 m_speedExtra;
    protected float m_speedExtraSetTime;
    protected float m_speedExtraDuration;

	public SteeringAgentComponent m_agentsteering;

    protected BaseController basecontroller;
    /// <summary>
    /// Set when a speed was given since the last MoveUpdate; subclasses read it in OnMove to decide
    /// whether to move.
    /// </summary>
    protected bool m_setMoveSpeed;
    protected bool m_setMoveAnimation;

    private float m_lastColliderTime;               //碰撞处理上一次的时间
    
    protected abstract void OnMove();
    public abstract float GetColliderRadiu();
    public abstract float GetColliderHeight();
    public abstract Vector3 GetColliderCenter();
    public abstract bool IsColliderOther();
    public abstract void SetCollider(float hight, float radiu, Vector3 center);
    public abstract void ResetColliderSize();
    public abstract void OnColliderOtherRole(bool colOther);

    /// <summary>
    /// 技能中断时使用此值
    /// </summary>
    public float m_skillRotateSpeed = -1;
    
    /// <summary>
    /// 技能执行时使用此值
    /// </summary>
    public float m_skillMoveSpeed = -1;

	private Vector3 m_lastPos = Vector3.zero;

    public RoleMoveControl(BaseController basecontroller)
    {
        this.basecontroller = basecontroller;
    }

    public float SpeedExtraSetTime
    {
        get { return m_speedExtraSetTime; }
    }

	/// <summary>
	/// 过渡减速
	/// </summary>
    public static float smoothSpeed = 40.0f;
    public static float smoothDirectionDefault = 10.0f;
	/// <summary>
	/// With isSmooth, speed moves the fraction smoothSpeed*deltaTime toward maxSpeed, and Lerp
	/// clamps that fraction at 1. At 0.02 s the fraction is 0.8, so 0 toward 10 gives 8; any frame
	/// of 0.025 s or longer returns maxSpeed.
	/// </summary>
	public static float GetSpeed(float speed, float maxSpeed, bool isSmooth = false)
	{
		if (isSmooth)
		{
			return Mathf.Lerp(speed, maxSpeed, smoothSpeed * Time.deltaTime);
		}

		return maxSpeed;
	}

    /// <summary>
    /// 获取转向速度 没有技能返回默认 有技能返回技能的
    /// </summary>
    /// <returns></returns>
    public float GetRotationSpeed()
    {
        // -1 means no skill override is set.
        if (m_skillRotateSpeed == -1)
        {
            return smoothDirectionDefault;
        }

        return m_skillRotateSpeed;
    }

	public void ResetMoveAnimation()
	{
		m_setMoveAnimation = false;
	}

	//平滑转向
	public static void SmoothRotation(RoleController ctrl,Vector3 oldPos)
	{
		// Faces the direction travelled since oldPos, ignoring height; moves of 0.02 or less on
		// both x and z leave the facing unchanged.
		Vector3 nowPos = ctrl.transform.position;
		oldPos.y = nowPos.y;
		if(Mathf.Abs(nowPos.x-oldPos.x)>0.02f || Mathf.Abs(nowPos.z-oldPos.z)>0.02f)
		{
			Vector3 targetRota = nowPos - oldPos;
			if (targetRota != Vector3.zero)
			{
				Quaternion rota = Quaternion.LookRotation(targetRota);
				ctrl.transform.rotation = Quaternion.Slerp(ctrl.transform.rotation, rota, Time.deltaTime * ctrl.movectrl.GetRotationSpeed());
			}
		}
	}

    //平滑靠近转向
    public static void SmoothRotationToRole(RoleController ctrl, Vector3 toPos)
    {
        Vector3 targetPos = toPos;
        Vector3 myPos = ctrl.transform.position;
        myPos.y = targetPos.y;

        Vector3 targetRota = targetPos - myPos;
        if (targetRota != Vector3.zero)
        {
            Quaternion rota = Quaternion.LookRotation(targetRota);
			ctrl.transform.rotation = Quaternion.Slerp(ctrl.transform.rotation, rota, Time.deltaTime * ctrl.movectrl.GetRotationSpeed());
        }
    }

    //靠近目标点并转向
    /// <summary>
    /// 靠近目标点并转向
    /// </summary>
    /// <param name="ctrl"></param>
    /// <param name="targetPoint"></param>
    /// <param name="smoothRot">是否平滑转向</param>
    /// <returns></returns>
    public static Vector3 CalculateSpeedAddDirection(RoleController ctrl,Vector3 targetPoint,bool smoothRot=true)
    {
        float speed = 0;
        // nullV3 means no target: the role gets zero velocity and nullV3 is returned.
        if (targetPoint == Controller.nullV3)
        {
            speed = 0;
        }
        else
        {
            targetPoint.y = ctrl.transform.position.y;
            Vector3 targetRota = targetPoint - ctrl.transform.position;
            targetRota.y = 0;
            targetRota = targetRota.normalized;

            if (targetRota != Vector3.zero)
            {
                if (smoothRot)
                {
					ctrl.transform.rotation = Quaternion.Lerp(ctrl.transform.rotation,
						Quaternion.LookRotation(targetRota), ctrl.movectrl.GetRotationSpeed() * Time.deltaTime);            
                }
                else ObjectHelp.LookAt(ctrl.transform, targetPoint);
            }

            float distance = Vector3.Distance(targetPoint, ctrl.transform.position);
            speed = ctrl.character.m_attriAgent.GetRoleTrueMoveSpeed();
            // The target counts as reached within DISTANCE_OFF or within one frame's step. For
            // example, speed 6 at 0.02 s steps 0.12, so a target 0.4 away is cleared by the 0.5
            // tolerance.
            float moveDistance = (speed * ctrl.transform.forward * Time.deltaTime).magnitude;
            if (distance < RoleMoveControl.DISTANCE_OFF || distance < moveDistance)
            {
                targetPoint = Controller.nullV3;
                speed = 0;
            }
        }
        Vector3 velocity = ctrl.transform.forward * speed;

        // Goes through SetRunSpeed so the move animation flag is raised too; the returned point
        // becomes nullV3 once reached.
        ctrl.movectrl.SetRunSpeed(velocity);

        return targetPoint;
    }

    /// <summary>
    /// Starts the blocked-time clock that DealMeCollider measures against.
    /// </summary>
    public void InitDealMeCollider()
    {
        m_lastColliderTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// 碰撞后原地不动时间超过时间就归0
    /// </summary>
    /// <param name="oldPos">之前所在位置</param>
    /// <param name="distance">移动多远算上次没有移动</param>
    /// <returns></returns>
    public bool DealMeCollider(Vector3 oldPos,float colliderTime=0.05f,float distance=0.05f)
    {
        // True, with m_speed zeroed, once the role has collided sideways while moving less than
        // distance from oldPos for more than colliderTime real seconds. Any frame that moves or
        // has no collision restarts the clock. With the defaults, being stuck for 0.06 s gives
        // true. For RoleMoveControl1, IsColliderOther is false, so the result is false.
        m_lastPos = oldPos;
        if (basecontroller.movectrl.IsColliderOther() &&
            Vector3.Distance(oldPos, basecontroller.transform.position) < distance)
        {
            if(Time.realtimeSinceStartup - m_lastColliderTime > colliderTime)
            {
                m_speed = Vector3.zero;
                return true;
            }
			return false;
        }
        else
        {
            m_lastColliderTime = Time.realtimeSinceStartup;
        }

        return false;
    }

    /// <summary>
    /// speedExtend只有在前一次有效
    /// </summary>
    /// <param name="movement">移动量</param>
    public void SetMovement(Vector3 movement)
    {
        // Turns a per-frame displacement into velocity; a zero deltaTime skips it to avoid
        // dividing by zero.
        if (Time.deltaTime != 0) SetSpeed(movement / Time.deltaTime);
    }
    /// <summary>
    /// 设置移动量
    /// </summary>
    /// <param name="movement"></param>
    public void SetMovementImmediately(Vector3 movement)
    {
        // Applies the displacement at once through OnMove, dropping the extra speed. It then
        // clears the speed and flag so a following MoveUpdateLate does not move the role again.
        if (Time.deltaTime != 0)
        {
            SetSpeed(movement / Time.deltaTime);
            m_speedExtra = Vector3.zero;
            OnMove();
            m_setMoveSpeed = false;
            m_speed = Vector3.zero;
        }
    }
    /// <summary>
    /// Also raises the animation flag, which MoveUpdateLate plays unless a skill is in effect.
    /// </summary>
    public void SetRunSpeed(Vector3 speed)
    {
        SetSpeed(speed);
        m_setMoveAnimation = true;
    }
    /// <summary>
    /// The duration runs on MainTime.timePass from this call; MoveUpdate clears the extra speed
    /// after it ends.
    /// </summary>
    public void SetExtraSpeed(Vector3 speed,float duration)
    {
        m_speedExtra = speed;
        m_speedExtraSetTime = MainTime.instance.timePass;
        m_speedExtraDuration = duration;
    }
    /// <summary>
    /// Zero speed with the animation flag raised, so the move animation receives zero speed.
    /// m_setMoveSpeed is cleared, so OnMove does not push the body.
    /// </summary>
    public void SetDaiJi()
    {
        SetRunSpeed(Vector3.zero);
        m_setMoveSpeed = false;
    }

    private void SetSpeed(Vector3 speed)
    {
        m_setMoveSpeed = true;
        m_speed = speed;
    }

    public void MoveUpdate()
    {
        // A speed therefore lasts one update unless it is set again.
        m_speed = Vector3.zero;
        m_setMoveSpeed = false;
        m_setMoveAnimation = false;

        if (m_speedExtra != Vector3.zero)
        {
            // The comparison is strict, so an extra speed with duration 0 lasts until timePass
            // moves past its set time.
            if(MainTime.instance.timePass > m_speedExtraSetTime+m_speedExtraDuration)
            {
                m_speedExtra = Vector3.zero;
            }
        }
    }

    public void MoveUpdateLate(BaseRole role)
    {
		m_agentsteering.UpdateMove();

		if (m_setMoveAnimation && !role.skillAgent.SkillEffecting())
		{
			basecontroller.GetAniCtrl().AniMove(m_speed);
		}

        if (!m_setMoveSpeed) m_lastColliderTime = Time.realtimeSinceStartup;//没有移动的过程中一直重置时间

        // Stored before OnMove moves the body this update.
        basecontroller.m_lastPos = basecontroller.transform.position;

		OnMove();
    }
}
