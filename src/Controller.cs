/*
 * Base state for a role, whose behaviours override the lifecycle hooks (OnInitState, Update,
 * OnExitState), the input and message hooks, and the Can* permissions. The defaults here allow
 * skills, attacks, slaves and events but refuse a switch into movement. ControllerAgent fills
 * m_baseController, m_stName and m_isAdd, and a state ends itself through ExitController.
 */
using UnityEngine;

public class Controller
{
    public RoleController m_baseController = null;
    public string m_stName = string.Empty;
    /// <summary>
    /// True while this instance runs as the agent's overlay state rather than its main one; the
    /// agent rewrites it on each assignment.
    /// </summary>
    public bool m_isAdd = false;

    /// <summary>
    /// A shared static vector with every component set to -10000.
    /// </summary>
    public static Vector3 nullV3 = new Vector3(-10000,-10000,-10000);

    protected RoleController baseController
    {
        get
        {
            return m_baseController;
        }
    }

    #region interface
    /// <summary>
    /// 初始化
    /// </summary>
    public virtual void ResetController(BaseRole role) { }

    /// <summary>
    /// Hands control back to the role's agent, which picks the next state, so any code after this
    /// call runs after the switch has happened.
    /// </summary>
    public void ExitController()
    {
        m_baseController.controller.ExitController(this);
    }

    /// <param name="preCtrl">前一个控制器名字</param>
    /// <param name="para">参数列表 根据状态不同参数个数和类型</param>
    public virtual void OnInitState(string preCtrl, object[] para) { }
    /// <summary>
    /// 退出状态
    /// </summary>
    /// <param name="nextCtrl"></param>
    public virtual void OnExitState(string nextCtrl = null) { }

    public virtual void Update() { }

    public virtual bool CanTriggerEvent() { return true; }

    public virtual bool CanSkill() { return true; }
    public virtual bool CanSlave() { return true; }
    public virtual bool CanAttack() { return true; }
    public virtual bool CanChangeMove() { return false; }
    /// <summary>
    /// True only when the team's battle logic has the UpAll battle type.
    /// </summary>
    protected bool CanSlaveByBattleTeam()
    {
        if (baseController.character.m_battleTeam.battleLogic.m_battletype == RoleBattleTeam.BattleType.UpAll)
        {
            return true;
        }
        return false;
    }

    public virtual bool OnChangeController(string ctrlname, object[] para) { return true; }

    /// <summary>
    /// 击屏幕走消息
    /// </summary>
    /// <param name="point">点击的坐标</param>
    public virtual void OnScreenMouseDown(Vector3 point) { }
    public virtual void OnScreenMouseHold(Vector3 point) { }
    public virtual void OnScreenMouseDrag(Vector3 point) { }

    public virtual void OnScreenMouseUp(Vector3 point) { }

    public virtual void OnMsg(string msg, object para) { }

    public virtual void OnGamePause(bool isPause) { }

    public virtual bool IsNeedUpdateWhenPause() { return false; }

    public virtual bool IsNeedPlayDaiji() { return true; }

    /// <summary>
    /// 自动游戏的时候，是否还能够摇杆操作，这会影响角色是否播放待机动作（不能操作则播放）
    /// </summary>
    /// <returns></returns>
    public virtual bool IsCanJoyStickWhenAutoPlay() { return false; }
    #endregion
}
