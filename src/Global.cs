/*
 * Static setup and teardown for the game process. CreateSingleton builds core managers once per
 * process. GameInit creates new game data and registers network handlers; one handler sets a flag
 * that IsNetMsgInitFinish checks together with other readiness flags after NetMsgInit sends its
 * requests. BackToLogin releases session objects and resets flags, so the next login starts from
 * the reset state.
 */
using UnityEngine;
 
public class Global
{
	public const int frameCount = 40;
	public const int maxFrameCount = 60;
	public const byte GameCmd_gameGuild = 41; // the guild module (GameCmd)
	/// <summary>
	/// The static field below runs this constructor once, on first use of the class; -1 is Unity's
	/// never-sleep value, which keeps the screen on.
	/// </summary>
	Global()
	{
        Screen.sleepTimeout = -1;
	}	
	private static Global instance = new Global();

    /// <summary>
    /// Handler for message 2/2: it marks me-data as received, initializes role attributes and
    /// re-registers every daily timer.
    /// </summary>
    private static void ReceiveMeData(Packet message)
	{
		isReceiveMeData = true;
	    GameData.instance.summoner.InitRoleAttribute(false);
        GlobalTimer.RegisterAllTimer();
	}

    public static void GameInit()
    {
        GameData.instance = new GameData();
        NetAgentFight.Init();
		MainLogic.Init();
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage(2,2,ReceiveMeData);
    }
	
	private static bool isReceiveMeData = false;

	public static void BackToLogin()
	{
		MainThread.instance.roomManager.Release();
        Singleton<ServerTimeSynch>.Instance.EndServerSync();
        GameNoticeConfig.EndReg();
		MainThread.instance.net.Release();
		// Reset so that IsNetMsgInitFinish reports false until the next 2/2 message arrives.
		isReceiveMeData = false;
		MessageConfig.Clear();
		InputHandler.Instance.GameExit();
		RoleInput.Exit();
		NGUIManager.instance.BackToLogin();
		QteTrigger.ResetQteRate();

		//退回到登录界面清空战队战信息
		Singleton<GuildWarMgr>.Instance.Release();
		NGUIManager.instance.hintPanel.noticeManager.Clear();
        NtUniSdk.Unity3d.NtOrderInfo.clearProducts();

		// The login state is reset only on the Windows player or in the editor.
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
		{
			UniSDKU3DManager.Instance.game_login_state = DallavikLoginState.Login_At_Begin;
		}

		PackTool.PrefabLoad.ResetLoading();
		Singleton<LoadingMgr>.Instance.Release();
		// 退出到登录界面时清空定时器
		GlobalTimer.ClearAllTimer();
		// (!!!ClearData的函数一定要放在NetDispatcher实例被清空之后，否则会重复发送GmVm141_Chat_List消息)
		// 退回到登录界面清空聊天信息的缓存
		if (NGUIManager.instance.chatAgent != null)
		{
			NGUIManager.instance.chatAgent.ClearData();
		}
		// 退回到登录界面时清空冒泡字相关的数据
		MainThread.instance.isShowIosing = false;
		MainThread.instance.SetIsWait(false);
        SceneChange.isSeek = 0;
        ServerTimeSynch.isFirst = true;
	}

    public static void NetMsgInit()
    {
        NetMap.SendReqDupProgress();
        MainThread.instance.nguiManager.qiyuAgent.SendGetAll();
        NGUIManager.instance.warStudioAgent.OpenWarStudio();
        RoleEnergyAgent.SendCutEnergyInfo();
		MainThread.instance.nguiManager.paymentOrderAgent.RequestGoodsList();
    }

    /// <summary>
    /// All five flags must be true; isReceiveMeData is set only by ReceiveMeData and is cleared by
    /// BackToLogin.
    /// </summary>
    public static bool IsNetMsgInitFinish()
    {
        return GameData.instance.summoner.battleRecord.s_sendReqDupProgressFinish
            && MainThread.instance.nguiManager.uiGuideAgent.m_hasReceiveGuideData
            && GameData.instance.summoner.bag.isInitBagOver
			&& MainThread.instance.nguiManager.paymentOrderAgent.recGoodsListIsDone
			&& isReceiveMeData;
    }

    public static void CreateSingleton()
    {
        // Repeat calls return at once; the Awake of every BaseThread reaches this method.
        if(isInit)
        {
            return;
        }

        //初始化设置需要loader，在db下
        SysSettingLoader.Init();
        
		isInit = true;
		SingletonMonoBehaviour<PackTool.MonoGlobalEvent>.CreateInstance();
        SingletonMonoBehaviour<ScreenLock>.CreateInstance();
        Singleton<ConsoleSelf>.CreateInstance();
        // The old log file is removed before the logger instance is created.
        Logger.RemoveLogFile();
        Singleton<Logger>.CreateInstance();

        PackTool.AllBuff.Init();

        SingletonMonoBehaviour<PackTool.MagicThread>.CreateInstance();
        SingletonMonoBehaviour<GUITextShow>.CreateInstance();
        SingletonMonoBehaviour<PackTool.TimerMgrObj>.CreateInstance();
    }

    private static bool isInit = false;
}
