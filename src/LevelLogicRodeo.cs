/*
 * Runs an arena battle against a team built from arenAgentNew.lastSummonerData, when that data
 * exists. Load builds and awaits the enemy team, shows the game_ArenaNew panel and sets arena room
 * mode. OnFinishLoad may add a buff to the player's team, then sets up the level UI, the camera,
 * the time data and the enemy spawn. Each outcome is sent to the server at most once, guarded by
 * mAlreadySendResult. A dead enemy team gives a win, while a timeout, the player's death or a lost
 * OnWinLost gives a loss.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelLogicRodeo : LevelLogicBattle
{
    /// <summary>
    /// Returns false when there is no current room; otherwise returns the map level's autoPlay
    /// setting.
    /// </summary>
    public static bool IsAutoPlay()
    {
        Room room = MainThread.instance.roomManager.GetCurrentRoom();
        if (room == null)
        {
            return false;
        }

        return room.mMapLevelInfo.autoPlay;
    }

    bool waitToMainCity = false;
    bool mAlreadySendResult = false;

    RoleBattleTeam m_enemyBattleTeam;

    public LevelLogicRodeo() : base()
    {
    }

    bool isLoadDone = false;
    public override System.Collections.IEnumerator Load()
    {
        isLoadDone = false;

        // Without summoner data no enemy team is created, so OnUpdate never sends a win from enemy
        // death.
        if (MainThread.instance.nguiManager.arenAgentNew.lastSummonerData != null)
        {
            m_enemyBattleTeam = RoleBattleTeam.CreateRoleTeam(MainThread.instance.nguiManager.arenAgentNew.lastSummonerData.id.dbid,
                MainThread.instance.nguiManager.arenAgentNew.lastSummonerData, Vector3.zero, IObject.Team.Enemy);
            while (!m_enemyBattleTeam.IsFinish())
            {
                yield return 0;
            }
        }

        MainThread.instance.nguiManager.ShowPanel("game_ArenaNew", string.Empty, false);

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

    UIGameLevelPanel levelPanel;
    public override void OnFinishLoad()
    {
        if (MainThread.instance.nguiManager.arenAgentNew.lastSummonerData != null
            && MainThread.instance.nguiManager.arenAgentNew.lastSummonerData.GetTeamCapacity() < GameData.instance.summoner.GetTeamCapacity())
        {
            MainThread.instance.roleManager.battlePlayer.m_battleTeam.AddBattleBuff(ConfigBattle.instance.m_runeBattleMeBuff);
        }

        base.OnFinishLoad();

        levelPanel = MainThread.instance.nguiManager.GetPanel("game_level") as UIGameLevelPanel;

        if (levelPanel != null)
        {
            levelPanel.InitRune();
        }

        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);

        SetTimeData();

        // bron enemy..
        if (MainThread.instance.nguiManager.arenAgentNew.lastSummonerData != null)
        {
            LevelLogicBattle.SetEnemyBorn(MainThread.instance.nguiManager.arenAgentNew.lastSummonerData, mRoom);
        }
    }

    public void CloseUI()
    {
        if (levelPanel != null)
        {
            levelPanel.gameObject.SetActive(false);
        }
    }

    public override void OnWinLost(bool win)
    {
        if (!win)
        {
            OnPlayerDead();
        }
    }

    //战斗中--------------------------------------------------
    public void SendSocketMsg(bool isWin)
    {
        if (mAlreadySendResult)
        {
            return;
        }

        MainThread.instance.nguiManager.arenAgentNew.SendBattleResult(isWin);
        MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("zhandou_2"), 0);

        mAlreadySendResult = true;
        return;
    }

    public override void OnRelease()
    {
        base.OnRelease();
    }

    public override void OnUpdate()
    {
        // While the enemy team is dead, a win is sent once the time passed reaches 3 seconds, and
        // base.OnUpdate is skipped; e.g. a team dead at 1.5 seconds waits until 3.
        if (m_enemyBattleTeam != null
            && LevelLogicBattle.IsBattleTeamDead(m_enemyBattleTeam.battleLogic))
        {
            if (GetTimePass() >= 3f && !mAlreadySendResult)
            {
                MainThread.instance.nguiManager.arenAgentNew.SendBattleResult(true);
                mAlreadySendResult = true;
            }

            return;
        }

        // Time left at or below zero sends a loss; the flag makes repeated frames harmless.
        if (GetTimeLeft() <= 0)
        {
            SendSocketMsg(false);
        }
        base.OnUpdate();
    }

    public override void OnPlayerDead()
    {
        if (!mAlreadySendResult)
        {
            MainThread.instance.nguiManager.arenAgentNew.SendBattleResult(false);
            mAlreadySendResult = true;
        }
    }

    public override bool IsIgnoreSomeEffect()
    {
        return true;
    }
}
