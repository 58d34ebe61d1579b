/*
 * Runs a guild boss fight scored by damage dealt rather than by a kill. OnCreateRole finds the
 * boss by matching prototype ids against today's boss config. It sets the boss hp from the guild
 * agent's boss info and records that as the entry hp. OnWinLost hides the boss bar, sends the hp
 * lost since entry, and then returns to the main city after a delay on a win or timeout, or shows
 * the fail panel otherwise.
 */
using System.Collections;
using UnityEngine;

public class LevelLogicGuildBoss : LevelLogicBattle
{
	bool isLoadDone;

	BaseRole m_boss;
    /// <summary>
    /// Boss hp at entry; the reported damage is this minus the boss's hp at the end.
    /// </summary>
    int m_enterHP;
	System.DateTime m_enterTime;

	/// <summary>
	/// Set by SendBattleResult so OnWinLost acts only once; OnFinishLoad clears it.
	/// </summary>
	private bool hasBattleEnd;

	public LevelLogicGuildBoss()
	{

	}

    public override System.Collections.IEnumerator Load()
	{
		MainThread.instance.nguiManager.ShowPanel("game_level", "");

		while (MainThread.instance.nguiManager.GetPanel("game_level") == null)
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
		MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);
		MainThread.instance.nguiManager.battleAgent.OpenBossTotalHitNum();

		hasBattleEnd = false;
	}

	private void SendBattleResult()
	{
        hasBattleEnd = true;

		JSONObject jbattleInfo = new JSONObject();
		// For example, entering at 50000 and ending at 32000 sends hp 18000.
		jbattleInfo.put("hp", (m_enterHP - m_boss.hp));
        // The same object is stored in LevelLogicRecord before being sent.
        LevelLogicRecord.instance.AddBattleInfo(jbattleInfo);

		Packet packet = new Packet(26, (byte)41, jbattleInfo);

        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
	}

	public override void OnWinLost(bool win)
	{
        if (hasBattleEnd)
            return;

		UIGameLevelPanel panel = MainThread.instance.nguiManager.battleAgent.GLPanel;

		//隐藏boss血条
        if (panel != null)
        {
            panel.fujiang.UIDefense.gameBoss.setBossMaxHP = 0;
        }


		if (m_boss == null)
		{
			Debug.LogError("创建时没有获取到boss 配置出错");
			MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3f);
			return;
		}
        
		SendBattleResult();

        if (win)
        {
            HUDRoot.HideHUD();

            RoomRoot.instance.StartCoroutine(CoPlayWin());
            MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3f);
        }
        else if (GetTimeLeft() <= 0f)
        {
            MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(1f);
        }
        else
        {
            if (!MainTime.instance.IsGamePause()) { MainTime.instance.SetGamePauseButAni(); }
            UIPanelLevelFailNew.Open(UIPanelLevelFailNew.enShowType.failBtn);
        }
	}

    IEnumerator CoPlayWin()
    {
        int second = 3;
        UIPanelLevelWin.Open(second);
        // Opens the win panel with 3 and waits 4s; nothing follows the wait.
        yield return new WaitForSeconds(second + 1);
    }

	void goMainCity()
	{
		MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3f);
		HUDRoot.ClearHide();
	}
    
    public override void OnCreateRole(BaseRole role)
	{
        GameGuildAgent.BossInfo bossInfo = NGUIManager.instance.gameGuildAgent.m_bossInfo;
        ConfigGameGuild.GuildBossInfo info = ConfigGameGuild.instance.getBossInfoByLevelID(bossInfo.barrierIdToday);

        // Recorded for every created role, not only the boss.
        m_enterTime = ServerTimeSynch.GetServerTime();

		if (info.bossID == role.m_initPrototypeId)
		{
			m_boss = role;
			// The boss starts at the guild's remaining hp rather than at full health.
			m_boss.hp = bossInfo.hp;
			m_enterHP = bossInfo.hp;

			//若血量为0 则显示时有问题
			UIGameLevelPanel panel = MainThread.instance.nguiManager.battleAgent.GLPanel;
            if (panel != null)
            {
                panel.fujiang.UIDefense.gameBoss.setBossMaxHP = bossInfo.hp;
            }
		}
	}
}
