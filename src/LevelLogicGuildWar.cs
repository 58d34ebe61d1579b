/*
 * Plays a guild war battle between the player's team and an enemy summoner's team, both starting
 * at hp stored in GuildWarMgr. Load builds the enemy team and waits for it, opens the arena panel,
 * then takes the player's battle team. It applies the stored hp to each hero and places the enemy.
 * OnFinishLoad adds the map's buff, and possibly an aura, to the enemy. OnUpdate wins once the
 * enemy team is dead. OnWinLost reports both teams' remaining hp, then waits on panels and the
 * manager's end flag before going to the main city, where OnChangeEnd reopens the guild war panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelLogicGuildWar : LevelLogicBattle
{

    private bool isLoadDone = false;
    /// <summary>
    /// Both teams are assigned in Load; OnUpdate, OnFinishLoad and OnWinLostImp read them
    /// afterwards.
    /// </summary>
    private RoleBattleTeam SelfRoles=null;

    private RoleBattleTeam EnemyRoles=null;

    public override void OnWinLost(bool win)
    {
        RoomRoot.instance.StartCoroutine(OnWinLostImp(win));
    }

    static void OnChangeEnd()
    {
        NGUIManager.instance.gameGuildAgent.sendGuildInfoForOpen();
        GuildWarMgr.Instance.OnOpenBattlePanel();
    }
    
    public override void OnUpdate()
    {
        base.OnUpdate();

        // Checked every frame; the win goes through the current room's scene logic.
        if (IsBattleTeamDead(EnemyRoles.battleLogic))
        {
            MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.Win();
        }
    }


    IEnumerator OnWinLostImp(bool win)
    {
        // Both hp snapshots, keyed by prototype id, are sent before any result panel is shown.
        GuildWarMgr.Instance.
            EndBattle(GuildWarMgr.Instance.enterBattleData.current,
            GuildWarMgr.Instance.enterBattleData.teamid,
            GuildWarMgr.Instance.enterBattleData.dbid,
            GetRolesHp(SelfRoles.battleLogic.GetRoles()),
            GetRolesHp(EnemyRoles.battleLogic.GetRoles()));
       
        
        if (win)
        {
            UIPanelLevelWin.Open(3);

            // Waits for the win panel to exist, then 4s, then the manager's end flag.
            while (MainThread.instance.nguiManager.GetPanel("xinTongShengLi")==null)
            {
                yield return 0;
            }

            yield return new WaitForSeconds(4.0f);
            while (!GuildWarMgr.Instance.isEndBattle)
            {
                yield return 0;
            }
            MainThread.instance.ChangeZhucheng(OnChangeEnd);
            
        }
        else
        {
            // A loss needs both the manager's end flag and a click on the fail panel before
            // leaving.
            bool isClick = false;
            UIPanelLevelFailNew.Open(UIPanelLevelFailNew.enShowType.no, () => {
                isClick = true;
            });
            while (!GuildWarMgr.Instance.isEndBattle)
            {
                yield return 0;
            }
            while (!isClick)
            {
                yield return 0;
            }
            MainThread.instance.ChangeZhucheng(OnChangeEnd);
        }

    }


    public override bool IsLoadFinish()
    {
        return isLoadDone;
    }

    public override List<string> CustomCreatePlayer()
    {
        // Returns a copy, so changes by the caller do not touch the manager's list.
        return new List<string>(GuildWarMgr.Instance.selfs);
    }

    public override System.Collections.IEnumerator Load()
    {

        isLoadDone = false;

        SummonerData enemy = GuildWarMgr.Instance.enemySummoner;
        // The team is created at the origin; SetEnemyBorn places it later in Load.
        EnemyRoles = RoleBattleTeam.CreateRoleTeam(enemy.id.dbid, enemy, Vector3.zero, IObject.Team.Enemy);

        while (!EnemyRoles.IsFinish())
        {
            yield return 0;
        }

        MainThread.instance.nguiManager.ShowPanel("game_ArenaNew", enemy);

        while (MainThread.instance.nguiManager.GetPanel("game_ArenaNew") == null)
        {
            yield return 0;
        }

        
        // PVP战斗公测版只有守方英雄上阵. 攻方只能创建守方
        SelfRoles = MainThread.instance.roleManager.battlePlayer.m_battleTeam;

        // Each hero's hp is overwritten with its stored current hp, matched by prototype id.
        SetRolesHp(EnemyRoles.battleLogic.GetRoles(), GuildWarMgr.Instance.enemyList);
        SetRolesHp(SelfRoles.battleLogic.GetRoles(), GuildWarMgr.Instance.selfList);
        SetEnemyBorn(EnemyRoles, mRoom);

        isLoadDone = true;

        MainThread.instance.nguiManager.battleAgent.Play321Fight();

    }

    public override void OnFinishLoad()
    {
        base.OnFinishLoad();

        GW.Local local = GuildWarMgr.Instance.enterBattleData.current;
        GWConfig config = local.config;
        EnemyRoles.AddBattleBuff(config.attrib1);

        //第二个图开始, 不为骨干会员时拥有光环
        if (!local.isOwnerSelf && !local.currentSelf && GuildWarMgr.Instance.GetBattleData().isEnemyAura)
        {
            EnemyRoles.AddBattleBuff(GWConfig.Get(GWConfig.AuraID).attrib2);
        }

        MainThread.instance.nguiManager.battleAgent.Play321Fight();

        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);

        //战斗时间有变化矩阵对自己广播，设置时间
        SetTimeData();
    }

    void SetRolesHp(List<BaseRole> roles, Dictionary<string, GuildWarMgr.HeroData> hds)
    {
        // An empty list returns at once; heroes missing from the dictionary keep their hp and an
        // error is logged.
        if (roles.Count == 0)
        {
            return;
        }
        GuildWarMgr.HeroData hd = null;
        for (int i = 0; i < roles.Count; i++)
        {
            if(hds.TryGetValue(roles[i].prototype.id,out hd))
            {
                roles[i].hp = hd.currenthp;
                continue;
            }
            Debuger.ErrorLog("公会战:创建的英雄{0}，查找当前血量失败!",roles[i].prototype.id );
        }
    }
    Dictionary<string, int> GetRolesHp(List<BaseRole> roles)
    {
        Dictionary<string, int> hps = new Dictionary<string, int>();
        for (int i = 0; i < roles.Count; i++)
        {
            // Keys are prototype ids, the same keys SetRolesHp reads.
            hps.Add(roles[i].prototype.id, roles[i].hp);
        }
        return hps;
    }

}
