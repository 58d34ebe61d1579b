/*
 * Switches the game between scenes and runs the post-login entry flow. ChangeLevel rejects a null
 * level or a change already in progress. In single mode it switches directly; otherwise it either
 * asks the server through NetMap or calls AllowChangeLevel. AllowChangeLevel clears the HUD,
 * events, roles and panels before starting roomManager's level-change coroutine. SelectRole waits
 * for network messages to initialise, then enters the main city or level "100000".
 */
using UnityEngine;
using System.Collections;

public class SceneChange
{
	public static int isSeek = 0 ;
    public delegate void OnChangeLevelEnd(Room room, object p);
    public bool ChangeLevel(string id, System.Action actionend = null)
    {
        // Clears the panel skip-depth list before the lookup, and this overload always requests
        // entry from the server.
        UIPanelSkipDepthControl.ClearPanelList();

        MapLevelInfo mapLevelInfo = MapLevelInfo.Get(id);
        return ChangeLevel(mapLevelInfo, true, actionend);
    }

    /// <summary>
    /// Returns true when the change has been started, not when it has finished. Returns false for a
    /// null level, or when a change is already in progress, in which case a hint is shown.
    /// </summary>
    public bool ChangeLevel(MapLevelInfo levelInfo, bool requestEnter, System.Action endaction = null)
    {
        if (levelInfo == null)
        {
            return false;
        }

        if(MainThread.instance.roomManager.isChangeing)
        {
			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("已经在切换场景中了！"), 0) ;
            return false;
        }

        if (Config.instance.IsSingleMode())
        {
            AllowChangeLevel(levelInfo, endaction);
            return true;
        }

        if (requestEnter)
        {
            // In networked mode, the switch is left to NetMap's request, and endaction is passed
            // along to it.
            NetMap.SendReqEnterScene(levelInfo.levelId, endaction);
        }
        else
        {
            MainThread.instance.sceneChange.AllowChangeLevel(levelInfo, endaction);
        }

        return true;
    }

    public void AllowChangeLevel(MapLevelInfo levelInfo, System.Action endaction)
    {
        UIGuanQiaProgress.SetEnterLevelId(levelInfo.levelId);
		// The loading screen goes up before anything is torn down.
		MainThread.instance.SetLoading(true);
		HudManager.ClearHud();
		HudManager.CloseGuideMaskTips();
        EventManage.s_instance.ClearEvents();
        PlotEventAgent.Instance.Exit();
        MainThread.instance.roleManager.ClearAll();
        MainThread.instance.nguiManager.HideAllPanel();
        // Any game stop is lifted before the level-change coroutine starts.
        if (MainTime.instance.IsGameStop())
            MainTime.instance.SetGameStop(false);
        MainThread.instance.StartCoroutine(MainThread.instance.roomManager.ChangeLevel(levelInfo, endaction));
        
    }
    public void NotAllowChangeLevel()
    {
    }

    public void ChangeZhuchengWaitSeconds(float seconds)
    {
        MainThread.instance.StartCoroutine(WaittingToMainCity(seconds));
    }


    public IEnumerator WaittingToMainCity(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        MainThread.instance.ChangeZhucheng();
    }

    public static bool GotoSelectMode(System.Action actionend = null)
    {
        // Returns false when MainThread or roomManager is missing, or a change is in progress.
        // Otherwise it clears the mail list and switches straight to "Summoner" without a server
        // request.
        if (MainThread.instance == null 
            || MainThread.instance.roomManager == null 
            || MainThread.instance.roomManager.isChangeing)
        {
            return false;
        }

        if (NGUIManager.instance != null && NGUIManager.instance.mailAgent != null)
            NGUIManager.instance.mailAgent.mailListData.Clear();

        MapLevelInfo levelInfo = MapLevelInfo.Get("Summoner");
        MainThread.instance.sceneChange.AllowChangeLevel(levelInfo, actionend);

        return true;
    }



    public void SelectRole(SummonerDataMe data)
    {
        MainThread.instance.StartCoroutine(SelectRoleImpl(data));
    }

    IEnumerator SelectRoleImpl(SummonerDataMe data)
    {
        Singleton<ServerTimeSynch>.Instance.BeginServerSync();


        if (GameData.instance.summoner == null)
            GameData.instance.SetGlobalSummoner(data);

        Global.NetMsgInit();

        if (!Config.instance.IsSingleMode())
        {
            // Waits for network messages to initialise only outside single mode.
            while (!Global.IsNetMsgInitFinish())
                yield return 0;
        }

        GameNoticeConfig.BeginReg();

        MainThread.instance.net.isLoginEnd = true;
		// An empty firstHeroId sends the player to level "100000", and any other value sends them
		// to the main city.
		bool noChooseHero = string.IsNullOrEmpty(GameData.instance.summoner.firstHeroId) ;
		NGUIManager.instance.DisposeAllPanel() ;

        MainThread.instance.SetLoading(true);
        if (!noChooseHero)
        {
            MainThread.instance.ChangeZhucheng();
        }
        else
        {
            MainThread.instance.ChangeLevel("100000");
        }

        NGUIManager.instance.gameGuildAgent.CheckRedFlagAfterLogin();

		// 在冒险点亮红点
		int levelLimit = 0;
		UIWarStudioBossItemData bossItemData = UIWarStudioConfig.GetBossItemDataWithType(WarStudioBossType.TreasureHunt);
		// If the config entry is missing or its conditionInfo is not numeric, an error is logged
		// instead. For example, with conditionInfo "30", summoner level 32 and level node "5", the
		// request is sent; with node "4", it is not.
		if (bossItemData != null && !string.IsNullOrEmpty(bossItemData.conditionInfo) && int.TryParse(bossItemData.conditionInfo, out levelLimit))
		{
			if((int)GameData.instance.summoner.level >= levelLimit)
			{
				int levelNode = 0;
				if(int.TryParse(GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false), out levelNode) && levelNode >= 5)
				{
					// 请求冒险信息
					Singleton<AdventureNetMessage>.Instance.SendGetAdventureDataRequest();
				}
			}
		}
		else
		{
			Debuger.LogError("warStudioConfig.csv的等级限制配置有误");
		}

        UILevelAgent.SetLastRequstSceneProgressDate();
    }
}
