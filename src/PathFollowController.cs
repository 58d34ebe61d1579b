/*
 * Makes a role follow a given GameObject until UpdateMove reports false, then turns it to face the
 * target and leaves the controller. OnInitState reads the target and minimum distance from the
 * parameters, Update steps the path each frame, and exiting fires the path-finish event for the
 * player's own role.
 */
using UnityEngine;

/// <summary>
/// 玩家用的引导跟随的工具
/// </summary>
public class PathFollowController : PathBaseController
{

    public const string ST_NAME = "引导跟随";

    /// <summary>
    /// 距离目标的最低距离
    /// </summary>
    float m_minDistance;

    public override void ResetController(BaseRole role)
    {
        Init(role);
    }

    public override void OnInitState(string preCtrl, object[] para)
    {
        //引导默认距离
        m_minDistance = 5;
        // Started before the parameter check, so a null array still goes through ExitController
        // and its StopPath.
        BeginPath();

        if (para == null)
        {
            Debuger.LogError("引导跟随控制器，参数出错");
            ExitController();
            return;
        }
        if (para.Length > 0)
        {
            GameObject go = (GameObject)para[0];
            SetTarget(go);
        }
        if (para.Length > 1)
        {
            // Parameter 1 must be a boxed float, or the cast throws; without it the default of 5
            // stays.
            m_minDistance = (float)para[1];
        }

    }

    public override void OnExitState(string nextCtrl)
    {
        StopPath();
        if (this.m_role.m_isMe)
        {
            CE.GlobalEventSet.FireEvent(CE.eEventType.PLAYER_PATH_FINISH);
        }
    }
    public override void Update()
    {
        // The exit happens on the same frame as the final turn toward the target.
        if (!UpdateMove(m_minDistance))
        {
            //只控制朝向
            PathBaseController.UpdateSmoothRotation(this.baseController, this.m_targetGO.transform.position);
            ExitController();
        }
    }

    public override bool CanChangeMove()
    {
        return true;
    }

    public override void OnGamePause(bool isPause)
    {
        if (isPause)
        {
			ExitController();
        }
    }

	/// <summary>
	/// Always accepts a switch to another controller.
	/// </summary>
	public override bool OnChangeController (string ctrlname, object[] para)
	{
		return true;
	}
}
