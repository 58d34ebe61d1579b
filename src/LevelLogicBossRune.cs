/*
 * Runs the rune hero and elite artifact boss fight against an enemy team built from
 * UIWarStudioManager.lastRuneBossData. Load shows the game_level panel and builds the enemy team,
 * waiting for both, and IsLoadFinish reports that flag. OnFinishLoad then applies a buff to the
 * weaker side, sets the camera, timer and panel, and spawns the enemy. The result goes to the
 * server through RequestRuneOver only once, from whichever of OnUpdate, OnWinLost or OnPlayerDead
 * comes first, guarded by mAlreadySendResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 符文英雄副本，精英神器副本
/// </summary>
public class LevelLogicBossRune : LevelLogicBossBase
{
    private bool isLoadDone = false;
    /// <summary>
    /// Set before the first RequestRuneOver call, so later win, loss or death events send nothing.
    /// </summary>
    public bool mAlreadySendResult = false;
    private UIGameLevelPanel levelPanel;

    private RoleBattleTeam m_enemyBattleTeam;
    private RoleBattleTeam m_myBattleTeam;

    public LevelLogicBossRune()
        : base()
    {        
    }

    /// <summary>
    /// 加载关卡信息
    /// </summary>
    /// <returns></returns>
    public override System.Collections.IEnumerator Load()
    {
        isLoadDone = false;
        MainThread.instance.nguiManager.ShowPanel("game_level", string.Empty);

        // Yields one frame at a time until the panel exists, because later steps look it up.
        while (MainThread.instance.nguiManager.GetPanel("game_level") == null)
        {
            yield return 0;
        }

        if (UIWarStudioManager.lastRuneBossData != null)
        {
            // Without rune boss data no enemy team is made and m_enemyBattleTeam stays null, which
            // OnFinishLoad and OnUpdate check for.
            m_enemyBattleTeam = RoleBattleTeam.CreateRoleTeam(UIWarStudioManager.lastRuneBossData.id.dbid, UIWarStudioManager.lastRuneBossData, Vector3.zero, IObject.Team.Enemy, false);
            while (!m_enemyBattleTeam.IsFinish())
            {
                yield return 0;
            }
        }
        else
        {
            Debuger.LogError("rune summoner Data is NULL");
        }
        ArenaManager.arenaRoomMode = ArenaMode.RuneFightRoom;

        isLoadDone = true;
    }

    /// <summary>
    /// 判断初始化是否完毕
    /// </summary>
    /// <returns></returns>
    public override bool IsLoadFinish()
    {
        //Has load all
        return isLoadDone;
    }

    /// <summary>
    /// 初始化关卡信息完毕,此时场景中的英雄己经创建完成
    /// </summary>
    /// <returns></returns>
    public override void OnFinishLoad()
    {
        // The buff goes to the player's team when the enemy's team capacity is lower than the
        // summoner's. It is added before base.OnFinishLoad runs.
        if (UIWarStudioManager.lastRuneBossData.GetTeamCapacity() < GameData.instance.summoner.GetTeamCapacity())
        {
            MainThread.instance.roleManager.battlePlayer.m_battleTeam.AddBattleBuff(ConfigBattle.instance.m_runeBattleMeBuff);
        }

        //设置关卡
        base.OnFinishLoad();


        Room room = this.mRoom;

        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);
        SetTimeData();

        {
            levelPanel = MainThread.instance.nguiManager.GetPanel("game_level") as UIGameLevelPanel;
            if (levelPanel != null)
                levelPanel.InitRune();
        }


        //初始化符文主角的游戏
        BaseRole mBattlePlayer = MainThread.instance.roleManager.battlePlayer;
        m_myBattleTeam = mBattlePlayer.m_battleTeam;

        if (m_enemyBattleTeam != null)
        {
            SetEnemyBorn(m_enemyBattleTeam, room);
        }
        MainThread.instance.nguiManager.battleAgent.Play321Fight();
    }

    public override void OnWinLost(bool win)
    {
        // Only losses are sent here; a win is detected in OnUpdate once the enemy team is dead.
        if (!win && !mAlreadySendResult)
        {
            mAlreadySendResult = true;
            MainThread.instance.nguiManager.warStudioAgent.RequestRuneOver(false);
        }
    }

    public void CloseUI()
    {
        if (levelPanel != null)
        {
            levelPanel.gameObject.SetActive(false);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (m_enemyBattleTeam != null)
        {
            if (IsBattleTeamDead(m_enemyBattleTeam.battleLogic))
            {
                //Win
                if (!mAlreadySendResult)
                {
                    mAlreadySendResult = true;
                    MainThread.instance.nguiManager.warStudioAgent.RequestRuneOver(true);
                }
            }
            else
            {
                float ep = GetBattleTeamHPRate(m_enemyBattleTeam.battleLogic);
                float um = GetBattleTeamHPRate(m_myBattleTeam.battleLogic);
            }

        }
    }

    public override void OnPlayerDead()
    {
        if (!mAlreadySendResult)
        {
            mAlreadySendResult = true;
            MainThread.instance.nguiManager.warStudioAgent.RequestRuneOver(false);
        }
    }

    private float GetBattleTeamHPRate(BattleLogicBase logicBase)
    {
        if (logicBase == null)
            return 0.0f;
        List<BaseRole> roles = logicBase.GetRoles();
        int roleCnt = roles.Count;
        BaseRole r = null;
        float hp_sum = 0;
        // Starting the max sum at float.Epsilon keeps the division defined for an empty team,
        // which then yields 0. Example: hp 300 and 200, each out of 1000, gives about 0.25.
        float max_hp_sum = float.Epsilon; ;

        for (int i = 0; i < roleCnt; i++)
        {
            r = roles[i];
            hp_sum += r.hp;
            max_hp_sum += r.max_hp;
        }
        return hp_sum / max_hp_sum;
    }

    public override bool IsIgnoreSomeEffect()
    {
        return true;
    }
}
