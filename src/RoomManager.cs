/*
 * Runs level changes as a coroutine and reports progress through the inherited progress and
 * isDone. It first tears down the previous room, then resets one reused Room for the new
 * MapLevelInfo. It then loads the scene asset, role resources, preloaded UI, scene animations and
 * level logic, in that order. isChangeing blocks overlapping changes and is cleared both on early
 * failure and near the end. The class also gives null-safe lookups into the current room, handles
 * skipping the guide level and remembers the previous level's info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Policy;
using CE;
using PackTool;
public class RoomManager : ASyncOperation
{
    /// <summary>
    /// Always reads false and ignores assignment, so the role-loading branches in ChangeLevel
    /// always run.
    /// </summary>
    public static bool testNoRole
    {
        get { return false; }
        set { }
    }
    Room mRoom;
    /// <summary>
    /// Scene-load callback that gets mRoom as p; it filters the scene's MapScene/[Buildings]
    /// children by the config's SceneParts. It returns false when the room passed in is not the
    /// current one, when the config or SceneParts is missing, or when no buildings node is found.
    /// </summary>
    bool OnSceneAssetEnd(SceneResRecords ssrs, object p)
    {
        if (mRoom != p || mRoom.mSceneLogic == null || mRoom.mSceneLogic.mConfig == null ||
            string.IsNullOrEmpty(mRoom.mSceneLogic.mConfig.SceneParts))
            return false;

        UnityEngine.Transform buildings = null;
        if (ssrs == null)
        {
            return false;
        }

        buildings = ssrs.transform.FindChild("MapScene/[Buildings]");
        if (buildings == null)
        {
            return false;
        }

        return SceneFilter.Default(buildings, mRoom.mSceneLogic.mConfig.SceneParts);
    }

    /// <summary>
    /// Panels are destroyed here only when UI preloading is off, so preloaded panels survive the
    /// change. mLastInfo is saved before mRoom.Release so that GetLastRoom returns the level being
    /// left.
    /// </summary>
    void ExitScene()
    {
        if (!DeviceType.isPreLoadUI)
        {
            NGUIManager.instance.DestroyAllPanel();
        }
        BaseRolePool.ResetAllObjWhenChangeLevel();
        LevelInstance.ExitLevel();
        GlobalEventSet.FireEvent(CE.eEventType.changeScene, null);
        // Resumes a paused game so the next level does not start frozen.
        if (MainTime.instance.IsGamePause())
        {
            MainTime.instance.ResumeGamePause();
        }
        MainTime.instance.SetLevelLogicTimePass(false);
        if (RoomRoot.IsCreate)
        {
            RoomRoot.instance.gameObject.SetActive(false);
            AssetsUnLoadLite.Destroy(RoomRoot.instance.gameObject);
        }
        SndManage.StopAll();
        LevelLogicManage.instance.ExitLevelLogic();
        
        SceneAnimPlayer.Instance.abort();
        ShareThingManage.ReleaseAll();
        if (mRoom != null)
        {
            mLastInfo = mRoom.mMapLevelInfo;
            mRoom.Release();
        }
    }

    /// <summary>
    /// The three listed battle types always destroy every panel, even when preloading is on. The
    /// single Room instance is created once and then Reset for each level. Returns false, without
    /// creating level logic, when InitSceneLogic fails.
    /// </summary>
    private bool SceneInit(MapLevelInfo levelInfo)
    {
        switch (levelInfo.battleType)
        {
            case RoleBattleTeam.BattleType.ChaoShenZhiLu:
            case RoleBattleTeam.BattleType.Moba:
            case RoleBattleTeam.BattleType.UpAll:
                NGUIManager.instance.DestroyAllPanel();
                break;
        }
        UIGuanQiaProgress.SetEnterLevelId(levelInfo.levelId);
        if (mRoom == null)
        {
            mRoom = new Room();
        }
        mRoom.Reset(levelInfo);

        if (!mRoom.InitSceneLogic())
        {
            return false;
        }

        LevelLogicManage.instance.CreateLevelLogic(mRoom);

        return true;
    }

    /// <summary>
    /// Set in ExitScene from the room being left; stays null until the first change.
    /// </summary>
    MapLevelInfo mLastInfo;

    public bool isChangeing
    {
        get;
        private set;
    }
    
    /// <summary>
    /// A second call while a change is running logs an error and exits without calling endaction.
    /// </summary>
    public IEnumerator ChangeLevel(MapLevelInfo levelInfo, System.Action endaction)
    {
        if (isChangeing)
        {
            Debuger.LogError("ChangeLevel 重复切换场景!");
            yield break;
        }

        if (levelInfo.sceneType == MapLevelInfo.SceneType.Duplicate || levelInfo.sceneType == MapLevelInfo.SceneType.Rodeo || levelInfo.sceneType == MapLevelInfo.SceneType.Routines)
        {
            UIPanelMainCity.SetMissionGuideTipsActive(false);
        }

        if (UIGameLevelPanel.instance != null)
        {
            NGUIManager.instance.DisposePanel(UIGameLevelPanel.instance);
        }
        if (UIGameArenaPanel.instance != null)
        {
            NGUIManager.instance.DisposePanel(UIGameArenaPanel.instance);
        }
        NGUIManager.instance.hintPanel.SetNoticeActive(false);

        if(NGUIManager.instance.plotAgent!=null && NGUIManager.instance.plotAgent.plotTalkPanel)
           NGUIManager.instance.plotAgent.plotTalkPanel.Exit();

        HudManager.HideGuideMask();
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
        HUDRoot.instance.SetPassPlotActive(false, null);
        LevelLogicManage.instance.Clear();
        PlotManager.CancelPlot();
        PlotEventAgent.Instance.Exit();
        // The flags and progress are set before the first yield, so pollers see the change as
        // started from the next frame.
        isDone = false;
        isChangeing = true;
        timecheck.begin();
        progress = 0;
        yield return 0;

        bool isEnd = false;
        ExitScene();
        // On setup failure, the change is marked finished, the game falls back to
        // ChangeZhucheng(null), and the coroutine exits without calling endaction.
        if (!SceneInit(levelInfo))
        {
            isChangeing = false;
            progress = 1;
            isDone = true;
            isEnd = true;
            MainThread.instance.ChangeZhucheng(null);
        }
        if (isEnd)
        {
            yield break;
        }

        // The frame rate is raised to 60 while loading and set to 40 at the end.
        UnityEngine.Application.targetFrameRate = 60;

        PackTool.TimeCheck tc = new PackTool.TimeCheck(true);
        string sceneName = mRoom.GetSceneRes();
        // The "Empty" scene name destroys the current scene instead of loading a new one.
        if (sceneName == "Empty")
        {
            PackTool.SceneLoad.DestroyScene();
            yield return 0;
        }
        else
        {
            SceneLoad sceneLoad = SceneLoad.Load(SceneLoad.ScenePath(mRoom.GetSceneRes()),
                OnSceneAssetEnd, mRoom);
            while (!sceneLoad.isDone)
            {
                // Progress bands are scene 0.2–0.7, roles 0.7–0.8, scene-animation prefabs 0.8–0.9
                // and level logic 0.9–1.0; a half-loaded scene reports 0.45.
                progress = 0.2f + 0.5f * sceneLoad.progress;
                yield return 0;
            }
            sceneLoad.Show();

            // Unused assets are unloaded only after the new scene is shown, and the coroutine
            // waits for that unload to finish.
            AssetsUnLoad.UnloadUnusedAssets(true);
            while (!AssetsUnLoad.isDone)
            {
                yield return 0;
            }
        }

        PreLoadPrefab plp = new PreLoadPrefab();
        RoleResPreload.LoadAllRole(mRoom, plp);
        plp.BeginLoad();
        while(!RoleResPreload.IsFinish())
        {
            progress = 0.7f + 0.1f * RoleResPreload.progress;
            yield return 0;
        }

        MainThread.instance.StartCoroutine(GameChangeLoadUI.AddUIPreLoad(levelInfo));
        // In Unity, StartCoroutine runs AddUIPreLoad up to its first yield at once, so its reset
        // of progress to 0 happens before this loop first checks it.
        while (GameChangeLoadUI.progress < 1)
        {
            yield return 0;
        }

        PackTool.PreLoadPrefab preLoad = new PreLoadPrefab();
        bool loadsceneanim = false;
        if (mRoom.mSceneLogic != null && mRoom.mSceneLogic.mConfig != null)
        {
            SceneAnimPlayer.Instance.SetResPath(mRoom.mSceneLogic.mConfig.SceneAnimsName);
            // Scene-animation prefabs are preloaded and the CG instanced only for guide-type
            // levels; other levels only get the resource path set.
            if (MainThread.instance.roomManager.isYinDaoType)
            {
                List<string> names = mRoom.mSceneLogic.mConfig.SceneAnimsName;
                for (int i = 0; i < names.Count; i++)
                {
                    preLoad.AddPrefab(SceneAnimPlayer.GetResPath(names[i]));
                }
                loadsceneanim = true;
            }
        }
        UIGuideMgr.InterruptGuide();
        preLoad.BeginLoad();
        while (!preLoad.isDone)
        {
            progress = 0.8f + 0.1f * preLoad.progress;
            yield return 0;
        }

        if (loadsceneanim)
        {
            yield return PackTool.MagicThread.Instance.StartCoroutine(SceneAnimPlayer.Instance.InstanceCG());
        }

        if (!testNoRole)
        {
            MainThread.instance.StartCoroutine(LevelLogicManage.instance.BeginLoad(mRoom));
            // Waits until the level logic reports a load progress of 1.
            while (LevelLogicManage.instance.m_loadprogress < 1)
            {
                progress = 0.9f + 0.1f * LevelLogicManage.instance.m_loadprogress;
                yield return 0;
            }
        }

        //必须在加载后执行初始化
        if (mRoom.mSceneLogic != null)
        {
            mRoom.mSceneLogic.BeginSceneLogic();
            while (!mRoom.mSceneLogic.isInitEnd)
            {
                yield return 0;
            }
            mRoom.InitSceneEnd();
        }

        // isDone becomes true here, before music, role birth and logic readiness, while
        // isChangeing stays true until later.
        progress = 1;
        isDone = true;
        
        yield return 0;
        SndManage.PlaySceneBG(levelInfo.bgSoundID, levelInfo.ambSoundID);
        
        if (!testNoRole)
        {
            LevelLogicManage.instance.PlayMainRoleBorn();
        }

        if (SceneCameraAwake.instance != null)
        {
            SceneCameraAwake.instance.HideEndingPrefab();
        }

        //对登录场景的特殊处理
        if (levelInfo.levelId == "Summoner")
        {
            // The level id "Summoner" is left in the Loading state; every other level enters
            // Battle.
            LevelLogicManage.instance.SetState(LevelLogicManage.State.Loading);
        }
        else
        {
            LevelLogicManage.instance.SetState(LevelLogicManage.State.Battle);
        }

        if (null != LevelLogicManage.instance.m_curlogic)
        {
            LevelLogicManage.instance.m_curlogic.OnFinishLoadEnd();

            // Waits for the current level logic to report that it can begin.
            while (!LevelLogicManage.instance.m_curlogic.IsCanBeginLogic())
                yield return 0;
        }

        progress = 1;
        yield return 0; 

        if (GameData.instance.summoner != null)
        {
            CE.EventArgs args = new CE.EventArgs();
            args.m_obj = mRoom.mMapLevelInfo.levelId;
            GlobalEventSet.FireEvent(eEventType.plot_enterDuplicate, args);
        }

        //---------以下不用等下帧同时执行----------
        
        if (string.IsNullOrEmpty(PlotManager.currentAnimName))
        {
            // The loading screen is hidden only when no plot animation is current.
            MainThread.instance.SetLoading(false);
        }

        if (mRoom.mSceneLogic != null)
        {
            mRoom.mSceneLogic.BeginRun();
        }

        if (LevelLogicManage.instance.m_curlogic != null)
        {
            LevelLogicManage.instance.m_curlogic.OnFinishChangeScene();
        }
        // isChangeing is cleared before endaction runs, so endaction can start another
        // ChangeLevel.
        isChangeing = false;
        NGUIManager.instance.hintPanel.SetNoticeActive(true);

        if (MainThread.instance.IsMainCity())
        {
            FenroTroSDK.CheckFacebookAction();
        }

        ///*******强制引导***********
        if (SysSettingLoader.HasPlayedGuideLevel > 0 && MainThread.instance.roomManager.isYinDaoType)
        {
            // Offers a skip when the guide level has been played before and this is a guide level;
            // OK calls PassGuideLevel and Cancel calls CancelPassGuideLevel.
            string askText = ClientCodeMessage.GetText("HasPassGuideLevelTips");
            NGUIManager.instance.hintPanel.ShowComfirm(askText, UIPanelHint.ComfirmType.OKAndCancel,
            PassGuideLevel, CancelPassGuideLevel, string.Empty, string.Empty);
        }

        
        if (endaction != null)
            endaction();

        //检查物件池中剪枝池物件是否在，如果无则释放
        BaseRolePool.BeginUseNpcNeedDestroy();

        // Returns the frame rate to 40 after the load-time 60.
        UnityEngine.Application.targetFrameRate = 40;
    }

    void CancelPassGuideLevel()
    {
        NGUIManager.instance.battleAgent.GLPanel.fujiang.ActivePassGuideLevel();
    }

    /// <summary>
    /// Closes plot and guide UI, marks the room's battle as won and shows the player selection
    /// panel; does nothing when there is no room or level info.
    /// </summary>
    public void PassGuideLevel()
    {
        Room room = MainThread.instance.roomManager.GetCurrentRoom();
        if (room != null && room.mMapLevelInfo != null)
        {
            if (NGUIManager.instance.plotAgent != null && NGUIManager.instance.plotAgent.plotTalkPanel)
                NGUIManager.instance.plotAgent.plotTalkPanel.Exit();

            PlotManager.CancelPlot();
            PlotEventAgent.Instance.Exit();

            HudManager.HideGuideMask();
            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
            HUDRoot.instance.SetPassPlotActive(false, null);
            UIGuideJoystick.CheckDel();

            NGUIManager.instance.battleAgent.GLPanel.fujiang.ClosePassGuideLevel();
            room.WinBattle();
            UIPanelBase.Show<UISelectPlayerPanel>();
        }
    }

    /// <summary>
    /// This and the following lookups return null until the first successful SceneInit creates
    /// mRoom.
    /// </summary>
    public Room GetCurrentRoom()
    {
        return mRoom;
    }

    public MapLevelInfo GetLastRoom()
    {
        return mLastInfo;
    }

    public BaseRole GetPlotRoleById(string roleID)
    {
        if (mRoom == null)
        {
            return null;
        }
        return mRoom.GetValidateRole(roleID);
    }

    public List<BaseRole> GetValidateTrapRoles()
    {
        if (mRoom == null)
        {
            return null;
        }
        return mRoom.GetValidateTrapRoles();
    }

    public IObject GetPlotObjectById(string roleID)
    {
        if (mRoom == null)
        {
            return null;
        }
        return mRoom.GetValidateObj(roleID);
    }

    public List<IObject> GetAllRolesByID(string roleID)
    {
        if (mRoom == null)
        {
            return null;
        }
        return mRoom.GetAllRolesByID(roleID);
    }

    /// <summary>
    /// 是否引导类型
    /// </summary>
    /// <returns></returns>
    public bool isYinDaoType
    {
        get
        {
            if (mRoom == null)
                return false;
            // Assumes mMapLevelInfo is set once mRoom exists, which Reset in SceneInit provides.
            if (mRoom.mMapLevelInfo.levelType == MapLevelInfo.LevelType.YinDao)//强制引导类型
            {
                return true;
            }
            return false;
        }
    }
    #region FInish
    /// <summary>
    /// Only resets the change flags and progress; the current room and mLastInfo are kept.
    /// </summary>
    public void Release()
    {
        isChangeing = false;
        progress = 0;
        isDone = false;
    }
    #endregion
}
