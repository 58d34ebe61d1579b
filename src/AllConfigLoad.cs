/*
 * Loads every game configuration table by running a fixed, ordered list of loader delegates, and
 * reports progress through the ASyncOperation fields. The constructor publishes the static
 * instance and creates the config object and the role, item, room, skill and buff managers. It
 * then registers the loaders in InitReg, and many of them are instance methods bound to those
 * objects. Init and ReInit hand Start over through BeginLoad, while TestLoadCfg calls Start
 * directly on the calling thread. Start calls the loaders in registration order, logs and skips
 * any that throw, and finally marks the operation done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PackTool;
using Csv;

/// <summary>
/// 初始化游戏配置
/// </summary>
public class AllConfigLoad : ASyncOperation
{
	/// <summary>
	/// Holds one registered loader; Start calls initAction with no arguments.
	/// </summary>
	public class InitInfo
	{
		public Action initAction;
	}

	/// <summary>
	/// Loaders in the order Start runs them; InitReg clears it before adding, so rebuilding the
	/// list never duplicates entries.
	/// </summary>
	List<InitInfo> initList = new List<InitInfo>();

	/// <summary>
	/// Assigned by the constructor, so it points at the most recently constructed loader, including
	/// one built by TestLoadCfg.
	/// </summary>
	public static AllConfigLoad instance
	{
		get;
		protected set;
	}

	public Config config
	{
		get;
		protected set;
	}

	public RoleManager roleManager
	{
		get;
		protected set;
	}

	public ItemManager itemManager
	{
		get;
		protected set;
	}

	public RoomManager roomManager
	{
		get;
		protected set;
	}

	public SkillManager skillManager
	{
		get;
		protected set;
	}

	public BuffManager buffManager
	{
		get;
		protected set;
	}

	/// <summary>
	/// Starts loading only on the first call; later calls neither restart the load nor wait, so
	/// callers poll instance.isDone afterwards.
	/// </summary>
	public static void Init()
	{
		if (instance == null)
		{
			new AllConfigLoad ();
			instance.BeginLoad ();
		}
	}

	/// <summary>
	/// Unlike Init, reruns the whole list even when an instance exists. It reuses the same config
	/// and manager objects and the delegates already bound to them, since InitReg is not called
	/// again.
	/// </summary>
	public static void ReInit()
	{
		if (instance == null)
		{
			instance = new AllConfigLoad ();
		}
		instance.BeginLoad ();	
	}

	/// <summary>
	/// Text data is initialized first, then a fresh instance is built, so InitReg runs once in the
	/// constructor and again here, rebuilding the same list. Start then runs directly, without
	/// BeginLoad resetting isDone.
	/// </summary>
	public static void TestLoadCfg()
	{
		TextLoad.Init ();
		AllConfigLoad all = new AllConfigLoad();
		all.InitReg ();
		all.Start ();
	}

	AllConfigLoad()
	{
		instance = this;
		// The config and managers must exist before InitReg runs, because registering an instance
		// method such as config.InitEtc captures its receiver at that moment.
		config = new Config ();
		roleManager = new RoleManager ();
		itemManager = new ItemManager ();
		roomManager = new RoomManager ();
		skillManager = new SkillManager ();
		buffManager = new BuffManager ();

		InitReg ();
	}
	
	/// <summary>
	/// Resets isDone before Start is handed off, so a caller polling right after ReInit does not
	/// see the previous run's completed state.
	/// </summary>
	void BeginLoad()
	{
		this.isDone = false;
		MagicThread.StartBackground (Start); 
	}
	/// <summary>
	/// Start runs loaders strictly in the order added, so a loader that reads another table's data
	/// must be registered after it. Receiver expressions such as ComLanguage.instance,
	/// config.qteConfig, RoleAIManage.instance and RoleHatred.Data are evaluated here, when each
	/// delegate is created. If one is null, the failure is raised inside the constructor rather
	/// than inside Start's try/catch.
	/// </summary>
	void InitReg()
	{
		initList.Clear ();
		AddToExecuteList (ComLanguage.instance.Init);
		// 其他配置
		AddToExecuteList (config.InitEtc);
		AddToExecuteList (NetPassword.Init);
		AddToExecuteList (RoleDropPrototype.Init);
		AddToExecuteList (AttributeDefineLoad.Init);//属性定义
		// Registered after the attribute definitions two lines above, so that loader has already
		// run when this one starts.
		AddToExecuteList (config.InitAttributes);
		AddToExecuteList (config.InitCapacityRatio);

		AddToExecuteList (AttributeAllotParam.LoadConfig);
		AddToExecuteList (AttributeLevelParam.LoadConfig);
		AddToExecuteList (AttributeWorthParam.LoadConfig);

		AddToExecuteList (ConfigMgr.Instance.Init);
		AddToExecuteList (GameNoticeConfig.Init);
		AddToExecuteList (UISelectPlayerConfig.LoadTable);
		AddToExecuteList (ConfigBattle.Init);
		AddToExecuteList (ConfigBattleLocal.Init);
		AddToExecuteList (MapNodePrototype.Init);
		AddToExecuteList (MapLevelInfo.Init);
		AddToExecuteList (EventDefine.Load);

		// Buff系统
		AddToExecuteList (buffManager.InitBuffData);
		AddToExecuteList (buffManager.InitBuffTypeData);
		AddToExecuteList (buffManager.InitBuffEffectData);

		AddToExecuteList (skillManager.InitSkillEvent);
		AddToExecuteList (skillManager.InitDamageEffect);
		AddToExecuteList (skillManager.InitSkillUFO);

		AddToExecuteList (skillManager.InitSkillInput);
		AddToExecuteList (skillManager.InitSkill);
		AddToExecuteList (TeamSkillPrototype.Init);

		
		AddToExecuteList (RolePrototype.Init);
		AddToExecuteList (SceneLogic.Init);
		AddToExecuteList (PlotTable.Init);
		AddToExecuteList (TalkTable.Init);
		AddToExecuteList (OtherTalkTable.Init);
		AddToExecuteList (PlotEventMgr.InitTable);
		AddToExecuteList (GuideTable.Init);
		AddToExecuteList (CartoonTable.Init);
		AddToExecuteList (JALVIVO.CartoonConfig.Init);
        AddToExecuteList(GameModuleConfig.Init);
		AddToExecuteList (UIGuideConfig.Init);
		AddToExecuteList (CityNpcConfig.Init);

        AddToExecuteList(SndManage.Init);
        AddToExecuteList(FashionInfo.Init);
		AddToExecuteList (RuneOpenTable.Init);
		AddToExecuteList (RuneStateInfo.Init);
		AddToExecuteList (QiyuConfig.Init);
		AddToExecuteList (RoomBuyCountConfig.Init);
		AddToExecuteList (LevelConfig.Init);
		AddToExecuteList (MoveAnimPrototype.Init);
		AddToExecuteList (VipConfig.Init);
		AddToExecuteList (RoleEnergyTable.Init);

		AddToExecuteList (ServerCodeMessage.Init);
        AddToExecuteList(ClientCodeMessage.Init);
		AddToExecuteList (ConfigAnimationRateLoad.InitAnimationRate);
		// config.qteConfig is read now and must already be non-null; assigning a new qteConfig
		// later is not seen by this delegate.
		AddToExecuteList (config.qteConfig.InitQteConfig);
        AddToExecuteList(ItemTypeLoad.Load);
		AddToExecuteList (ItemPrototypeLoad.Load);
		AddToExecuteList (ItemSlotLoad.Load);
		AddToExecuteList (ItemEvolveLoad.Load);
		AddToExecuteList (itemManager.InitItemDrop);
		AddToExecuteList (itemManager.InitLoadDropWeight);
		AddToExecuteList (ItemUpgradeLoad.Load);
		AddToExecuteList (itemManager.InitItemPrice);
		AddToExecuteList (itemManager.InitGetway);
		AddToExecuteList (ItemQualityLoad.Load);

		AddToExecuteList(Pub.Init);
		AddToExecuteList(RewardData.Init);

		AddToExecuteList (SkillLevelEventPrototypeNew.CSVLoad);
		AddToExecuteList (SkillTipsSimple.CSVLoad);
        
		AddToExecuteList(RoleAIManage.instance.Load);
		AddToExecuteList (RoleHatred.Data.Load);

		AddToExecuteList (roleManager.InitRoleAttribute);

		AddToExecuteList (roleManager.InitHero);
		AddToExecuteList (ExtraObjectManage.Load);
		AddToExecuteList (SummonerHeadPictrue.Load);

		AddToExecuteList(ActivityDropConfig.LoadTable);

		AddToExecuteList (ScenePathConfig.init);
		AddToExecuteList (SndCGDefine.Init);
		AddToExecuteList (UIGuanQiaProgressText.InitTiShiText);
		AddToExecuteList (UIChannelConfig.Init);
		AddToExecuteList (UIShieldFontConfig.InitChatMessage);
		AddToExecuteList (UIShieldFontConfig.InitNickName);
        AddToExecuteList(QualityBuyTimes.Init);
		AddToExecuteList (HallSiteUnlock.LoadCSV);
		AddToExecuteList (MessageConfig.Init);
		AddToExecuteList (UISignInRewardConfig.Init);
		AddToExecuteList (UIWarStudioConfig.InitConfig);
		AddToExecuteList (UIRuneInfoConfig.InitConfig);
		AddToExecuteList (UIMissionConfigLoad.Init);
		AddToExecuteList (UIMissionConfigLoad.InitDaily);
		AddToExecuteList (CSZLConfigNew.Init);
		AddToExecuteList (RingConfig.Init);
		AddToExecuteList (RingNewConfig.Init);
		AddToExecuteList (MobaConfig.Init);
		AddToExecuteList (GuildSkillConfig.Init);
		AddToExecuteList (HeroStageConfig.Init);
		AddToExecuteList (ShareConfig.Init);
		AddToExecuteList (LMRateCfg.Init);
		AddToExecuteList (UIEquipStrengthenConfigLoad.Init);
		AddToExecuteList (UIEquipForwardConfigLoad.Init);
		AddToExecuteList (UIEquipSuitConfigLoad.Init);
		AddToExecuteList (ItemStrongTotalLoad.Load);
		AddToExecuteList (UIActivityConfig.Init);
		AddToExecuteList (UIShopItemConfigLoad.Init);
		AddToExecuteList (UIShopConfigLoad.Init);
		AddToExecuteList (FailMessageConfig.Init);
		AddToExecuteList (UIWarStudioDifficultyCfg.Init);
		AddToExecuteList (ConfigGameGuild.Init);
		AddToExecuteList (UILittleDragonCfg.Init);
		AddToExecuteList (SeekTreasureRewardConfigLoad.Init);
		AddToExecuteList (SeekRefreshCostConfigLoad.Init);
		AddToExecuteList (SeekConfigLoad.Init);
		AddToExecuteList (ConfigSoul.Init);
		AddToExecuteList (UILittleDragonRuleConfigLoad.Init);
		AddToExecuteList (ItemUseConfigLoad.Init);
		AddToExecuteList (StoreItemTempletConfigLoad.Init);
		AddToExecuteList (PayConfigLoad.Init);       
        AddToExecuteList(VipGiftConfigLoad.Init);
        AddToExecuteList(VipWeekGiftConfigLoad.Init);
		AddToExecuteList (ConfigQitaLoad.Init);
		AddToExecuteList (VipPowerConfigLoad.Init);
		AddToExecuteList (ConfigTeam.Init);
		AddToExecuteList (ConfigBussness.Init);
		AddToExecuteList (ItemHomeConfigLoad.Init);
        AddToExecuteList(DallavikUniSDKConfig.Init);
		AddToExecuteList (RoomLevelFixManage.Init);
		AddToExecuteList (SevenDaysInfo.Init);
		AddToExecuteList (ToStrongerConfig.Init);
		AddToExecuteList (RandomPlayerName.LoadData);
		AddToExecuteList (RulesDesData.Init);
		AddToExecuteList (AgreementData.Init);
		AddToExecuteList (TitileNameInfo.Init);
		AddToExecuteList (MobaRuleConfig.Init);
		AddToExecuteList (RuneInfo.Init);
		AddToExecuteList (UIRuneChainInfo.Init);
		AddToExecuteList (UIArenaGameInfo.Init);
		AddToExecuteList (GWConfig.Init);
		AddToExecuteList (GameRankingConfig.Init);
		AddToExecuteList (GiftBagInfo.Init);
		AddToExecuteList (IosReviewConfigLoad.Init);
		AddToExecuteList (AllianceSuffixConfigLoad.Init);
		AddToExecuteList (SuoYaoTaConfig.Init);
		AddToExecuteList (UIEquipAwakenAttriConfigLoad.Init);
		AddToExecuteList (UIEquipAwakenConfigValueLoad.Init);
		AddToExecuteList (UIEquipAwakenQualityDataConfigLoad.Init);
		AddToExecuteList (UIEquipAwakenTypeConfigLoad.Init);
		AddToExecuteList (UIEquipAwakenUpLevelConfigLoad.Init);
		AddToExecuteList (UIItemComposeConfigLoad.Init);
		AddToExecuteList (SpringFestivalInfo.Init);
		AddToExecuteList (SpringDropConfig.Init);
		AddToExecuteList (uiCrossFightInfo.Init);
		AddToExecuteList (MysteryTemplateConfigLoad.Init);
        AddToExecuteList(UIOffineRecoveryConfigLoad.Init);

        AddToExecuteList(iOSPushManager.LoadConfig);
        AddToExecuteList(MailConfig.ConfigLoad);
        // Registered last; MainSceneLoad reads UISpriteDataLoad.AtlasList only after this whole
        // list has finished.
        AddToExecuteList(UISpriteDataLoad.Init);
	}

	void Start()
    {
        // Progress before loader i is 0.9 * i / count. With 200 loaders, the one at i = 99 reports
        // 0.4455 and the last one 0.8955, before progress jumps to 1 at the end. An empty list
        // skips the loop, so the infinite step is never used.
        float _progress = 0.9f * (1.0f / initList.Count);
        for (int i = 0; i < initList.Count; i++)
        {
            progress = _progress * i;
            // A throwing loader is logged with its message and exception, and the loop moves on.
            // isDone therefore becomes true even when some tables failed, and callers cannot tell
            // from isDone alone.
            try
            {
                initList[i].initAction();
            }
            catch (Exception e)
            {
                Debuger.LogError(" Error:" + e.Message);
                Debuger.LogException(e);
            }
        }

        // Set only after every loader has been attempted.
        progress = 1f;
        isDone = true;

		// Runs after isDone is already true, so a poller may continue before this release has
		// happened.
		CsvReader.ReleaseFree ();
	}

	/// <summary>
	/// Wraps the delegate in a new InitInfo and appends it without checking for duplicates, so
	/// adding the same loader twice runs it twice.
	/// </summary>
	void AddToExecuteList(Action initAction)
	{
		InitInfo info = new InitInfo ();
		info.initAction = initAction;
		initList.Add (info);
	}
}
