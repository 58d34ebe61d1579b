/*
 * Runs a two-team battle level. GotoBattle stores the opposing summoner and an end callback in
 * static fields, then changes level. Load builds the enemy team from that summoner, and
 * OnFinishLoad publishes the instance, reads the player's team and places the enemy. During play,
 * AddKilling records each kill in the camp data of the killer's side, and OnUpdate drives the
 * battle clock and the enemy team's logic. A win or loss ends in DoLevelEnd, which packs both
 * camps' kill and death lists into MobaBattleFinalData for the stored callback.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LevelLogicMoba : LevelLogicBattle
{
    /// <summary>
    /// Set in OnFinishLoad and reset to null in DoLevelEnd; other code reaches the running level
    /// through it.
    /// </summary>
    public static LevelLogicMoba instance = null;
    /// <summary>
    /// Passed into AddHeroKilling and replaced by its result, so whichever camp records a hero kill
    /// can change it; reset to false in each OnFinishLoad.
    /// </summary>
    private bool m_hasFristBlood;

    private RoleBattleTeam m_myBattleTeam;
    private RoleBattleTeam m_enemyBattleTeam;

    private UIGameMoba m_mobaUI;

    /// <summary>
    /// Static so it survives the level change started in GotoBattle. When it is null the end paths
    /// do not call DoLevelEnd: a win requests the scene reward and a loss runs the fail progress.
    /// </summary>
    private static System.Action<bool, MobaBattleFinalData> s_onLevelEnd;

    /// <summary>
    /// Enemy summoner for the next Load; when it is null, Load substitutes a copy of the player's
    /// own summoner.
    /// </summary>
    private static SummonerData s_enemySummoner;

    /// <summary>
    /// Both roles must be non-null. The side is decided by the killer relative to battlePlayer: an
    /// enemy killer credits the enemy camp, and any other killer credits the player's camp. A
    /// victim without a battle team counts as a unit kill, while one with a team counts as a hero
    /// kill and carries the first-blood flag.
    /// </summary>
    public void AddKilling(BaseRole source, BaseRole killedRole)
    {
        if (killedRole == null || source == null) return;
        Role player = MainThread.instance.roleManager.battlePlayer;

        if (source.IsEnemy(player))
        {
            if (killedRole.m_battleTeam == null)
            {
                m_enemyBattleTeam.m_mobaCampData.AddEnemyKilling(source, killedRole);
            }
            else
            {
                m_hasFristBlood = m_enemyBattleTeam.m_mobaCampData.AddHeroKilling(source, killedRole, m_hasFristBlood);
            }
        }
        else
        {
            if (killedRole.m_battleTeam == null)
            {
                m_myBattleTeam.m_mobaCampData.AddEnemyKilling(source, killedRole);
            }
            else
            {
                m_hasFristBlood = m_myBattleTeam.m_mobaCampData.AddHeroKilling(source, killedRole, m_hasFristBlood);
            }
        }
    }

    /// <summary>
    /// Returns 1 when the requested team or its camp data is not set yet, for example before Load
    /// or OnFinishLoad has run.
    /// </summary>
    public int GetCampLevel(bool isEnemy)
    {
        if (isEnemy)
        {
            if (m_enemyBattleTeam != null && m_enemyBattleTeam.m_mobaCampData != null)
                return m_enemyBattleTeam.m_mobaCampData.GetCampLevel();
        }
        else
        {
            if (m_myBattleTeam != null && m_myBattleTeam.m_mobaCampData != null)
                return m_myBattleTeam.m_mobaCampData.GetCampLevel();
        }
        return 1;
    }

    /// <summary>
    /// There is no null check here, so both teams and their camp data must already exist. True
    /// selects the player's camp, whereas in GetCampLevel true selects the enemy's.
    /// </summary>
    public void SetCampLevel(int level, bool isMe)
    {
        if (isMe)
        {
            m_myBattleTeam.m_mobaCampData.SetCampLevel(level);
        }
        else
        {
            m_enemyBattleTeam.m_mobaCampData.SetCampLevel(level);
        }
    }
    public RoleBattleTeam GetCampTeam(bool isEnemy)
    {
        if (isEnemy) return m_enemyBattleTeam;
        return m_myBattleTeam;
    }

    #region 进入关卡加载

    /// <summary>
    /// Only stores the arguments and requests the level change; Load, OnLevelEnd and DoLevelEnd
    /// read them later.
    /// </summary>
    public static void GotoBattle(string levelId, SummonerData summonerData, System.Action<bool, MobaBattleFinalData> onLevelEnd)
    {
        s_enemySummoner = summonerData;
        s_onLevelEnd = onLevelEnd;
        MainThread.instance.ChangeLevel(levelId, null);
    }

    /// <summary>
    /// Caches the moba panel from the battle agent on first access. It stays null until GLPanel
    /// exists, so callers must accept a null result, as OnUpdate does.
    /// </summary>
    private UIGameMoba MobaUI
    {
        get
        {
            if (m_mobaUI == null && NGUIManager.instance.battleAgent.GLPanel != null)
            {
                m_mobaUI = NGUIManager.instance.battleAgent.GLPanel.m_moba;
            }
            return m_mobaUI;
        }
    }

    /// <summary>
    /// Sets isLoadDone to false so IsLoadFinish reports loading. It then waits frame by frame for
    /// the level panel, creates the enemy team and waits until that team reports finished.
    /// </summary>
    public override IEnumerator Load()
    {
        this.isLoadDone = false;
        MainThread.instance.nguiManager.ShowPanel("game_level", string.Empty, false);
        while (MainThread.instance.nguiManager.GetPanel("game_level") == null)
        {
            yield return 0;
        }

        isMobaPvP = true;
        m_enemyBattleTeam = null;

        if (isMobaPvP)
        {
            // Stays 0 when a copy of the player's summoner is used; only a summoner passed through
            // GotoBattle supplies its own id.
            long dbid = 0;
            if (s_enemySummoner == null)
            {
                s_enemySummoner = SummonerDataParse.GetSummonerMeCopy();
            }
            else
            {
                dbid = s_enemySummoner.id.dbid;
            }
            // Created at the origin on the Enemy team; OnFinishLoad later passes it to
            // SetEnemyBorn together with the room.
            m_enemyBattleTeam = RoleBattleTeam.CreateRoleTeam(dbid, s_enemySummoner, Vector3.zero, IObject.Team.Enemy, false, null);
            while (!m_enemyBattleTeam.IsFinish())
            {
                yield return 0;
            }
        }
        else
        {
            Debuger.LogError("rune summoner Data is NULL");
        }
        this.isLoadDone = true;
    }
    #endregion
    /// <summary>
    /// Starts true, so IsLoadFinish reports done until Load begins.
    /// </summary>
    private bool isLoadDone = true;
    private bool isMobaPvP = true;
    public override bool IsLoadFinish()
    {
        return this.isLoadDone;
    }


    /// <summary>
    /// Must run after Load, because the enemy team comes from Load while the player's team is read
    /// from battlePlayer here. Clearing the cached panel makes MobaUI fetch it again for this
    /// level.
    /// </summary>
    public override void OnFinishLoad()
    {
        base.OnFinishLoad();

        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);

        m_mobaUI = null;
        instance = this;
        m_hasFristBlood = false;

        Room room = this.mRoom;

        m_myBattleTeam = MainThread.instance.roleManager.battlePlayer.m_battleTeam;
        if (m_enemyBattleTeam != null)
        {
            LevelLogicBattle.SetEnemyBorn(m_enemyBattleTeam, room);
        }

    }

    protected override bool IsCanRevive()
    {
        return false;
    }

    #region 死亡、胜利、失败

    /// <summary>
    /// 角色死亡
    /// </summary>
    public override void OnPlayerDead()
    {
    }

    /// <summary>
    /// The moba UI and battle panel are closed only when the moba panel exists; OnLevelEnd then
    /// runs as a coroutine on RoomRoot.
    /// </summary>
    public override void OnWinLost(bool win)
    {
        if (NGUIManager.instance.battleAgent.GLPanel != null && NGUIManager.instance.battleAgent.GLPanel.m_moba != null)
        {
            NGUIManager.instance.battleAgent.GLPanel.m_moba.BattleEnd();
            NGUIManager.instance.battleAgent.CloseBattlePanel();
        }
        RoomRoot.instance.StartCoroutine(OnLevelEnd(win));
    }

    private bool levelWin;
    /// <summary>
    /// Stores the result for DoLevelEnd and waits the configured delay. With a callback set, a win
    /// shows the win panel, waits for it to appear, waits 3.5 s more and calls DoLevelEnd; a loss
    /// opens the fail panel with DoLevelEnd as its callback.
    /// </summary>
    private IEnumerator OnLevelEnd(bool win)
    {
        this.levelWin = win;
        yield return new WaitForSeconds(MobaRuleConfig.BattleEndDelayTime);

        if (s_onLevelEnd == null)
        {
            Debuger.LogError("moba战斗场景没有设置结束方法：s_onLevelEnd==null");

            if (win)
            {
                NetMap.SendReqSceneReward(this.mRoom.mMapLevelInfo.levelId);
            }
            else
            {
                RoomRoot.instance.StartCoroutine(NGUIManager.instance.levelAgent.EndProgressFail());
            }
        }
        else
        {
            if (win)
            {
                UIPanelLevelWin.Open(3);
                while (MainThread.instance.nguiManager.GetPanel("xinTongShengLi") == null)
                    yield return 0;

                yield return new WaitForSeconds(3.5f);
                DoLevelEnd();
            }
            else
            {
                UIPanelLevelFailNew.Open(UIPanelLevelFailNew.enShowType.no, DoLevelEnd);
            }
        }
    }
    /// <summary>
    /// 水晶枯竭
    /// </summary>
    public void SetLevelFail()
    {
        // Records a loss for DoLevelEnd and resumes the game if it is stopped.
        levelWin = false;
        if (MainTime.instance.IsGameStop())
        {
            MainTime.instance.SetGameStop(false);
        }

        if (s_onLevelEnd == null)
        {
            RoomRoot.instance.StartCoroutine(NGUIManager.instance.levelAgent.EndProgressFail());
        }
        else
        {
            // With a callback set, an alive first NPC of this refresh is given lethal damage. If
            // that NPC is missing, not alive or not a BaseRole, nothing more happens here. When
            // the refresh is absent or has no NPCs, the fail panel opens directly.
            SceneLogic.Refresh refrash = this.mRoom.mSceneLogic.GetRefreshByID("shuijing_zi");
            if (refrash != null && refrash.npcList.Count > 0)
            {
                IObject obj = refrash.npcList[0];
                if (obj != null && obj.afterCreateAndAlive && obj is BaseRole)
                {
                    BaseRole role = obj as BaseRole;
                    // The damage equals the role's current hp, so the hit takes it to exactly
                    // zero.
                    role.DecreaseHp(new Damage(null, role.hp, false, false));
                }
            }
            else
            {
                UIPanelLevelFailNew.Open(UIPanelLevelFailNew.enShowType.no, DoLevelEnd);
            }
        }
    }

    /// <summary>
    /// Reached only from branches that found s_onLevelEnd set; both teams and their camp data must
    /// exist for Init.
    /// </summary>
    private void DoLevelEnd()
    {
        MobaBattleFinalData data = new MobaBattleFinalData();
        data.Init(m_myBattleTeam.m_mobaCampData, m_enemyBattleTeam.m_mobaCampData);
        s_onLevelEnd(this.levelWin, data);
        instance = null;
        s_enemySummoner = null;
        s_onLevelEnd = null;
    }
    #endregion

    /// <summary>
    /// Elapsed time is truncated to whole seconds by the int cast, so 61.9 s shows as 61. The panel
    /// update is skipped while MobaUI is still null.
    /// </summary>
    public override void OnUpdate()
    {
        if (LevelLogicManage.instance != null && LevelLogicManage.instance.m_curlogic != null && MobaUI != null)
        {
            MobaUI.SetBattleTime((int)LevelLogicManage.instance.m_curlogic.GetTimePass());
        }

        if (m_enemyBattleTeam != null && m_enemyBattleTeam.battleLogic != null)
        {
            m_enemyBattleTeam.battleLogic.OnUpdate();
        }
    }
}

#region 战斗结束返回数据

/// <summary>
/// Snapshot of per-hero kill and death counts for each camp, handed to the end callback.
/// </summary>
public class MobaBattleFinalData
{
    public class CampData
    {
        public List<int> m_killingNumList;
        public List<int> m_deathNumList;
    }
    public CampData m_meCamp;
    public CampData m_enemyCamp;

    /// <summary>
    /// Both arguments must be non-null; each list is whatever the camp data getter returns.
    /// </summary>
    public void Init(MobaCampData meData, MobaCampData enemyData)
    {
        m_meCamp = new CampData();
        m_meCamp.m_killingNumList = meData.GetCampHeroKillingNumList();
        m_meCamp.m_deathNumList = meData.GetCampHeroDeathNumList();

        m_enemyCamp = new CampData();
        m_enemyCamp.m_killingNumList = enemyData.GetCampHeroKillingNumList();
        m_enemyCamp.m_deathNumList = enemyData.GetCampHeroDeathNumList();
    }
}
#endregion
