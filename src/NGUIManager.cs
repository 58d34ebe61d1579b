/*
 * Keeps the game's UI panels under one persistent root: it loads each panel prefab by name, caches
 * the instance and shows, hides, updates or destroys it through the cache. ShowPanel looks in
 * panelCacheList first and otherwise starts ShowPanelAsync, which tracks the load in InitPanelList
 * by resource path until the instance is added to the cache. On low-end devices, weighted panel
 * counts decide when hidden panels are disposed before a new load. Each panel gets button sounds,
 * press animations and an optional background effect when it is first created. Start creates the
 * feature agents and must run before any panel call, because it creates the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NGUIManager : MonoBehaviour
{
    #region panelrefs
    public UIPanelHint hintPanel;//提示面板
    public GameObject wairtingPanel;         //等待中面板
    public UIPanelLoading loadingPanel;
    public UILogonAgent logonAgent;
    public ArenaRankingAgent rankingAgent;
    public UIArenaAgentNew arenAgentNew;
    public UIFriendAgent friendAgent;
    public UILTMainAgent LTMAgent;
    public UIRewardRemindManager RrManagerAgent;
    public UISignInAgent signInAgent;
    public UIPlotAgent plotAgent;
    public UIMailAgent mailAgent;
    public UIMainCityAgent mainCityAgent;
    public GuideAgent guideAgent;
    public UIGuideAgent uiGuideAgent;
    public UILevelAgent levelAgent;
    public UISaoDangAgent saodangAgent;
    public UIGameBattle battleAgent;
    public UIWuPingInfmsAgent goodTipsAgent;
    public UISelectPlayerAgent selectPlayerAgent;
    public UIFashionAgent fashionAgent;
    public UIRuneAgent runeAgent;
    public ItemAgent ItemAgent;
    public SlaveAgent slaveAgent;
    public SummonerHallAgentNew hallAgentNew;
    public PaymentOrderAgent paymentOrderAgent;
    public UIGuanQiaProgress guanQiaProgress;
    public SummonerAgent summonerAgent;
    public UIHintAgent hintAgent;
    public UIGameNoticeAgent gameNoticeAgent;
    public QiyuAgent qiyuAgent;
    public GMCMDAgent gmCMDAgent;
    public UIMissionAgent missionAgent;
    public UIWarStudioAgent warStudioAgent;
    public SuoYaoTaAgent suoYaoTaAgent;
    public CSZLAgentNew cszlAgentNew;
    public RingAgent ringAgent;
    public RingNewAgent ringNewAgent;
    public MobaAgent mobaAgent;
    public ShareAgent shareAgent;
    public HeroStageAgent heroStageAgent;
    public UIActivityAgent activityAgent;
    public UIDuiHuanAgent duihuanAgent;
    public GameGuildAgent gameGuildAgent;
    public SoulAgent soulAgent;
    public GiftPackAgent giftPackAgent;
    public TeamAgent teamAgent;
    public OperatingActivitiesAgent operatingActivitiesAgent;
    public UIAdventureAgent adventureAgent;
    public UILittleDragonAgent littleDragonAgent;
    public UIEquipInfoAgent equipInfoAgent;
    public UIManualAgent manualAgent;
    public UIShopInfoAgent shopInfoAgent;
    public UIChatAgent chatAgent;
    public GMAgent gmAgent;
    public UISevenDaysAgent sevenAgent;
    public UIToStrongerAgent toStrongerAgent;
    public UIHeroInfoEquipAgent heroInfoEquipAgent;
    public UIHeroInfoAgent heroInfoAgent;
    public UIHeroInfoGetStrengthTipAgent strengthTipAgent;
    public UITitileNameAgent titileNameAgent;
    public UIEquipForwardAgent forwardAgent;
    public UIGiftBagAgent giftBagAgent;
    public UIEquipAwakenAgent equipAwakenAgent;

    public UIItemComposeAgent itemComposeAgent;

    public SpringFestivalAgent springFestivalAgent;

    public SpringDropAgent springDropAgent;

    public CrossFightAgent crossFightAgent;

    public UIOfflineRecoveryAgent offlineRecoveryAgent;

    public FacebookAgent facebookAgent;

    /// <summary>
    /// Filled in Awake from UIChatCoolingTime.Get on this GameObject, not from the Inspector.
    /// </summary>
    [HideInInspector]
    public UIChatCoolingTime chatCoolingTime;


    /// <summary>
    /// Takes effect for the next panel that ShowPanelAsync instantiates, and ShowPanelAsync then
    /// switches it off again. Call it just before a ShowPanel that loads a new panel. A panel
    /// already in the cache is not moved, and the flag stays set until some panel is instantiated.
    /// </summary>
    public void SetOffsetZ(bool isOffsetZ, float zValue = -500f)
    {
        mIsOffsetPanelZ = isOffsetZ;
        mOffsetPanelZ = zValue;
    }
    #endregion

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. The static helpers CheckPlayImmediate and PlayOpenAni
    /// read it without a null check.
    /// </summary>
    public static NGUIManager instance;

    public Camera NguiCamera
    {
        get
        {
            return nguiCamera;
        }
    }

    /// <summary>
    /// Resets the agents and static UI state that hold per-account data before returning to the
    /// login screen. Only the agents listed here are reset; the rest keep their state.
    /// </summary>
    public void BackToLogin()
    {
        //清理所有代理面板的缓存
        friendAgent.Reset();
        uiGuideAgent.Reset();
        rankingAgent.Reset();
        shopInfoAgent.Reset();
        warStudioAgent.Reset();
        arenAgentNew.Reset();
        gameGuildAgent.Reset();
        giftBagAgent.Reset();
        mobaAgent.Reset();
        operatingActivitiesAgent.Reset();
        hallAgentNew.Reset();
        ringNewAgent.Reset();
        cszlAgentNew.Reset();
        springFestivalAgent.Reset();
        springDropAgent.Reset();
        crossFightAgent.Reset();
        runeAgent.Reset();
        UIGuideMgr.BackToLogin();
        UIArenaIndictorManager.Instance.Reset();
        HUDRoot.instance.SetPassPlotActive(false, null);
        UIPanelMainCity.SetMissionGuideTipsActive(true);
    }


    //对当前打开了的面板的统计
    public static int TotalPanel
    {
        // Counts every cache entry, hidden panels and null entries from failed loads included, so
        // it measures cached panels rather than visible ones.
        get
        {
            if (instance == null)
            {
                return 0;
            }
            return instance.panelCacheList.Count;
        }
    }

    /// <summary>
    /// 界面缓存 可以减少界面打开时候的加载FPS
    /// </summary>
    Dictionary<string, UIPanelBase> panelCacheList;

    Camera nguiCamera;

    /// <summary>
    /// Clears the static reference so the static members stop pointing at a destroyed manager.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
    }
    /// <summary>
    /// 设置UI根结点
    /// </summary>
    void Awake()
    {
        // Turning the loading panel on and straight off lets Unity run its first-activation setup
        // now while leaving it hidden.
        loadingPanel.gameObject.SetActive(true);
        loadingPanel.gameObject.SetActive(false);
        // The UI camera must be a direct child named "Camera", otherwise this line throws.
        nguiCamera = transform.FindChild("Camera").gameObject.GetComponent<Camera>();

        // The root survives scene loads, so cached panels and agents persist across levels.
        DontDestroyOnLoad(gameObject);
        instance = this;

        UIRoot root = GetComponent<UIRoot>();
        chatCoolingTime = UIChatCoolingTime.Get(gameObject);
    }

    float referenceWidth = 974f;
    float referenceHeight = 640f;

    void Start()
    {
        // The panel cache, keyed by panel name. A null value marks a panel whose prefab failed to
        // load or has no UIPanelBase. Before this line runs, most cache methods would throw.
        panelCacheList = new Dictionary<string, UIPanelBase>();

        // Every agent field gets a fresh instance here, so any value assigned to these public
        // fields before Start is replaced.
        logonAgent = new UILogonAgent();
        mainCityAgent  = new UIMainCityAgent();
        rankingAgent = new ArenaRankingAgent();
        arenAgentNew = new UIArenaAgentNew();
        friendAgent = new UIFriendAgent();
        LTMAgent = new UILTMainAgent();
        RrManagerAgent = new UIRewardRemindManager();
        signInAgent = new UISignInAgent();
        plotAgent = new UIPlotAgent();
        mailAgent = new UIMailAgent();
        guideAgent = new GuideAgent();
        uiGuideAgent = new UIGuideAgent();
        levelAgent = new UILevelAgent();
        saodangAgent = new UISaoDangAgent();
        battleAgent = new UIGameBattle();
        goodTipsAgent = new UIWuPingInfmsAgent();
        selectPlayerAgent = new UISelectPlayerAgent();
        fashionAgent = new UIFashionAgent();
        runeAgent = new UIRuneAgent();
        ItemAgent = new ItemAgent();
        slaveAgent = new SlaveAgent();

        paymentOrderAgent = new PaymentOrderAgent();
        summonerAgent = new SummonerAgent();
        hallAgentNew = new SummonerHallAgentNew();
        hintAgent = new UIHintAgent();
        gameNoticeAgent = new UIGameNoticeAgent();
        qiyuAgent = new QiyuAgent();
        gmCMDAgent = new GMCMDAgent();
        missionAgent = new UIMissionAgent();
        warStudioAgent = new UIWarStudioAgent();
        cszlAgentNew = new CSZLAgentNew();
        ringAgent = new RingAgent();
        ringNewAgent = new RingNewAgent();
        mobaAgent = new MobaAgent();
        shareAgent = new ShareAgent();
        heroStageAgent = new HeroStageAgent();
        duihuanAgent = new UIDuiHuanAgent();
        activityAgent = new UIActivityAgent();
        gameGuildAgent = new GameGuildAgent();
        soulAgent = new SoulAgent();
        giftPackAgent = new GiftPackAgent();
        teamAgent = new TeamAgent();
        operatingActivitiesAgent = new OperatingActivitiesAgent();
        adventureAgent = new UIAdventureAgent();
        littleDragonAgent = new UILittleDragonAgent();
        equipInfoAgent = new UIEquipInfoAgent();
        manualAgent = new UIManualAgent();
        shopInfoAgent = new UIShopInfoAgent();
        chatAgent = new UIChatAgent();
        gmAgent = new GMAgent();
        sevenAgent = new UISevenDaysAgent();
        toStrongerAgent = new UIToStrongerAgent();
        heroInfoEquipAgent = new UIHeroInfoEquipAgent();
        heroInfoAgent = new UIHeroInfoAgent();
        strengthTipAgent = new UIHeroInfoGetStrengthTipAgent();
        titileNameAgent = new UITitileNameAgent();
        forwardAgent = new UIEquipForwardAgent();
        giftBagAgent = new UIGiftBagAgent();
        equipAwakenAgent = new UIEquipAwakenAgent();
        springFestivalAgent = new SpringFestivalAgent();
        itemComposeAgent = new UIItemComposeAgent();
        springDropAgent = new SpringDropAgent();
        suoYaoTaAgent = new SuoYaoTaAgent();
        crossFightAgent = new CrossFightAgent();
        offlineRecoveryAgent = new UIOfflineRecoveryAgent();
        facebookAgent = new FacebookAgent();
        // Static initialisers run once after the agents exist.
        RoleEnergyAgent.InitEnergy();
        SkillLevelAgent.Init();

    }

    /// <summary>
    /// Loads in progress, keyed by resource path (for example "UIPanel/SevenDays"), not by panel
    /// name. An entry lives from the start of a load until the panel enters panelCacheList.
    /// </summary>
    Dictionary<string, NGUIManager.InitPanelData> InitPanelList = new Dictionary<string, NGUIManager.InitPanelData>();

    /// <summary>
    /// Holds the latest parameters for a panel that is still loading, so a repeated ShowPanel
    /// during the load replaces what the panel is initialised with.
    /// </summary>
    class InitPanelData
    {
        public string name;

        public object parms;
    }

    /// <summary>
    /// Number of panel loads still in flight.
    /// </summary>
    public int GetCurLoadingCnt()
    {
        return InitPanelList.Count;
    }

    /// <summary>
    /// Panels are addressed inside the "NGUIResources" group as "UIPanel/" plus the panel name.
    /// </summary>
    public static string GetPanelResPath(string panelName)
    {
        return "UIPanel/" + panelName;
    }

    /// <summary>
    /// Request for ShowPanelAndHidePanel: which panel to open, and which previous panel to close
    /// once the new one is ready.
    /// </summary>
    public class ShowAndHidePanelData
    {
        public string panelName;

        public object parms;

        public UIPanelName.PanelNameType lastType;

        public object lastParms;

        public bool shouldUpdate;
    }

    public void ShowPanelAndHidePanel(ShowAndHidePanelData data)
    {
        // 停止上次没弹出的
        StopCoroutine("ShowPanelAndHidePanelImp");
        // 开启新的弹出
        StartCoroutine(ShowPanelAndHidePanelImp(data));
    }

    /// <summary>
    /// Opens the new panel first and closes the previous one only after the new one is in the cache
    /// plus one extra frame, so the two panels never both disappear.
    /// </summary>
    public IEnumerator ShowPanelAndHidePanelImp(ShowAndHidePanelData data)
    {
        ShowPanel( data.panelName,  data.parms, data.lastType, data.lastParms, data.shouldUpdate, false);
        // For a freshly loaded panel, the cache entry is added only in the show-completion
        // callback, so this loop waits for the load and the show to finish.
        while (GetPanel(data.panelName) == null)
        {
            yield return 0;
        }
        // 等一帧
        yield return 0;
        // Both panels are looked up again after the waits, because the cache can have changed
        // meanwhile.
        UIPanelBase lastPanel = GetPanel(UIPanelName.GetPanelName(data.lastType));
        UIPanelBase panel = GetPanel(data.panelName);
        if (lastPanel != null)
        {
            // The previous panel's flag is saved first so it can be put back after the close.
            bool hide = lastPanel.shouldHideMainCam;
            bool show = lastPanel.shouldHideMainCam;
            if (panel != null && panel.shouldHideMainCam)// 有隐藏的镜头，则显示这个界面的镜头
            {
                show = false;
            }
            // While closing, the previous panel's camera flag is forced off if the new panel also
            // hides the main camera. For example, true and true gives false during the close, so
            // the close does not act on the camera the new panel now relies on.
            lastPanel.shouldHideMainCam = show;
            // 把上次的面板立刻关掉，不然两个面板镜头切换可能会关掉面板
            ClosePanelImmediate(UIPanelName.GetPanelName(data.lastType));
            // Restores the flag so the previous panel behaves as before the next time it opens.
            lastPanel.shouldHideMainCam = hide;
        }
    }

    /// <summary>
    /// 获取释放界面的占比权重
    /// </summary>
    int GetPanelDestroyValue(string panelname)
    {
        // The weight table is built on first use. Listed panels count more than the default weight
        // of 1.
        if (PanelValue == null)
        {
            PanelValue = new Dictionary<string, int>();

            PanelValue.Add("heroInfoNew", 4);
            PanelValue.Add("yunying", 7);
            PanelValue.Add("SevenDays", 3);
            PanelValue.Add("SummonerHallNew2", 8);
        }
        int value = 1;
        if (PanelValue.TryGetValue(panelname, out value))
        {
            return value;
        }
        return 1;
    }

    Dictionary<string, int> PanelValue;

    /// <summary>
    /// Sums the weights of everything in the cache, hidden and null entries included. For example,
    /// heroInfoNew (4) plus SummonerHallNew2 (8) plus five other panels (5) gives 17.
    /// </summary>
    int GetPanelDestroyValue()
    {
        int value = 0;
        foreach (var item in panelCacheList)
        {
            value += GetPanelDestroyValue(item.Key);
        }
        return value;
    }

    public IEnumerator ShowPanelAsync(string panelName) { return ShowPanelAsync(panelName, null, UIPanelName.PanelNameType.NONE, null, false, false, false); } // preload: load and cache, don't show
    /// <summary>
    /// Loads, instantiates and initialises a panel prefab. The panel is then either shown or, when
    /// needShow is false, cached and hidden at once. Runs as a coroutine on MainThread when started
    /// from ShowPanel.
    /// </summary>
    public IEnumerator ShowPanelAsync(string panelName, object parms, UIPanelName.PanelNameType lastType, object lastParms, bool shouldUpdate, bool immediate, bool needShow = true)
    {
        UnityEngine.GameObject obj = null;
        string file = GetPanelResPath(panelName);
        InitPanelData initData = null;
        // 若已经在加载中了，则更新一下初始化参数
        if (InitPanelList.TryGetValue(file, out initData))
        {
            // 面板正在加载中 更新一下初始化参数
            initData.parms = parms;
            yield break;
        }
        // A panel that is already cached is not loaded again. It is shown again only when asked to
        // be, and a null entry from a failed load does nothing here.
        if (panelCacheList.ContainsKey(panelName))
        {
            if (needShow)
            {
                ShowPanel( panelName,  parms, false);
            }
            yield break;
        }

        // Built before any yield, so its parms can still be replaced by later calls once it is
        // registered below.
        initData = new InitPanelData();
        initData.name = file;
        initData.parms = parms;
        // Memory check on devices where DeviceType.isHight is false. With a cache weighing 17,
        // opening "yunying" (7) gives 24 ≥ 20, so hidden panels are disposed and unused assets are
        // unloaded before loading.
        if (!DeviceType.isHight && GetPanelDestroyValue() + GetPanelDestroyValue(panelName) >= 20)
        {
            DisposeNoShowPanel();
            PackTool.AssetsUnLoad.UnloadUnusedAssets();
            while (!PackTool.AssetsUnLoad.isDone)
            {
                yield return 0;
            }
        }
        // Checked again because another call may have started the same load while this one waited
        // for the unload.
        if (InitPanelList.ContainsKey(file))
            yield break;
        // Registered before the first load yield, so concurrent requests for the same path take
        // the early exit above and only update parms.
        InitPanelList.Add(file, initData);

        // The loading reference taken here is released once on each of the three exits below:
        // failed load, panel with UIPanelBase, and panel without it.
        Singleton<LoadingMgr>.Instance.AddRef();
        // NGUIResources包为UI界面与UI框

        PackTool.PrefabLoad.PrefabData load = PackTool.PrefabLoad.LoadAsyncGroup("NGUIResources", file);
        // Polls once per frame until the asynchronous group load finishes.
        while (!load.isDone)
        {
            yield return 0;
        }
        // A failed load drops its asset reference straight away, and the failure is handled below.
        if (load.asset == null)
        {
            load.SubRef();
        }
        else
        {
            // The Animator is switched off and the object activated on the loaded asset itself.
            // The instance then starts active with its animator off until the show logic turns it
            // back on.
            var anim = load.asset.GetComponent<Animator>();
            if(anim != null)
            {
                anim.enabled = false;
            }
            load.asset.SetActive(true);
            obj = GameObject.Instantiate(load.asset) as GameObject;
            obj.name = load.asset.name;
            // Takes whatever parms the latest ShowPanel call left in initData, not the arguments
            // this coroutine was started with.
            parms = initData.parms;
            load.SubRef();
        }

        // A failed load is cached as null, so later ShowPanel calls for this name return without
        // retrying. DisposeNoShowPanel or DisposeAllPanel removes the entry.
        if (obj == null)
        {
            Debuger.LogError("Resources not found panel name is:" + panelName);
            Singleton<LoadingMgr>.Instance.SubRef();
            panelCacheList.Add(panelName, null);
            InitPanelList.Remove(file);
            yield break;
        }

        // The panel sits under the UI root with unit scale, at the origin or at the requested Z
        // offset.
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;

        Vector3 pos = Vector3.zero;
        if (mIsOffsetPanelZ)
        {
            pos.z = mOffsetPanelZ;
        }
        
        obj.transform.localPosition = pos;
        // Consumes the one-shot Z offset set by SetOffsetZ.
        SetOffsetZ(false, 0f);
        UIPanelBase panelBase = obj.GetComponent<UIPanelBase>();
        // Stretches the panel to the root before InitOnce, so layout code in InitOnce sees the
        // final anchors.
        SetWidgetAnchors(obj);
        if (panelBase != null)
        {
            // An exception in panel set-up is logged, and the panel is still cached and shown as
            // normal.
            try { 
                panelBase.InitOnce(MainThread.instance, parms);
                AttachButtonHandle(panelBase);
                AttachBkFx(panelBase);
            }
            catch (Exception exp)
            {
                Debuger.LogError("Error! Panel:" + panelName);
                UnityEngine.Debug.LogException(exp);
            }
            Singleton<LoadingMgr>.Instance.SubRef();
            if (needShow)
            {
                // With needShow, the panel enters the cache only when its show completes. Until
                // then GetPanel returns null, and repeat requests go through the in-flight check
                // above.
                StartCoroutine(panelBase.ShowPanel(parms, immediate, () =>
                    {
                        if (shouldUpdate)
                        {
                            panelBase.SetLastPanel(lastType, lastParms);
                        }
                        // Setting the previous panel only when shouldUpdate is true lets callers
                        // skip the back-link.
                        panelCacheList.Add(panelName, panelBase);
                        InitPanelList.Remove(file);
                    }
                    ));
            }
            else
            {
                // Preload path: cache the panel and hide it at once without playing the open
                // animation.
                panelCacheList.Add(panelName, panelBase);
                InitPanelList.Remove(file);
                panelBase.ClosePanelImmediate();
            }
            
        }
        else
        {
            // A prefab without UIPanelBase is cached under its name with a null value, and the
            // instance stays in the hierarchy.
            Singleton<LoadingMgr>.Instance.SubRef();
            Debuger.LogError(obj.name + " not found component: UIPanelBase");
            panelCacheList.Add(panelName, panelBase);
            InitPanelList.Remove(file);
        }
    }

    /// <summary>
    /// /没有单例只允许打开一个相同类型的UI
    /// </summary>
    public void ShowPanel(string panelName, object parms, UIPanelName.PanelNameType lastType, object lastParms, bool shouldUpdate,bool immediate = false)
    {
        // Main entry point: shows a cached panel again, refreshes one that is showing, or starts
        // the async load for a new one.
        UIPanelBase panelBase = null;

        if (string.IsNullOrEmpty(panelName))
        {
            Debuger.LogError("ShowPanel panelName:" + panelName);
            return;
        }
        
        // Opening any panel in the main city first calls PlayerForceDaiji on the role manager.
        if (LevelLogicManage.instance.IsMainCity()) // 只有主城需要出来
        {
            MainThread.instance.roleManager.PlayerForceDaiji();
        }

        // 重复点击只刷新界面
        if (panelCacheList != null && panelCacheList.TryGetValue(panelName, out panelBase))
        {
            // A null value (failed load) falls through to the return, so no reload is tried.
            if (panelBase != null)
            { 
                // A hidden panel that is not playing its close animation is shown again with the
                // new parms, and its back-link is updated after it appears.
                if (!panelBase.isshowing && !panelBase.isAniClosing)
                {
                  
                    StartCoroutine(panelBase.ShowPanel(parms, immediate,
                        () =>
                        {
                            if (shouldUpdate)
                            {
                                panelBase.SetLastPanel(lastType, lastParms);
                            }
                            if (mainCityAgent != null && mainCityAgent.lastPanel != null && GetActivePanelCnt() > 1)
                            {
                                mainCityAgent.lastPanel.HideMissionHandTips();
                            }
                        }
                        ));
                }
                else
                {
                    // A panel that is visible or still closing only gets its data refreshed.
                    panelBase.UpdatePanel(parms);
                }
            }
            return;
        }
        
        // The new panel is not counted yet, so a count of 1 here matches the count above 1 that
        // the cached path checks after its panel has shown.
        if (mainCityAgent != null && mainCityAgent.lastPanel != null && GetActivePanelCnt() == 1)
        {
            mainCityAgent.lastPanel.HideMissionHandTips();
        }
        // Runs on MainThread, so the load continues even if this manager's coroutines are stopped.
        MainThread.instance.StartCoroutine(ShowPanelAsync(panelName, parms, lastType, lastParms, shouldUpdate, immediate, true));
    }

    /// <summary>
    /// parms：共外部面板数据 immediate：立刻出现
    /// </summary>
    public void ShowPanel(string panelName, object parms = null, bool immediate = false)
    {
        // Always records a back-link (shouldUpdate true) with lastType NONE.
        ShowPanel(panelName, parms, UIPanelName.PanelNameType.NONE, null, true, immediate);
    }

    /// <summary>
    /// Resolves the enum to a panel name through UIPanelName and forwards it.
    /// </summary>
    public void ShowPanel(UIPanelName.PanelNameType type, object parms, UIPanelName.PanelNameType lastType, object lastParms = null, bool shouldUpdate = true, bool immediate = false)
    {
        string panelname = UIPanelName.GetPanelName(type);
        ShowPanel(panelname, parms, lastType, lastParms, shouldUpdate, immediate);
    }

    /// <summary>
    /// parms：共外部面板数据 immediate：立刻出现
    /// </summary>
    public void ShowPanel(UIPanelName.PanelNameType type, object parms = null, bool immediate = false)
    {
        // Same as the string overload: shouldUpdate true and no previous panel.
        string panelname = UIPanelName.GetPanelName(type);
        ShowPanel(panelname, parms, immediate);
    }
    //关闭面板
    public void ClosePanel(string panelName)
    {
        // Does nothing for names not in the cache. A cached null entry is not checked here.
        if (panelCacheList.ContainsKey(panelName))
        {
            panelCacheList[panelName].ClosePanel();
        }
    }

    /// <summary>
    /// 立刻关闭面板
    /// </summary>
    public void ClosePanelImmediate(string panelName)
    {
        // The immediate close is skipped when the panel is not cached, already inactive, or
        // IsHandleing reports it busy.
        UIPanelBase pan;
        if (!panelCacheList.TryGetValue(panelName, out pan))
        {
            return;
        }
        if (!pan.gameObject.activeSelf)
        {
            return;
        }
        if (pan.IsHandleing())
        {
            return;
        }
        pan.ClosePanelImmediate();
    }


    #region 在这里写各个面板的访问接口
    //获取所有面板
    public Dictionary<string, UIPanelBase> GetAllPanelCache()
    {
        return panelCacheList;
    }

    /// <summary>
    /// Active panels, excluding the main city, the UIItemTips1 to UIItemTips6 panels,
    /// SoulInformation and UIMissionPanelNew.
    /// </summary>
    public List<UIPanelBase> GetActivePanelList()
    {
        List<UIPanelBase> result = new List<UIPanelBase>();
        foreach (var item in panelCacheList.Values)
        {
            if (item.gameObject.activeSelf && !(item is UIPanelMainCity) && !(item is UIItemTips1) && !(item is UIItemTips2) && !(item is UIItemTips3) && !(item is UIItemTips4) && !(item is UIItemTips5) && !(item is UIItemTips6) && !(item is SoulInformation) && !(item is UIMissionPanelNew))
            {
                result.Add(item);
            }
        }
        return result;
    }
    /// <summary>
    /// Active panels other than the main city. Safe to call before Start because it checks for a
    /// missing cache.
    /// </summary>
    public List<UIPanelBase> GetActivePanelListOther()
    {
        List<UIPanelBase> result = new List<UIPanelBase>();
        // The cache is created in Start, so callers earlier than that get an empty list.
        if(panelCacheList == null)
        {
            return result;
        }
        foreach (var item in panelCacheList.Values)
        {
            if (item.gameObject.activeSelf && !(item is UIPanelMainCity))
            {
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// 包括主界面面板
    /// </summary>
    public List<UIPanelBase> GetActivePanelListAll()
    {
        List<UIPanelBase> result = new List<UIPanelBase>();
        foreach (var item in panelCacheList.Values)
        {
            if (item.gameObject.activeSelf)
            {
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// 是否只有一个主城界面显示
    /// </summary>
    public bool IsOnlyMainCityPanelActive()
    {
        // True only when exactly one panel is active and it is the main city.
        List<UIPanelBase> result = GetActivePanelListAll();
        return result != null && result.Count == 1 && result[0] is UIPanelMainCity;
    }

    //关闭所有面板
    public void CloseAllPanel()
    {
        // Starts the normal (animated) close on every cached panel, the main city included.
        foreach (var item in panelCacheList.Keys)
        {
            panelCacheList[item].ClosePanel();
        }
    }


    //释放没显示的界面
    public void DisposeNoShowPanel()
    {
        // Keys are collected and removed after the loop, because removing from a Dictionary while
        // enumerating it throws.
        List<string> removeList = new List<string>();
        foreach (var item in panelCacheList)
        {
            // Null entries from failed loads are dropped, which lets those panels be loaded again.
            if (item.Value == null)
            {
                removeList.Add(item.Key);
                continue;
            }
            // Uses activeInHierarchy, so a panel under an inactive parent counts as hidden. The
            // main city is never released.
            if (!item.Value.gameObject.activeInHierarchy)
            {
                if (item.Value is UIPanelMainCity)
                {
                    continue;
                }
                item.Value.Dispose();
                Destroy(item.Value.gameObject);
                removeList.Add(item.Key);
            }
        }
        // Cache removal happens only after the loop for the same reason as above.
        foreach (var item in removeList)
        {
            panelCacheList.Remove(item);
        }
    }

    //销毁所有界面
    public void DestroyAllPanel()
    {
        // Disposes and destroys every real panel and empties the cache, null entries included,
        // without the HUD cleanup DisposeAllPanel does.
        List<string> removeList = new List<string>();
        foreach (var item in panelCacheList)
        {
            if (item.Value == null)
            {
                continue;
            }
            item.Value.Dispose();
            Destroy(item.Value.gameObject);
        }
        panelCacheList.Clear();
    }

    /// <summary>
    /// 隐藏所有界面
    /// </summary>
    public void HideAllPanel()
    {
        // Hides every cached panel without destroying it, then clears the HUD hide state.
        foreach (var item in panelCacheList)
        {
            if (item.Value == null)
            {
                continue;
            }
            item.Value.ClosePanelImmediate();
        }
        // Runs after the panels close so the HUD state is reset last.
        HUDRoot.ClearHide();
    }

    //销毁所有界面
    public void DisposeAllPanel()
    {
        // Like DestroyAllPanel, but removes keys one by one and resets the HUD hide state
        // afterwards.
        List<string> removeList = new List<string>();
        foreach (var item in panelCacheList)
        {
            if (item.Value == null)
            {
                removeList.Add(item.Key);
                continue;
            }
            item.Value.Dispose();
            Destroy(item.Value.gameObject);
            removeList.Add(item.Key);
        }
        foreach (var item in removeList)
        {
            panelCacheList.Remove(item);
        }
        HUDRoot.ClearHide();
    }


    /// <summary>
    /// Destroys the given panel and removes the first cache entry that holds it.
    /// </summary>
    public void DisposePanel(UIPanelBase panel)
    {
        panel.Dispose();
        Destroy(panel.gameObject);
        // The break right after Remove keeps the loop from advancing an enumerator the removal has
        // invalidated.
        foreach (var item in panelCacheList)
        {
            if (item.Value == panel)
            {
                panelCacheList.Remove(item.Key);
                break;
            }
        }
    }

    //获取面板
    public UIPanelBase GetPanel(UIPanelName.PanelNameType type)
    {
        string panelName = UIPanelName.GetPanelName(type);
        return GetPanel(panelName);
    }


    /// <summary>
    /// Returns null both for unknown names and for names cached as null after a failed load.
    /// </summary>
    public UIPanelBase GetPanel(string panelName)
    {
        UIPanelBase panelBase = null;

        if (panelCacheList.TryGetValue(panelName, out panelBase))
        {
            return panelBase;
        }
        return null;
    }

    /// <summary>
    /// Counts active panels, the main city included, and skips null entries and destroyed objects.
    /// </summary>
    public int GetActivePanelCnt()
    {
        if(panelCacheList.Count == 0)
        {
            return 0;
        }
        int totalCnt = 0;
        foreach(var item in panelCacheList)
        {
            // A destroyed Unity object compares equal to null here, so destroyed panels are not
            // counted.
            if(item.Value != null && item.Value.gameObject != null && item.Value.gameObject.activeSelf)
            {
                totalCnt++;
            }
        }
        return totalCnt;
    
    }

    /// <summary>
    /// Closes active panels other than the main city, animated or immediate.
    /// </summary>
    public void CloseAllPanelExceptMain(bool immediate = false)
    {
        if (panelCacheList.Count == 0)
        {
            return;
        }
        foreach (var item in panelCacheList.Values)
        {
            if (item != null && item.gameObject != null)
            {
                if (item is UIPanelMainCity)
                {
                    continue;
                }
                // Panels with depth above 99 stay open: depth 100 is skipped, depth 99 is closed.
                if (item.current_depth > 99)
                {
                    continue;
                }
                if (item.gameObject.activeSelf)
                {
                    if (immediate)
                    {
                        item.ClosePanelImmediate();
                    }
                    else
                    {
                        item.ClosePanel();
                    }

                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Adds a UIWidget if the panel root has none, then anchors it to this manager's object with
    /// zero offsets, so the panel fills the UI root.
    /// </summary>
    private void SetWidgetAnchors(GameObject obj)
    {
        UIWidget widget = obj.GetComponent<UIWidget>();
        if (widget == null)
        {
            widget = obj.AddComponent<UIWidget>();
        }

        // Zero offsets on all four sides make the panel's edges match the root's.
        widget.SetAnchor(gameObject, 0, 0, 0, 0);
    }


    //设置等待状态
    public void SetWaiting(bool state)
    {
        // Shows or hides the waiting panel.
        wairtingPanel.SetActive(state);
    }


    /// <summary>
    /// Sprite names that get the press-scale animation, and names excluded from it. Both sets are
    /// built lazily on the first button processed.
    /// </summary>
    HashSet<string> mComBtnNames;
    HashSet<string> mComBtnNamesIngore;
    /// <summary>
    /// 为每一个界面中的按钮挂上相关的响应
    /// </summary>
    void AttachButtonHandle(UIPanelBase panel)
    {
        // Runs once per new panel instance. Each UIButton under it gets one click sound chosen by
        // its normal sprite, and some also get the scale animation.
        UIHelper.DoAllChild<UIButton>(panel.transform, btn =>
            {
                // Two sprite names get the confirm sound, two the close sound, and every other
                // button the normal sound.
                if (btn.normalSprite == "ui_denglu_anniu01" || btn.normalSprite == "ui_tongyong_anniu01")
                {
                    EventDelegate.Add(btn.onClick, PlayConfirmSnd);
                }
                else if (btn.normalSprite == "ui_tongyong_close01" || btn.normalSprite == "ui_tongyong_close02")
                {
                    EventDelegate.Add(btn.onClick, PlayCloseSnd);
                }
                else
                {
                    EventDelegate.Add(btn.onClick, PlayNormalSnd);
                }

                // Both sets are created together, so checking one covers the other.
                if (mComBtnNames == null)
                {
                    mComBtnNames = new HashSet<string>(new string[] {"ui_button_anniu01","ui_button_anniu02","ui_button_anniu03"
                        ,"ui_button_anniu201","ui_button_anniu202"
                        ,"ui_button_fanhui01","ui_button_jiantou","ui_button_jiantou2","ui_button_fanhui02","ui_button_guanbi01","ui_button_guanbi02"
                        ,"ui_button_red","ui_button_red2","ui_button_jia","ui_button_jia2","ui_button_jian","ui_button_jian1","ui_tongyong_help01","ui_tongyong_help02"
                        ,"ui_button_zianniu01", "ui_button_zianniu02", "ui_button_zianniu03", "ui_button_zianniu04"
                        ,"ui_zhujiemian_chaoshenzhilu","ui_zhujiemian_zhanzhenxueyuan","ui_button_jiantou"});
                    mComBtnNamesIngore = new HashSet<string>(new string[] { "ui_main_touxiangdi01","ui_main_touxiangdi02","ui_main_yuan01" });
                }
                // The ignore set is checked first, so "ui_main_touxiangdi01" gets no animation
                // even though it starts with "ui_main_".
                if (!string.IsNullOrEmpty(btn.normalSprite) && !mComBtnNamesIngore.Contains(btn.normalSprite))
                {
                    // A sprite qualifies when it is in the set or starts with "ui_main_".
                    if (mComBtnNames.Contains(btn.normalSprite) || btn.normalSprite.StartsWith("ui_main_"))
                    {
                        {
                            EventDelegate.Add(btn.onChangeState, PlayBtnAni);
                        }
                    }
                }
            });
    }

    /// <summary>
    /// Adds the background effect only to panels that use the standard open animation and have a
    /// "frame/background/background" child.
    /// </summary>
    void AttachBkFx(UIPanelBase panel)
    {
        if(panel.openAniName != "panel_ani_open") // 不是标准打开动画
        {
            return;
        }
        Transform tranBk = panel.transform.Find("frame/background/background");
        if(tranBk == null) //不是标准UI
        {
            return;
        }
        UIHelper.PlayerEffect(tranBk.gameObject, "fx_ui_zhaohuanshidating");
    }

    /// <summary>
    /// 控制伸缩按钮效果
    /// </summary>
    void PlayBtnAni()
    {
        // Handlers on onChangeState get no arguments, so the button is read from
        // UIButton.curSetState.
        TweenScale ts = null;
        UIButton btn = UIButton.curSetState;
        switch (btn.state)
        {
            case UIButtonColor.State.Pressed:
                // Pressed scales to 90% over 0.05 s; for example, a normal scale of (1,1,1)
                // becomes (0.9,0.9,0.9). Hover, Normal and Disabled return to the normal scale.
                ts = TweenScale.Begin(btn.gameObject, 0.05f, btn.tweenScaleNormal * 0.9f);
                break;
            case UIButtonColor.State.Hover:
                ts = TweenScale.Begin(btn.gameObject, 0.05f, btn.tweenScaleNormal);
                break;
            case UIButtonColor.State.Normal:
                ts = TweenScale.Begin(btn.gameObject, 0.05f, btn.tweenScaleNormal);
                break;
            case UIButtonColor.State.Disabled:
                ts = TweenScale.Begin(btn.gameObject, 0.05f, btn.tweenScaleNormal);
                break;
        }

        // For buttons flagged changeImmediate, the tween jumps to its target and stops instead of
        // animating.
        if (btn.changeImmediate && ts != null)
        {
            ts.value = ts.to;
            ts.enabled = false;
        }
    }

    /// <summary>
    /// The three click-sound handlers differ only in the UI sound they play.
    /// </summary>
    void PlayConfirmSnd()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_confirm);
    }

    void PlayCloseSnd()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
    }

    void PlayNormalSnd()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
    }


    /// <summary>
    /// 确保界面立刻出现
    /// </summary>
    public static void CheckPlayImmediate(GameObject panel, bool checkMaincityOpen = false)
    {
        // Makes a panel appear without its open animation by playing "panel_ani_no". Only panels
        // with an Animator and "bk", "frame" and "frame/content" children are handled.
        Animator anim = panel.GetComponent<Animator>();
        if (anim == null)
        {
            return;
        }

        Transform tranPanel = panel.transform;
        Transform tranBk = tranPanel.Find("bk");
        Transform tranFrame = tranPanel.Find("frame");
        Transform tranContent = tranPanel.Find("frame/content");

        // Panels missing any of the three children are logged and left unchanged.
        if (tranBk == null || tranFrame == null || tranContent == null)
        {
            Debuger.LogError("不符合规定的结构不能播放");
            return;
        }

        // Rebind resets the Animator to its default pose before the state is forced.
        anim.enabled = true;
        anim.Rebind();

        // The panel is activated after the no-animation state is chosen, so it does not first show
        // a pose from an earlier run.
        anim.Play("panel_ani_no");
        panel.SetActive(true);

        // The animated object can be a child of the panel, so UIPanelBase is also looked for on
        // the parent.
        UIPanelBase panelBase = panel.GetComponent<UIPanelBase>();
        if (panelBase == null)
        {
            panelBase = panel.transform.parent.GetComponent<UIPanelBase>();
        }

        UIPanelMainCity mainCity = instance.mainCityAgent != null ? instance.mainCityAgent.lastPanel : null;
        // Only when asked, and only for the panel on top of the main city: play the main city's
        // open animation and start the background blur.
        if (panelBase != null && mainCity != null && mainCity.IsTop(panelBase) && checkMaincityOpen)
        {
            Animator animMain = mainCity.GetComponent<Animator>();
            animMain.enabled = true;
            animMain.Rebind();
            animMain.updateMode = AnimatorUpdateMode.UnscaledTime;
            animMain.Play("panel_ani_maincity_open");
            if (instance.mainCityAgent != null && instance.mainCityAgent.lastPanel != null)
            {
                instance.mainCityAgent.lastPanel.HideMissionHandTips();
            }
            // The blur needs the current game camera, and is skipped when there is no camera or it
            // is disabled.
            var cam = MainThread.instance != null
                        && MainThread.instance.m_cameraCtrl != null
                        && MainThread.instance.m_cameraCtrl.CurCam != null
                        && !MainThread.instance.m_cameraCtrl.IsDisableCamra()
                            ? MainThread.instance.m_cameraCtrl.CurCam : null;
            if (cam != null)
            {
                var blur = BlurToTexture.Get(cam);
                // A capture already in progress is not restarted. The HUD name and drop-name
                // layers are hidden while the blur is used.
                if (!blur.IsDoing)
                {
                    blur.BeginCapture();
                    List<HUDRoot.HUDLayer> list = new List<HUDRoot.HUDLayer>();
                    list.Add(HUDRoot.HUDLayer.name);
                    list.Add(HUDRoot.HUDLayer.dropName);
                    HUDRoot.HideHUD2(list);
                }
            }
        }
    }

    /// <summary>
    /// 能否播放活跃界面动画
    /// </summary>
    public static bool PlayOpenAni(GameObject panel,string name = "panel_ani_small_open")
    {
        // Returns false, playing nothing, when there is no Animator, the animation name is empty,
        // or the bk, frame and frame/content structure is missing.
        Animator anim = panel.GetComponent<Animator>();
        if (anim == null || string.IsNullOrEmpty(name))
        {
            return false;
        }

        Transform tranPanel = panel.transform;
        Transform tranBk = tranPanel.Find("bk");
        Transform tranFrame = tranPanel.Find("frame");
        Transform tranContent = tranPanel.Find("frame/content");

        if (tranBk == null || tranFrame == null || tranContent == null)
        {
            Debuger.LogError("不符合规定的结构不能播放");
            return false;
        }

        anim.enabled = true;
        anim.Rebind();

        // Unscaled time keeps the animation running while Time.timeScale is 0.
        anim.updateMode = AnimatorUpdateMode.UnscaledTime;
        anim.Play(name);

        UIPanelBase panelBase = panel.GetComponent<UIPanelBase>();
        // When the Animator sits on a child of the panel, a callback is registered through
        // OneHandle.Do that switches the Animator off and sets the alpha of bk, frame and content
        // to 1.
        if (panelBase == null)
        {
            panelBase = panel.transform.parent.GetComponent<UIPanelBase>();
            OneHandle.Do(anim.gameObject, (p) =>
                {
                    Animator anim2 = p as Animator;
                    if (anim2 != null)
                    {
                        anim2.enabled = false;
                    }
                    UIWidget widget;
                    if (tranBk != null)
                    {
                        widget = tranBk.GetComponent<UIWidget>();
                        if (widget != null)
                        {
                            widget.alpha = 1f;
                        }
                    }
                    if (tranFrame != null)
                    {
                        widget = tranFrame.GetComponent<UIWidget>();
                        if (widget != null)
                        {
                            widget.alpha = 1f;
                        }
                    }

                    if (tranContent != null)
                    {
                        widget = tranContent.GetComponent<UIWidget>();
                        if (widget != null)
                        {
                            widget.alpha = 1f;
                        }
                    }
                }, anim);
        }
        
        UIPanelMainCity mainCity = instance.mainCityAgent != null ? instance.mainCityAgent.lastPanel : null;
        // Main-city handling runs only for names ending in "open". The default
        // "panel_ani_small_open" qualifies; a name ending in "close" does not.
        if (panelBase != null && mainCity != null && mainCity.IsTop(panelBase) && name.EndsWith("open"))
        {
            Animator animMain = mainCity.GetComponent<Animator>();

            animMain.enabled = true;
            animMain.Rebind();
            animMain.updateMode = AnimatorUpdateMode.UnscaledTime;
            animMain.Play("panel_ani_maincity_open");
            // The callback disables the main city's Animator and sets alpha to 1 on the opened
            // panel's bk, frame and content widgets, which were captured above.
            OneHandle.Do(animMain.gameObject, (p) =>
                {
                    Animator animMain2 = p as Animator;
                    if (animMain2 != null)
                    {
                        animMain2.enabled = false;
                    }
                    UIWidget widget;
                    if (tranBk != null)
                    {
                        widget = tranBk.GetComponent<UIWidget>();
                        if (widget != null)
                        {
                            widget.alpha = 1f;
                        }
                    }
                    if (tranFrame != null)
                    {
                        widget = tranFrame.GetComponent<UIWidget>();
                        if (widget != null)
                        {
                            widget.alpha = 1f;
                        }
                    }

                    if (tranContent != null)
                    {
                        widget = tranContent.GetComponent<UIWidget>();
                        if (widget != null)
                        {
                            widget.alpha = 1f;
                        }
                    }
                }, animMain);
            if (instance.mainCityAgent != null && instance.mainCityAgent.lastPanel != null)
            {
                instance.mainCityAgent.lastPanel.HideMissionHandTips();
            }
            // Same camera lookup and blur start as in CheckPlayImmediate.
            var cam = MainThread.instance != null
                        && MainThread.instance.m_cameraCtrl != null
                        && MainThread.instance.m_cameraCtrl.CurCam != null
                        && !MainThread.instance.m_cameraCtrl.IsDisableCamra()
                            ? MainThread.instance.m_cameraCtrl.CurCam : null;
            if (cam != null)
            {
                var blur = BlurToTexture.Get(cam);
                if (!blur.IsDoing)
                {
                    blur.BeginCapture();
                    List<HUDRoot.HUDLayer> list = new List<HUDRoot.HUDLayer>();
                    list.Add(HUDRoot.HUDLayer.name);
                    list.Add(HUDRoot.HUDLayer.dropName);
                    HUDRoot.HideHUD2(list);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Runs UI translation over the whole UI root, hidden cached panels included.
    /// </summary>
    public void SearchOpenPanelTranslation()
    {
        UILocalizeInfterface.UITranslation(this.transform);
    }

    /// <summary>
    /// Close listeners. A listener that returns true is removed after it runs, so it acts as
    /// one-shot.
    /// </summary>
    Func<UIPanelBase, bool> onClose;
    public void AddClose(Func<UIPanelBase, bool> a)
    {
        // The first listener is stored directly and later ones are combined into the multicast
        // delegate.
        if(onClose == null)
        {
            onClose = a;
        }
        else
        {
            onClose += a;
        }
    }

    /// <summary>
    /// Calls every listener with the closing panel and removes those that return true.
    /// </summary>
    public void OnClose(UIPanelBase p)
    {
        if(onClose == null)
        {
            return;
        }
        // Iterates over a copy of the invocation list, so removing listeners inside the loop does
        // not affect which ones are called this time.
        var list = onClose.GetInvocationList();
        var ll = new List<Delegate>(list);
        foreach (var i in ll)
        {
            // Each delegate is called on its own, so every return value is seen, not just the last
            // one as with a multicast call.
            bool del = ((Func<UIPanelBase, bool>)i)(p);
            if(del)
            {
                onClose -= ((Func<UIPanelBase, bool>)i);
            }
        }
    }

    /// <summary>
    /// One-shot Z offset state written by SetOffsetZ and read, then cleared, by ShowPanelAsync.
    /// </summary>
    bool mIsOffsetPanelZ;
    float mOffsetPanelZ;
}
