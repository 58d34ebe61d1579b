/*
 * A pooled extra role whose movement, attack, rotation and hate-on-hurt behaviour can be switched
 * at runtime, with every flag set back to true by Reset. Create takes an instance from
 * BaseRolePool and calls Reset, then InitNew, then CreateObject. AfterCreateGO then forces the
 * "出生" controller. OnUpdate first waits until the current controller is something other than a
 * BornController, then applies the room's patrol path once. After that it either follows its
 * master or runs the attack AI. Free hands the instance back to the pool.
 */
using UnityEngine;

public class AssemblerRole : BaseRole
{
	/// <summary>
	/// Set once the patrol step has run, whether or not a patrol path was configured, so the step
	/// is attempted only once per spawn.
	/// </summary>
	private bool m_hasSetPatrol = false;
	/// <summary>
	/// Gates the follow-master branch in OnUpdate, so the switch to the follow controller is
	/// attempted only when Check passes.
	/// </summary>
	private CheckInterval m_checkInterval = new CheckInterval(0.2f);

	private bool m_isCanMove = true;
	public void SetCanMove(bool isCanMove)
	{
		m_isCanMove = isCanMove;
		if (m_isCanMove)
		{
			baseController.controller.SetBornAndDefaultCtrl("仇恨寻路", "出生");
		}
		else
		{
			// Besides changing the default controller, a role already past its born phase is
			// forced into "静止" at once and its idle loop is restarted.
			baseController.controller.SetBornAndDefaultCtrl("静止", "出生");
			Controller curCtrl = baseController.controller.GetCurController();
			if (curCtrl != null && !(curCtrl is BornController))		//进入场景时，还不允许切换
			{
				baseController.controller.ForceChangeController("静止");
				baseController.AniPlayDaijiLoop(false);
			}
		}
	}
	public bool IsCanMove()
	{
		return m_isCanMove;
	}

	private bool m_isCanAttack = true;
	public void SetCanAttack(bool isCanAttack)
	{
		m_isCanAttack = isCanAttack;
		if (m_isCanAttack)
		{
			baseController.controller.SetBornAndDefaultCtrl("静止", "出生");
			baseController.AniPlayDaijiLoop(false);		//因为切换默认动画不会执行过动画
		}
		else
		{
			baseController.controller.SetBornAndDefaultCtrl("仇恨寻路", "出生");
		}
	}
	public bool IsCanAttack()
	{
		return m_isCanAttack;
	}

	private bool m_isCanRotate = true;
	public override bool IsCanRotate()
	{
		return m_isCanRotate;
	}
	public void SetCanRotate(bool isCanRotate)
	{
		m_isCanRotate = isCanRotate;
	}

	private bool m_isAddHatredWhenHurt = true;
	public void SetAddHatredWhenHurt(bool isAddHatredWhenHurt)
	{
		m_isAddHatredWhenHurt = isAddHatredWhenHurt;
	}
	public override bool IsAddHatredWhenHurt()
	{
		return m_isAddHatredWhenHurt;
	}

    public override void Reset()
    {
        base.Reset();

		m_isCanMove = true;
		m_isCanAttack = true;
		m_isCanRotate = true;
		m_isAddHatredWhenHurt = true;
		m_hasSetPatrol = false;
    }

    public override void Free()
    {
        base.Free();

        BaseRolePool.Free(this);
    }


    /// <summary>
    /// Reset runs before InitNew and CreateObject so that an instance taken from the pool starts
    /// with default flags and no leftover room data.
    /// </summary>
    static public AssemblerRole Create(RolePrototype prototype, Vector3 pos, Vector3 rot, Team team = IObject.Team.Enemy)
    {
		AssemblerRole roel = BaseRolePool.Create<AssemblerRole>();
		roel.Reset();
		roel.InitNew();

        roel.CreateObject(prototype, pos, Quaternion.Euler(rot), team, false);
		roel.m_footprintState = BaseRole.FOOTPRIN_NORMAL;

		return roel;
	}

	protected override void AfterCreateGO()
	{
		baseController.controller.ForceChangeController("出生");
	}

	public override void OnUpdate()
	{
		// This step runs at most once, and the early return skips hatred and attack handling on
		// the frame the patrol is applied.
		if (!m_hasSetPatrol)
		{
			Controller curCtrl = baseController.controller.GetCurController();
			if (curCtrl != null && !(curCtrl is BornController))		//进入场景，又引导弹出时，会等到弹框关闭，再设置巡逻
			{
				MonsterParam roomParamData = GetRoomParamData();
				if (roomParamData != null)
				{
					MonsterParam.PathInfo pathInfo = roomParamData.pathData;
					if (pathInfo != null)
					{
						pathInfo.SetPatrol(this);
					}
				}
				m_hasSetPatrol = true;
				return;
			}
		}

		BaseRole hartTarget = m_hartred.GetTarget();
        // The follow switch needs all of these: no hatred target, a master that is alive, the
        // throttle elapsed and movement allowed. If any one fails, including just the throttle,
        // control reaches the else branch and the attack AI runs instead.
        if (hartTarget == null && m_master != null && !m_master.isdeath && m_checkInterval.Check() && IsCanMove())
        {
			Controller curCtrl = baseController.controller.GetCurController();
			if (curCtrl != null && !(curCtrl is FriendController))
			{
				// A role already on a FriendController is not forced again. The follow controller
				// receives the master, the follow distance and the keep distance, in that order.
				baseController.controller.ForceChangeController("跟随主人", new object[3] { m_master, m_followMasterDistance, m_keepMasterDistance });
			}
			return;
        }
		else if (IsCanAttack())
		{
			//寻找目标
			skillAgent.AttackAI();
		}
    }

	public override bool IsCanHasHpBar()
	{
		return true;
	}
}
