/*
 * Idle controller that, at most every 0.2 seconds of real time, either hands the role to the
 * auto-play manager or searches for an enemy itself. Update skips while the level is won, the game
 * is paused or the role cannot move. Outside plots, a health-triggered guide takes priority.
 * UpdateStandby forces a path-target controller toward a found enemy unless that enemy has the
 * buff that disables auto attack.
 */
using UnityEngine;

public class RoleStandbyController : Controller
{
    //同一时间的返回操作间隔时间限制
    private float m_intervalTime = 0;
    public const string ST_NAME = "主角待机";
    public override void OnInitState(string preCtrl, object[] para)
    {
        baseController.AniPlayDaijiLoop(false);
    }

    public override void OnExitState( string nextCtrl = null )
    {
        // Stamping the exit time makes a quick re-entry wait 0.2 s before its first check.
        m_intervalTime = Time.realtimeSinceStartup;
    }

    public override void Update()
    {
        if (LevelLogicManage.instance != null && LevelLogicManage.instance.GetState() == LevelLogicManage.State.Win)
            return;
        if (MainTime.instance.IsGamePause())
            return;
        if (!m_baseController.CtrlCanMove())
            return;
        //防止不同的角色，当前帧输入造成的问题
        if (Time.realtimeSinceStartup - m_intervalTime < 0.2f)
            return;
        m_intervalTime = Time.realtimeSinceStartup;

        if (!PlotManager.IsPlaying)
        {
            //检查是否血量变化造成要新手引导换角
            if (UIGuideCheckFinish.StartHpTriggerChangeRoleGuide())
            {
                return;
            }
        }

        if (AutoPlayManage.instance.IsAutoPlay())
        {
            AutoPlayManage.instance.UpdateStandbyLogic(baseController.character);
        }
        else
        {
            UpdateStandby();
        }
    }

    /// <summary>
    /// 自动索敌逻辑
    /// </summary>
    /// <returns></returns>
    private bool UpdateStandby()
    {
        RolePrototype host = baseController.character.prototype;

        BaseRole enemy = baseController.character.skillAgent.FindTargetByAuto(host.m_autoattackAngle, baseController.character.GetAutoAttackDistance());

        if (enemy != null && enemy.buffAgent.GetBuffType(BuffBaseAgent.Type.DisableEnemyAutoAttack) == 0)
        {
            // The stop distance is the first attack distance plus the enemy's hit distance, less
            // 0.01; for example, 2 + 0.5 gives 2.49, just under their sum.
            float distance = baseController.character.skillAgent.firstAttackDistance + enemy.m_beHitDistance - 0.01f;

            baseController.controller.ForceChangeController(PathTargetController.ST_NAME, new object[] { PathTargetController.MoveType.HartedRole, enemy, distance });

            return true;
        }

        return false;
    }

    public override bool CanChangeMove()
    {
        return true;
    }
}
