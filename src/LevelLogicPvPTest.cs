/*
 * Runs a PvP test arena level. The opposing team comes from the GM command agent's test data, and
 * both sides are placed when loading finishes. The level ends when the enemy team dies, the clock
 * runs out or the player dies. Each of these endings schedules a return to the main city after 3
 * seconds. The mAlreadySendResult flag makes sure only the first of these endings acts.
 */
using UnityEngine;
using System.Collections;

public class LevelLogicPvPTest : LevelLogicBossBase
{
    /// <summary>
    /// Set once any end-of-level path has scheduled the return to the main city; it blocks the
    /// other paths from scheduling it again.
    /// </summary>
    private bool waitToMainCity;

    private bool mAlreadySendResult;
    private bool isLoadDone;
    private RoleBattleTeam m_enemyBattleTeam;//敌方Team，没有就为null
    private UIGameLevelPanel levelPanel;

    public static bool IsAutoPlay()
    {
        Room room = MainThread.instance.roomManager.GetCurrentRoom();

        if (room == null)
        {
            return false;
        }

        return room.mMapLevelInfo.autoPlay;
    }

    /// <summary>
    /// LevelLogicManage.BeginLoad starts this coroutine and then polls IsLoadFinish, so isLoadDone
    /// must be set only at the very end.
    /// </summary>
    public override IEnumerator Load()
    {
        isLoadDone = false;

        // With no test data loaded, no enemy team is built and m_enemyBattleTeam stays null;
        // OnUpdate then never sees the enemy team die.
        if (NGUIManager.instance.gmCMDAgent.m_pvpTestData != null)
        {
            m_enemyBattleTeam = RoleBattleTeam.CreateRoleTeam(NGUIManager.instance.gmCMDAgent.m_pvpTestData.id.dbid, NGUIManager.instance.gmCMDAgent.m_pvpTestData, Vector3.zero, IObject.Team.Enemy,false,null);

            while (!m_enemyBattleTeam.IsFinish())
            {
                yield return 0;
            }
        }

        MainThread.instance.nguiManager.ShowPanel("game_ArenaNew", string.Empty, false);

        // The panel is created asynchronously, so the loop yields one frame at a time until it
        // exists.
        while (MainThread.instance.nguiManager.GetPanel("game_ArenaNew") == null)
        {
            yield return 0;
        }
        ArenaManager.arenaRoomMode = ArenaMode.ArenaRoom;

        isLoadDone = true;
    }

    public override bool IsLoadFinish()
    {
        return isLoadDone;
    }

    public override void OnFinishLoad()
    {
        base.OnFinishLoad();
        // Runs after the enemy team has finished building in Load, so SetEnemyBorn can place its
        // roles at the room's spawn points.
        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);

        SetTimeData();

        if (NGUIManager.instance.gmCMDAgent.m_pvpTestData != null)
        {
            LevelLogicBattle.SetEnemyBorn(NGUIManager.instance.gmCMDAgent.m_pvpTestData, mRoom);
        }
    }

    public void CloseUI()
    {
        if (levelPanel != null)
        {
            levelPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only a loss is handled here, by delegating to OnPlayerDead; a win is detected in OnUpdate
    /// when the enemy team is dead.
    /// </summary>
    public override void OnWinLost(bool win)
    {
        if (!win)
        {
            OnPlayerDead();
        }
    }

    public void SendSocketMsg(bool isWin)
    {
        if (mAlreadySendResult)
        {
            return;
        }

        MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3.0f);

        MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("zhandou_2"), 0);
        
        mAlreadySendResult = true;
    }

    public override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// Once the enemy team is dead, base.OnUpdate no longer runs. The return to the main city waits
    /// until at least 3 seconds of level time have passed.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_enemyBattleTeam != null && IsBattleTeamDead(m_enemyBattleTeam.battleLogic))
        {
            if (GetTimePass() >= 3.0f && !mAlreadySendResult)
            {
                MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3.0f);
                mAlreadySendResult = true;
            }
        }
        else
        {
            // A timeout counts as a loss and also shows a hint text, unlike the other end paths.
            if (GetTimeLeft() <= 0)
            {
                SendSocketMsg(false);
            }

            base.OnUpdate();
        }
    }

    public override void OnPlayerDead()
    {
        if (!mAlreadySendResult)
        {
            MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3.0f);
            mAlreadySendResult = true;
        }
    }

    /// <summary>
    /// Returning true makes LevelLogicManage.IsNeedPlayHitEffect and IsNeedPlayShakeEffect return
    /// false, so hit and shake effects are skipped in this level.
    /// </summary>
    public override bool IsIgnoreSomeEffect()
    {
        return true;
    }
}
