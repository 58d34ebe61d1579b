/*
 * Keeps battle-related state on a static instance created by Init: an optional helper summoner and
 * a flag for adding a friend after the battle. It also holds static steps for leaving a battle and
 * continuing one.
 */
using UnityEngine;
using PackTool;




public class MainLogic
{
    public static MainLogic instance = null;

    public bool m_lastBattleResult;

    public SummonerData m_helper { get; set; }

    public static void Init()
    {
        instance = new MainLogic();
    }

    /// <summary>
    /// The helper can be set only while none is stored. A second call logs an error and keeps the
    /// first helper.
    /// </summary>
    public void SetHelper(SummonerData helper)
    {
        if (m_helper == null)
        {
            m_helper = helper;
        }
        else
        {
            Debuger.LogError("重复设置援军");
        }
    }
    public void SetNeedAddFriend()
    {
        if (m_helper != null)
        {
            //战斗结束后需要添加好友
            m_lastBattleResult = true;
        }
    }

    public void BattleLeave()
    {
		SndManage.StopAll ();
        if (MainThread.instance.nguiManager.battleAgent.GLPanel != null)
        {
            MainThread.instance.nguiManager.battleAgent.GLPanel.ClosePanel();
        }
        if (MainThread.instance.nguiManager.battleAgent.GAPanel != null)
        {
            MainThread.instance.nguiManager.battleAgent.GAPanel.ClosePanel();
        }
    }
    /// <summary>
    /// Counts a revive, resumes the leader's team, and switches the level state back to Battle.
    /// </summary>
    public static void MainBattleContinue()
    {
        GameData.instance.levelRoleAgent.m_reviveCnt++;       


        BaseRole leader = MainThread.instance.roleManager.battlePlayer;
        leader.m_battleTeam.BattleContinue();

        LevelLogicManage.instance.SetState(LevelLogicManage.State.Battle);
    }
}
