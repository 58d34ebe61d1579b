/*
 * Runs a ring battle against an enemy team built from the ring agent's summoner data. Load picks
 * the player's spawn index, shows the level panel and builds the enemy team, polling until it
 * finishes. OnFinishLoad sets up the ring UI, the enemy icon and the enemy spawn. OnFinishLoadEnd
 * turns off the scene's own win check and plays the countdown. After that, each update decides the
 * outcome in CalcWinLost. EndCo marks the end, pauses time, waits 3 seconds and sends the result
 * once.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelLogicRing : LevelLogicBossBase
{
    bool isLoadDone = false;

    UIGameLevelPanel levelPanel;
    RoleBattleTeam mEnemyBattleTeam;
    RoleBattleTeam mMyBattleTeam;
	bool mIsEnd;
    BaseRole m_curEnemy;

    public bool mAlreadySendResult = false;

    public LevelLogicRing() : base()
    {
    }

    public override List<string> CustomCreatePlayer()
    {
        return new List<string>(GameData.instance.summoner.GetBattleList());
    }

    public override System.Collections.IEnumerator Load()
    {
        // Random.Range with int bounds excludes the upper bound, so the spawn index is 0 or 1.
        mRoom.MeBornIndex = UnityEngine.Random.Range(0, 2);
        isLoadDone = false;
        MainThread.instance.nguiManager.ShowPanel("game_level", string.Empty, false);

        while (MainThread.instance.nguiManager.GetPanel("game_level") == null)
        {
            yield return 0;
        }

        RingNewAgent mAgent = NGUIManager.instance.ringNewAgent;
        mEnemyBattleTeam = RoleBattleTeam.CreateRoleTeam(mAgent.m_summonerData.id.dbid, mAgent.m_summonerData, Vector3.zero, IObject.Team.Enemy);
        while (!mEnemyBattleTeam.IsFinish())
        {
            yield return 0;
        }

        isLoadDone = true;
    }

    public override bool IsLoadFinish()
    {
        return isLoadDone;
    }

    public override void OnFinishLoad()
    {
        base.OnFinishLoad();

        SetTimeData();
        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);

        levelPanel = MainThread.instance.nguiManager.GetPanel("game_level") as UIGameLevelPanel;

        if (levelPanel != null)
        {
            levelPanel.InitRing();
        }

        Role player = MainThread.instance.roleManager.battlePlayer;
        mMyBattleTeam = player.m_battleTeam;
        if (MainThread.instance.nguiManager.battleAgent.GLPanel != null)
        {
            MainThread.instance.nguiManager.battleAgent.GLPanel.enemy.gameObject.SetActive(true);
        }
        SetEnemy(mEnemyBattleTeam.GetMainRole());

        // bron enemy..
        LevelLogicBattle.SetEnemyBorn(mEnemyBattleTeam, mRoom);
    }

    public override void OnFinishLoadEnd()
    {
        // Win and loss are taken from CalcWinLost, which is why OnWinLost and OnPlayerDead do
        // nothing.
        mRoom.mSceneLogic.mConfig.bAutoCheckWin = false;

        MainThread.instance.nguiManager.battleAgent.Play321Fight();
    }

    public override bool IsIgonreTeamLost()
    {
        return true;
    }

    //战斗中--------------------------------------------------
    public override void OnWinLost(bool win)
    {
    }

    public override void OnPlayerDead()
    {
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // mIsEnd is set in EndCo before its first yield, so after one end is started, later
        // updates return here.
        if (mIsEnd || MainThread.instance.roomManager.isChangeing)
        {
            return;
        }

        CalcWinLost();

        // Enemy HP is refreshed every frame, while the icon changes only when the team's current
        // role changes.
        BaseRole enemyTmp = mEnemyBattleTeam.GetCurRole();
        if (enemyTmp == null
            || enemyTmp.m_state == IObject.State.Destroy)
        {
            return;
        }
        MainThread.instance.nguiManager.battleAgent.SetEnemyHp(enemyTmp.hp, enemyTmp.max_hp);

        if (m_curEnemy != enemyTmp)
        {
            SetEnemy(enemyTmp);
        }
    }

    public void SetEnemy(BaseRole enemy)
    {
        m_curEnemy = enemy;
        MainThread.instance.nguiManager.battleAgent.SetEnemyIcon(enemy.prototype.icon);
    }

    /// <summary>
    /// Timeout is checked first, then the player's team, then the enemy team, so if both teams are
    /// dead in one frame, the result is a loss.
    /// </summary>
    private void CalcWinLost()
    {
        float timeLeft = GetTimeLeft();
        if (timeLeft <= 0)
        {
            RoomRoot.instance.StartCoroutine(EndCo(false));
            return;
        }

        if (mMyBattleTeam.battleLogic.IsBattleTeamDead())
        {
            RoomRoot.instance.StartCoroutine(EndCo(false));
            return;
        }

        if (mEnemyBattleTeam.battleLogic.IsBattleTeamDead())
        {
            RoomRoot.instance.StartCoroutine(EndCo(true));
            return;
        }
    }

    private System.Collections.IEnumerator EndCo(bool win)
    {
        if (mIsEnd)
        {
            Debuger.LogError("重复进入结束态");
            yield break;
        }

        mIsEnd = true;
        if (!MainTime.instance.IsGamePause() )
        {
            MainTime.instance.SetGamePauseButAni();
        }

        yield return new WaitForSeconds(3.0f);

        NGUIManager.instance.ringNewAgent.SendRingBattleResult(win);
    }
}
