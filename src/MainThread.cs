/*
 * Runs as the main game component. Its Init coroutine sets up shared managers, waits for loadOver,
 * then starts hot scripts, networking, scene changes, GM tools, audio, event and protocol
 * managers, and atlas paths, and finally begins login. Each frame, Update advances MainTime only
 * after loading is done, and LateUpdate pumps the network once it exists. It also provides
 * scene-change helpers and shows an iOS review prompt once the main city is idle.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using PackTool;


public class MainThread : BaseThread
{
    public static MainThread instance = null;
    public bool isFmodInitFinish = false;
    public MainTime m_maintime;
    public bool debugNoNpc = false;
    [NonSerialized]
    public NGUIManager nguiManager;
    [NonSerialized]
    public GameCameraController m_cameraCtrl;
    public SceneChange sceneChange = null;
    public ResourceNoDestroy resourceNoDestroy;
    public MainNet net;
    public ShareSDK shareSDK;

    public string ResourcesPackId = string.Empty;

    private bool logAndGmTools;

    public bool isFirstShowAgreement;

    public bool isShowIosing;

    private bool isWait;

    /// <summary>
    /// Returns Null unless a current room exists and the room manager reports that it is done, so
    /// IsMainCity is false while a scene is still loading.
    /// </summary>
    public MapLevelInfo.SceneType GetSceneType()
    {
		Room room = instance.roomManager.GetCurrentRoom();
		if (room != null && roomManager.isDone)
		{
			return instance.roomManager.GetCurrentRoom().mMapLevelInfo.sceneType;	
		}
		return MapLevelInfo.SceneType.Null;
    }

    public bool IsMainCity()
    {
        return GetSceneType() == MapLevelInfo.SceneType.MainCity;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public override IEnumerator Init()
    {
        // Set first so that code run from Init can already reach MainThread.instance.
        instance = this;
		Logger.LogWarning("主线程Init协程开始！！！！！");

        m_maintime = MainTime.instance;

        shareSDK = gameObject.GetComponent<ShareSDK>();

        Global.GameInit();

        nguiManager = NGUIManager.instance;
        
        SetLoading(true);

        m_cameraCtrl = GameObject.Find("GameCameraHost").transform.GetComponent<GameCameraController>();

        // Waits one frame at a time until loadOver is set. The steps below read packaged data,
        // such as the files HotScriptMgr.Init loads.
        while (loadOver == false)
            yield return 0;

        LS.HotScriptMgr.Init();

        net = new MainNet(this);

        sceneChange = new SceneChange();

		GMAdapter.initGM ();

		logAndGmTools = config.GetValue("logAndGmTools").Equals("yes");
       
        //音频系统（字符串传参）
        FMOD_FileRead.InitPath();
		// The editors and the Windows player skip the FMOD coroutine and mark audio as ready at
		// once.
		if(Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsPlayer)
			MagicThread.StartForeground (InitFmod());
		else
			isFmodInitFinish = true;

        //---事件管理初始
        PlotManager.EventInit();
        GuideManager.EventInit();
        UIGuideMgr.EventInit();
        LevelEventCall.EventInit ();

        //---协议管理初始
        Singleton<PutNetMessge>.CreateInstance();
        Singleton<UpgradeNetMessge>.CreateInstance();
        Singleton<EvolveNetMessage>.CreateInstance();
        Singleton<missionNetMessage>.CreateInstance();
        Singleton<DuihuanNetMessage>.CreateInstance();
        Singleton<AdventureNetMessage>.CreateInstance();
		Singleton<GuildWarMgr>.CreateInstance ();
        Singleton<IosReviewNetMessage>.CreateInstance();
        Singleton<ItemComposeNetMessage>.CreateInstance();

		// The atlas-path enumerator is advanced once per frame until it finishes.
		var itor = SysSettingLoader.ChangeAtlasPath();
		while (itor.MoveNext()) yield return 0;

        this.gameObject.AddComponent<AndroidListener>();

        LoginManager.Instance.StartLogin();
        
    }

    /// <summary>
    /// isFmodInitFinish stays false until the plugins and the login bank are loaded, so login audio
    /// is ready when the flag is set. The remaining banks are loaded after yielding a
    /// BackgroundTask.
    /// </summary>
    private IEnumerator InitFmod()
    {
		isFmodInitFinish = false;
		//等待FMOD初始化完毕
		bool hasInit = FMOD_StudioSystem.instance.HasInit();
		yield return hasInit;

		//2.手动加载plugins和第一个登录界面的bank
		FMOD_FileRead.LoadPlugins();
		FMOD_FileRead.LoadLoginBank();
		isFmodInitFinish = true;

		yield return new BackgroundTask();

		//3.Mediapak陆续加载bank文件
		FMOD_FileRead.LoadAllBanks();
		
		yield return 0;
    }

    void LateUpdate()
    {
       // net is null until Init creates it, so this frame hook does nothing before then.
       if (net != null) net.Update();
    }
  
    void Update()
    {

		if (!loadOver)
			return;

        MainTime.instance.Update();

		RoleEnergyAgent.UpdateEnergy();
    }


    /// <summary>
    /// 转到主城场景
    /// </summary>
    public bool ChangeZhucheng(System.Action actionend = null)
    {
        string destsceneid = "Zhucheng";
        CE.GlobalEventSet.FireEvent(CE.eEventType.guide_playerGobackCity_pre,null);
        return ChangeLevel(destsceneid,actionend);
    }

    /// <summary>
    /// 转到场景
    /// </summary>
    public bool ChangeLevel(string id, System.Action actionend = null)
    {
        return sceneChange.ChangeLevel(id, actionend);
    }


    /// <summary>
    /// 进入读条阶段
    /// </summary>
    public void SetLoading(bool state)
    {
        nguiManager.SetWaiting(state);
    }

    public void QuitGame()
    {
        Quit();
    }

    public static void Quit()
    {
        UniSDKU3DManager.Instance.SdkOpenExitView();
    }

    public void DealWait(bool isWait)
    {
        SetIsWait(isWait);
    }

    /// <summary>
    /// The wait flag is recorded only while a review prompt is pending; otherwise it is ignored.
    /// </summary>
    public void SetIsWait(bool isWait)
    {
        if (isShowIosing)
        {
            this.isWait = isWait;
        }
    }

    /// <summary>
    /// Test robots never see the prompt. Only one prompt can be pending, and ids requested while
    /// one waits are dropped.
    /// </summary>
    public void ShowIosReview(int id)
    {
        if (AutoPlayManage.instance.m_isTestRobot)
        {
            return;
        }
        if (!isShowIosing)
        {
            isShowIosing = true;
            StartCoroutine(WaitShowIosReview(id));
        }
    }

    private IEnumerator WaitShowIosReview(int id)
    {
        yield return new WaitForSeconds(0.01f);
        // Waits until the main city is loaded, only its panel is active, the waiting panel is
        // hidden, and isWait is clear. It then opens the prompt and allows new requests.
        while (!IsMainCity() || !NGUIManager.instance.IsOnlyMainCityPanelActive() || NGUIManager.instance.wairtingPanel.activeSelf || isWait)
        {
            yield return 0;
        }
        UIIosReview.Open(id);
        isShowIosing = false;
    }
}
