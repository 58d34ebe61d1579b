/*
 * Moves a role toward a fixed world position for a limited time, optionally with a replacement run
 * animation. OnInitState reads the parameters, places a helper GameObject at the position as the
 * path target and swaps the run clip. Update exits on timeout or when UpdateMove returns false.
 * OnExitState stops the path, destroys the helper and restores the clip. While active, this
 * controller refuses other controllers, attacks and skills.
 */
using UnityEngine;

public class PathMoveController : PathBaseController
{

    public const string ST_NAME = "相对移动";

    private Vector3 m_targetPosition = Vector3.zero;

    private GameObject m_targetGo;

    /// <summary>
    /// 距离目标的最低距离
    /// </summary>
    private float m_minDistance;

    //移动速度
    private float m_moveSpeed = 1f;

    //持续移动时间
    private float m_moveTimeLimit = 1f;
    private float m_startTime;

    /// <summary>
    /// Run clip saved by SetMoveAnim; an empty value means nothing needs restoring.
    /// </summary>
    private string m_oldMoveAnim = string.Empty;

    private string m_pathMoveAnim = string.Empty;

    private bool m_isRotateByMove = true;

    private void SetMoveAnim()
    {
        m_oldMoveAnim = string.Empty;
        if (string.IsNullOrEmpty(m_pathMoveAnim))
            return;
        RoleAnimationControl ani = baseController.GetAniCtrl();
        if (ani.HasAnimation(m_pathMoveAnim))
        {
            // The old PAOBU clip is saved only when the custom clip exists, so ResetMoveAnim
            // restores exactly what was replaced.
            m_oldMoveAnim = ani.PAOBU;
            ani.PAOBU = m_pathMoveAnim;
            ani.ResetPaobuAnimRate();
        }
    }

    private void ResetMoveAnim()
    {
        if (string.IsNullOrEmpty(m_oldMoveAnim))
            return;
        RoleAnimationControl ani = baseController.GetAniCtrl();
        ani.PAOBU = m_oldMoveAnim;
        ani.ResetPaobuAnimRate();
    }

    public override void ResetController(BaseRole role)
    {
        Init(role);
    }

    public override void OnInitState(string preCtrl, object[] para)
    {
        m_startTime = 0;

        BeginPath();

        if (para == null)
        {
            Debuger.LogError("PathMoveController缺少参数para");
            return;
        }
        //没设置则为默认0
        if (para.Length > 4)
        {
            // All five values are read only when at least five parameters are given; with fewer,
            // the fields keep the previous activation's values.
            m_targetPosition = (Vector3)para[0];
            m_moveSpeed = (float)para[1];
            m_moveTimeLimit = (float)para[2];
            m_isRotateByMove = (bool)para[3];
            m_pathMoveAnim = (string)para[4];
        }

        m_startTime = MainTime.instance.logicTimePass;

        // The minimum distance is clamped to a floor of 0.5.
        if (m_minDistance <= 0.5f)
        {
            m_minDistance = 0.5f;
        }

        UseCustomMove(true);
        // The custom move uses the given speed and whether the role turns with its motion.
        SetCustomMove(m_isRotateByMove,m_moveSpeed);
        
        if(m_targetGo == null)
        {
            m_targetGo = ObjectPool.CreateEmptyGO();
        }

        m_targetGo.transform.position = m_targetPosition;

        SetTarget(m_targetGo, false);

        SetMoveAnim();
    }

    public override void OnExitState(string nextCtrl = null)
    {
        //停止移动
        StopPath();
        if (m_targetGo != null)
        {
            AssetsUnLoadLite.Destroy(m_targetGo);
        }
        UseCustomMove(false);
        ResetMoveAnim();
    }

    public override void Update()
    {
        // Example: started at 12.0 with a 1 second limit, the controller exits on the first update
        // after 13.0.
        if (MainTime.instance.logicTimePass > m_startTime + m_moveTimeLimit)
        {
            ExitController();
            return;
        }
        // A false result from UpdateMove also ends the move before the time limit.
        if (!UpdateMove(m_minDistance))
        {
            //离目标足够远了没有导航路径则认为target为最终目标 
            ExitController();
        }


    }

	public override bool OnChangeController (string ctrlname, object[] para)
	{
		return false;
	}

    public override bool CanChangeMove()
    {
        return false;
    }

    public override bool IsNeedUpdateWhenPause()
    {
        return false;
    }

    public override bool CanAttack()
    {
        return false;
    }

    public override bool CanSkill()
    {
        return false;
    }

    //暂停退出状态机事件
    public override void OnGamePause(bool isPause)
    {
        if (isPause)
        {
            ExitController();
        }
    }
}
