using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PackTool;

#if UNITY_EDITOR || DEBUG_RECORD_BATTLE_INFO
#endif

public class LevelLogicManage
{
    public enum State
    {
        Loading,
        Battle,
        WaitContinue,
        Win,
        Lost,
    }

    public static LevelLogicManage instance = new LevelLogicManage();

    public LevelLogicBase m_curlogic;
    public bool m_hasMainRoleBorn;
    public float m_realTimeBegin;
    public ActivityDropData m_activityDropData = new ActivityDropData();

    public bool m_isAutoPlay;

    private bool m_isNeedOptimizeEffect;
    
    private State m_state;

    public float m_loadprogress;

    private bool mIsSetState;

    //*全上阵备份当前玩家数据，方便退出关卡恢复，自定义主角阵容用
    private RoleData m_oldRoleRata;
    private List<string> m_oldChooseList;

    public void CreateLevelLogic(Room room)
    {
        m_curlogic = LevelLogicFactory.GetLevelLogic(room);

        MapLevelInfo prototype = instance.GetMapLevelInfo();
        if (prototype != null)
        {
            m_isAutoPlay = prototype.autoPlay;
        }
        else
        {
            m_isAutoPlay = false;
        }

        if (IsMobaLevel())
        {
            m_isNeedOptimizeEffect = true;
        }
        else
        {
            m_isNeedOptimizeEffect = false;
        }
    }


    public bool IsNeedOptimizeEffect()
    {
        return m_isNeedOptimizeEffect;
    }

    public void Clear()
    {
        ObjectPool.ClearPool();
        EventManage.objpool.ClearPool();
        BuffManager.buffPool.ClearPool();

        EffectCntManage.Clear();
        RoleDropManage.Clear();
        LevelLogicRecord.instance.Reset();
    }

    public IEnumerator BeginLoad(Room room)
    {
        AutoPlayManage.instance.SetAutoPlay(false);

        m_loadprogress = 0.0f;

        if (m_curlogic.IsNeedCreatePlayer())
        {
            SceneLogicConfig.BornData bornData = room.GetBornData(0);

            Vector3 mainroleBornPosition = Vector3.up * 2.0f;

            if (bornData != null)
            {
                mainroleBornPosition += bornData.m_position;
            }
            
            if (m_curlogic != null)
            {
                //*自定义主角阵容
                List<string> roleIdList = m_curlogic.CustomCreatePlayer();
                if (roleIdList != null && roleIdList.Count > 0)
                {
                    SummonerData data = GameData.instance.summoner;
                    m_oldRoleRata = data.roleData;
                    m_oldChooseList = data.GetBattleList();
                    data.roleData = data.GetRoleData(roleIdList[0]);
                    data.SetBattleList(roleIdList);
                }
            }
            

            RoleBattleTeam team = RoleBattleTeam.CreateRoleTeam(GameData.instance.summoner.id.dbid, GameData.instance.summoner, mainroleBornPosition, IObject.Team.Friend,true,null);

            while (!team.IsFinish())
            {
                yield return 0;
            }
        }

        m_loadprogress = 0.5f;

        string pathPrefabName = LevelLogicManage.instance.GetPathSystemName();

        if (!string.IsNullOrEmpty(pathPrefabName))
        {
            PackTool.PrefabLoad.PrefabData data = PackTool.PrefabLoad.LoadAsync(pathPrefabName);

            while (!data.isDone)
            {
                yield return 0;
            }

            if (data.load.asset != null)
            {
                GameObject gb = Object.Instantiate(data.load.asset) as GameObject;
                gb.transform.parent = PackTool.SceneDestroy.GetDefault().cacheTrans;
            }

            data.SubRef();
        }

        if (PathInit.UsePath())
        {
            PathInit.s_obstacle.Init();
        }
        
        m_loadprogress = 0.7f;

        InitLevelLogic(room);

        MainThread.instance.StartCoroutine(LevelLogicManage.instance.m_curlogic.Load());

        while (!m_curlogic.IsLoadFinish())
        {
            yield return 0;
        }

        m_loadprogress = 0.8f;

        m_activityDropData.InitLevel();
        if (MainThread.instance.roleManager != null && MainThread.instance.roleManager.battlePlayer != null)
        {
            MainThread.instance.roleManager.battlePlayer.RefreshNamePosition();
        }

        m_curlogic.OnFinishLoad();

        if (LevelLogicManage.instance.IsBattleLevel())
        {
            Role mainrole = MainThread.instance.roleManager.battlePlayer;
            MainThread.instance.nguiManager.battleAgent.SetHead(mainrole.prototype.iconCircle);
            MainThread.instance.nguiManager.battleAgent.SetHp(mainrole.hp, mainrole.max_hp);
            MainThread.instance.nguiManager.battleAgent.SetMp(mainrole.m_mp, mainrole.max_mp, true);


            CheckBattle.instance.BeginRecord();
                       

                TimeCheck timeCheck = new TimeCheck(true);

                if (RoleResPreload.s_instanceLoadRoleResource && !RoleResPreload.MemoryOptimize())
                {
                    LevelInstance.roleInstance.InstanceAllEnemy(room);
                    ObjectPool.InstantiateAllPreLoad();
                    
                    while (!ObjectPool.IsFinishInstantiateAllPreLoad())
                    {
                        yield return 0;
                    }
                    

                    while (!LevelInstance.roleInstance.IsFinish())
                    {
                        yield return 0;
                    }
                }
        }

        m_loadprogress = 1.0f;
    }

    public bool PlayMainRoleBorn()
    {
        if (m_curlogic == null)
        {
            return false;
        }

        if (m_curlogic.IsNeedCreatePlayer())
        {
            if (m_curlogic.mRoom.mMapLevelInfo.battleType == RoleBattleTeam.BattleType.MainOne)
            {
                BaseRole mainRole = MainThread.instance.roleManager.battlePlayer;
                SceneLogicConfig.BornData bornData = m_curlogic.mRoom.GetBornData(m_curlogic.mRoom.MeBornIndex);

                if (bornData != null)
                {
                    MainThread.instance.roleManager.SetPlayerPosition(bornData.m_position, bornData.m_direction);

                    if (bornData.m_bornMothed >= 0)
                    {
                        mainRole.baseController.controller.ForceChangeController("出生", new object[] { bornData.m_bornMothed });
                    }

                    return true;
                }
            }
            else if (m_curlogic.mRoom.mMapLevelInfo.battleType == RoleBattleTeam.BattleType.UpAll
                || m_curlogic.mRoom.mMapLevelInfo.battleType == RoleBattleTeam.BattleType.FriendTeam
                || m_curlogic.mRoom.mMapLevelInfo.battleType == RoleBattleTeam.BattleType.Moba)
            {
                List<BaseRole> roles = MainThread.instance.roleManager.battlePlayer.m_battleTeam.battleLogic.GetRoles();
                List<SceneLogicConfig.BornData> bornList = m_curlogic.mRoom.GetBornList();

                if (bornList.Count >= roles.Count)
                {
                    bool isArenaLevel = m_curlogic.mRoom.mMapLevelInfo.sceneType == MapLevelInfo.SceneType.Rodeo
                        || m_curlogic.mRoom.mMapLevelInfo.levelType == MapLevelInfo.LevelType.CrossServerPVP;

                    if (isArenaLevel && bornList.Count > 6)
                    {
                        List<string> battleList = new List<string>(GameData.instance.summoner.GetBattleList());

                        for (int i = 0; i < battleList.Count; i++)
                        {
                            int pos = 0;

                            if (m_curlogic.mRoom.mMapLevelInfo.levelType == MapLevelInfo.LevelType.CrossServerPVP)
                            {
                                pos = GameData.instance.summoner.arenaData.getCrossRolePos(battleList[i]);
                            }
                            else
                            {
                                pos = GameData.instance.summoner.arenaData.getRolePos(battleList[i]);
                            }

                            if (pos == 0)
                            {
                                pos = 1;
                            }

                            pos--;

                            roles[i].SetGroundPosition(Vector3.up * 2.0f + bornList[pos].m_position);
                            roles[i].bornPoint = roles[i].transform.position;
                            roles[i].transform.eulerAngles = bornList[pos].m_direction;
                            roles[i].baseController.controller.ForceChangeController("出生", new object[] { bornList[pos].m_bornMothed });
                        }
                    }
                    else
                    {
                        for (int i = 0; i < roles.Count; i++)
                        {
                            roles[i].SetGroundPosition(Vector3.up * 2.0f + bornList[i].m_position);
                            roles[i].bornPoint = roles[i].transform.position;
                            roles[i].transform.eulerAngles = bornList[i].m_direction;
                            roles[i].baseController.controller.ForceChangeController("出生", new object[] { bornList[i].m_bornMothed });
                        }
                    }
                }
                else
                {
                    Debuger.LogError("全上阵模式下必须在填写多个出生点");
                }
            }
        }

        return false;
    }

    private void InitLevelLogic(Room room)
    {
        mIsSetState = false;

        try
        {
            if (MainThread.instance.roleManager.battlePlayer == null || room == null)
            {
                return;
            }

            RoomLevelFixManage.instance.InitLevel(room);
            GameData.instance.levelRoleAgent.BeginLevel(room);

            if (MainThread.instance.roleManager.battlePlayer.transform != null)
            {
                Role mainRole = MainThread.instance.roleManager.battlePlayer;
                mainRole.baseController.AniPlay(mainRole.baseController.GetAniCtrl().DAIJI, WrapMode.Loop, true);

                //*就算移进了引导表，要是没人点加载场景，也会在boot阶段出错
                if (room.mSceneLogic != null)
                {
                    SceneLogicConfig.BornData bornData = room.GetBornData(0);

                    Vector3 poi = Vector3.up * 2.0f;//*2米高
                    Vector3 dir = Vector3.zero;

                    if (bornData != null)
                    {
                        poi = poi + bornData.m_position;
                        dir = bornData.m_direction;
                    }

                    MainThread.instance.roleManager.SetPlayerPosition(poi, dir);
                }
            }
        }
        catch (System.Exception e)
        {
            Debuger.LogException(e);
        }
    }

    public void ExitLevelLogic()
    {
        RoleDropItemCanSee.Clear();

        {
            BaseRole br = MainThread.instance.roleManager.battlePlayer;

            if (br != null)
            {
                if (br.m_battleTeam != null)
                {
                    br.m_battleTeam.OnLeaveScene();
                }
            }
        }

        if (m_curlogic != null)
        {
            //*退出关卡，还原进入关卡前的阵容
            List<string> roleIdList = m_curlogic.CustomCreatePlayer();
            if (roleIdList != null && roleIdList.Count > 0)
            {
                SummonerData data = GameData.instance.summoner;
                data.roleData = m_oldRoleRata;
                data.SetBattleList(m_oldChooseList);
            }
        }
        

        if (m_curlogic != null)
        {
            m_curlogic.OnRelease();
        }

        m_state = State.Loading;
        m_realTimeBegin = Time.realtimeSinceStartup;

        CE.SceneEventSet.ReleaseInstance();
    }

    public bool IsBattleLevel()
    {
        if (AllConfigLoad.instance.roomManager == null)
        {
            return false;
        }

        Room room = AllConfigLoad.instance.roomManager.GetCurrentRoom();

        if (room == null)
        {
            return false;
        }

        if (room.mMapLevelInfo.sceneType == MapLevelInfo.SceneType.Duplicate
            || room.mMapLevelInfo.sceneType == MapLevelInfo.SceneType.Rodeo
            || room.mMapLevelInfo.sceneType == MapLevelInfo.SceneType.Routines
            )
        {
            return true;
        }

        return false;
    }

    public bool IsUseRdoeoAI()
    {
        if (AllConfigLoad.instance == null)
        {
            return false;
        }

        Room room = AllConfigLoad.instance.roomManager.GetCurrentRoom();

        if (room == null)
        {
            return false;
        }

        if (room.mMapLevelInfo.levelId == "play_leitai")
        {
            return true;
        }
        return false;
    }

    public bool IsMainCity()
    {
        return GetMapType() == MapLevelInfo.SceneType.MainCity;
    }

    public bool IsBattleState()
    {
        return m_state == State.Battle;
    }

    public void SetState(State state)
    {
        m_state = state;
    }

    public bool IsNeedPlayHitEffect()
    {
        return !m_curlogic.IsIgnoreSomeEffect();
    }

    public bool IsNeedPlayShakeEffect()
    {
        return !m_curlogic.IsIgnoreSomeEffect();
    }

    public void SetWinLost(bool isWin)
    {
        if (mIsSetState)
        {
            return;
        }

        mIsSetState = true;

        if (isWin)
        {
            MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.Win();
        }
        else
        {
            MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.Lost();
        }
    }

    public void OnWinLost(bool isWin)
    {
        if (m_state != State.Battle && m_state != State.WaitContinue)
        {
            return;
        }

        if (isWin)
        {
            m_state = State.Win;
        }
        else
        {
            m_state = State.Lost;
        }

        m_curlogic.OnWinLost(isWin);

        GameData.instance.levelRoleAgent.EndLevel(m_curlogic.GetTimePass());
        Debuger.LogWarning("关卡结束使用时间：" + m_curlogic.GetTimePass());

        if (isWin)
        {
            MainLogic.instance.SetNeedAddFriend();
        }
    }

    public State GetState()
    {
        return m_state;
    }

    /// <summary>
    /// Seconds left on the current level's clock (what the slave icons count down in a friend-team
    /// level); 0 with no level logic.
    /// </summary>
    public float GetTimeProgressAdd()
    {
        if (m_curlogic == null || m_curlogic.mRoom == null || m_curlogic.mRoom.mSceneLogic == null)
        {
            return 0;
        }
        return m_curlogic.mRoom.mSceneLogic.timeLeft;
    }

    public string GetPathSystemName()
    {
        if (!m_curlogic.UsePathSystem())
        {
            return string.Empty;
        }

        MapLevelInfo.LevelType curLevelType = m_curlogic.mRoom.mMapLevelInfo.levelType;

        if (PathInit.s_pathManage != null)
        {
            return string.Empty;
        }

        return "path_" + m_curlogic.mRoom.mMapLevelInfo.sceneid;
    }

    public MapLevelInfo GetMapLevelInfo()
    {
        Room room = MainThread.instance.roomManager.GetCurrentRoom();
        if (room != null)
        {
            return room.mMapLevelInfo;
        }
        return null;
    }

    public MapLevelInfo.SceneType GetMapType()
    {
        Room room = AllConfigLoad.instance.roomManager.GetCurrentRoom();

        if (room == null)
        {
            return MapLevelInfo.SceneType.Null;
        }

        return room.mMapLevelInfo.sceneType;
    }

    public MapLevelInfo.LevelType GetLevelType()
    {
        Room room = MainThread.instance.roomManager.GetCurrentRoom();

        if (room == null)
        {
            return MapLevelInfo.LevelType.Null;
        }

        return room.mMapLevelInfo.levelType;
    }

    public bool IsSuoYaoTa()
    {
        Room room = MainThread.instance.roomManager.GetCurrentRoom();

        if (room == null)
        {
            return false;
        }

        return room.mMapLevelInfo.IsSuoYaoTa();
    }

    public bool IsMobaLevel()
    {
        Room room = MainThread.instance.roomManager.GetCurrentRoom();

        if (room == null)
        {
            return false;
        }

        return room.mMapLevelInfo.IsMobaLevel();
    }
}
