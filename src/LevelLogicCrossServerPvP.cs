/*
 * Cross-server PvP level. Load builds the enemy team from the cross-fight agent's last summoner
 * data, then waits until the team is finished and the arena panel exists; only after that does
 * IsLoadFinish report true. OnFinishLoad sets the camera and timer and places the enemies. Each
 * frame it sends a win once every enemy role is destroyed and at least three seconds have passed,
 * or a loss on timeout; player death also sends a loss. mAlreadySendResult ensures that only the
 * first result is sent.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 跨服pvp.
/// </summary>
public class LevelLogicCrossServerPvP: LevelLogicBossBase
{
    private bool waitToMainCity = false;
    private bool mAlreadySendResult = false;

    private bool isLoadDone = false;
    private SummonerData m_enemyData;
    private RoleBattleTeam m_enemyBattleTeam;
    public LevelLogicCrossServerPvP()
	{
	}

	public override IEnumerator Load()
	{
        // Reset so that IsLoadFinish stays false through every wait in this coroutine.
        isLoadDone = false;
        //等待对面数据返回
	    if (NGUIManager.instance.crossFightAgent.lastSummonerData != null)
	    {
            m_enemyData = NGUIManager.instance.crossFightAgent.lastSummonerData;
	        m_enemyBattleTeam = RoleBattleTeam.CreateRoleTeam(m_enemyData.id.dbid, m_enemyData, Vector3.zero,
	            IObject.Team.Enemy);
            while (!m_enemyBattleTeam.IsFinish())
			{
			    yield return 0;
			}
	    }

        // The arena panel is shown even without enemy data; the loop waits until GetPanel returns
        // it.
        MainThread.instance.nguiManager.ShowPanel("game_ArenaNew", string.Empty);
	    while (MainThread.instance.nguiManager.GetPanel("game_ArenaNew") == null)
	    {
	        yield return 0;
	    }

	    ArenaManager.arenaRoomMode = ArenaMode.CrossFightRoom;
	    isLoadDone = true;
    }

	public override bool IsLoadFinish()
	{
	    return isLoadDone;
	}

	public override void OnFinishLoad()
	{
	    base.OnFinishLoad();
        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);
        SetTimeData();
        // Re-read from the agent here rather than relying on the value stored during Load.
        m_enemyData = NGUIManager.instance.crossFightAgent.lastSummonerData;
        if (null != m_enemyData)
        {
            LevelLogicBattle.SetEnemyBorn(m_enemyData, mRoom);
        }
    }

    public override void OnWinLost(bool win)
    {
        
        if (!win)
        {
            OnPlayerDead(); //OnPlayerDead会判断状态等
        }
    }

    public void SendSocketMsg(bool isWin)
    {
        if (mAlreadySendResult)
            return;
        MainThread.instance.nguiManager.crossFightAgent.SendOverFight(isWin);
        MainThread.instance.nguiManager.hintPanel.ShowHint( ClientCodeMessage.GetText("zhandou_2"), 0f);
        mAlreadySendResult = true;
        
    }

    public override void OnUpdate()
    {
        // While the enemy team is dead the base update is skipped, so neither it nor the timeout
        // check runs.
        if (m_enemyBattleTeam != null && LevelLogicBattle.IsBattleTeamDead(m_enemyBattleTeam.battleLogic))
        {
            if (GetTimePass() >= 3f && !mAlreadySendResult)
            {
                MainThread.instance.nguiManager.crossFightAgent.SendOverFight(true);
                mAlreadySendResult = true;
            }
        }
        else
        {
            // A timeout loss goes through SendSocketMsg, which also shows a hint; the base update
            // still runs.
            if (GetTimeLeft() <= 0)
            {
                SendSocketMsg(false);
            }
            base.OnUpdate();
        }
        
    }

    /// <summary>
    /// Replaces the inherited death handling: no state check and no delay, just a single loss
    /// report.
    /// </summary>
    public override void OnPlayerDead()
    {
        if (!mAlreadySendResult)
        {
            MainThread.instance.nguiManager.crossFightAgent.SendOverFight(false);
            mAlreadySendResult = true;
        }
    }

    public override bool IsIgnoreSomeEffect()
    {
        return true;
    }
}
