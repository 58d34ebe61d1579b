/*
 * Connects the war studio screens to the server. The constructor binds module 35 commands 5–8 and
 * module 31 commands 6–10 to handlers, and the Request/Send methods build the matching outgoing
 * packets. Opening the studio runs under a lock: OpenWarStudio sets
 * UIWarStudioManager.isLoadingWarStudioPanel and adds a loading reference, then either asks for
 * the activity list or loads boss prefabs from cached data, and ReleasePanelLock undoes both. Rune
 * replies are parsed into UIWarStudioManager.lastRuneOpInfos and lastRuneBossData, which later
 * handlers and the registered panels read. m_activityFlagList holds the activities with a pending
 * red flag, and the main city icon stays flagged while any remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NetCore;

/// <summary>
/// Not a MonoBehaviour, so it runs its one coroutine through MainThread.instance and reaches panels
/// only through the Register methods.
/// </summary>
public class UIWarStudioAgent
{
    /// <summary>
    /// Set by RegisterRuneInfosPanel. The refresh and buy handlers redraw it only when it is
    /// non-null.
    /// </summary>
    public UIWarStudioRuneInfosPanel runeInfosPanel;
    /// <summary>
    /// Set by RegisterWarStutioPane. The flag methods use it to reach the per-activity items on the
    /// open studio panel.
    /// </summary>
    public UIWarStudioPanel warStutioPanel;

    /// <summary>
    /// 外部是否需要打开战争学院
    /// </summary>
    private bool is_outer_open = false;
    private WarStudioBossType outer_open_boss_type;

    /// <summary>
    /// Activity types whose red flag waits to be drawn. ShowWarStudioFlag adds each type at most
    /// once, HideWarStudioFlag removes it, and SetRedFlagOnOpen replays the list onto the panel
    /// items.
    /// </summary>
    private List<WarStudioBossType> m_activityFlagList = new List<WarStudioBossType>();
    /// <summary>
    /// Click callbacks are added before the sockets. This means
    /// MainThread.instance.nguiManager.mainCityAgent must already exist when the agent is
    /// constructed.
    /// </summary>
    public UIWarStudioAgent()
    {
        RegisterModuleMsg();
        // Module 35 replies. AgreementSocketSend sends on the same module, so command 5 from
        // OpenWarStudio is answered through OnReceiveOpenWarStudioPanel, 7 from
        // SendDifficultyBattle through the battle-entry handler, and 8 from
        // SendDifficultyBattleWin through the result handler.
        RegisterSocket(5, OnReceiveOpenWarStudioPanel);
        RegisterSocket(6, OnReceiveOpenDifficultyPanel);
        RegisterSocket(7, OnReceiveDifficultyChooseEnterBattleScene);
        RegisterSocket(8, OnReceiveDifficultyBossResult);

        // Module 31 rune replies, matching the requests: 6 RequestOpenRunePanel, 7
        // RequestBuyRuneCount, 8 RquestRefreshRuneOp, 9 RequestFightWithPlaceIndex, 10
        // RequestRuneOver.
        RegisterSocketWithModleID(31, 6, OnReceiveRunePanelData);
        RegisterSocketWithModleID(31, 9, OnReceiveRuneFightData);
        RegisterSocketWithModleID(31, 10, OnReceiveRuneResultData);
        RegisterSocketWithModleID(31, 7, OnReceiveRuneBuyCount);
        RegisterSocketWithModleID(31, 8, OnReceiveRuneRefreshOp);
    }
    public void RegisterWarStutioPane(UIWarStudioPanel warStutioPanel)
    {
        this.warStutioPanel = warStutioPanel;
    }
    public void RegisterRuneInfosPanel(UIWarStudioRuneInfosPanel runeInfosPanel)
    {
        this.runeInfosPanel = runeInfosPanel;
    }
    /// <summary>
    /// Fixes the module id to 35. NetDispatcher.RegisterMessage takes the command first and the
    /// module second.
    /// </summary>
    private static void RegisterSocket(int cmdId, NetDispatcher.OnMessage fun)
    {
        NetDispatcher.RegisterMessage(cmdId, 35, fun);
    }

    /// <summary>
    /// The module comes first in this helper's parameters but second in
    /// NetDispatcher.RegisterMessage, so the arguments are swapped on the way through.
    /// </summary>
    private static void RegisterSocketWithModleID(byte modleId, int cmdId, NetDispatcher.OnMessage fun)
    {
        NetDispatcher.RegisterMessage(cmdId, modleId, fun);
    }


    /// <summary>
    /// Clearing currentStudioData makes the next OpenWarStudio fetch the list again with command 5.
    /// The lock is released only if a load is in progress, which keeps LoadingMgr's AddRef and
    /// SubRef calls balanced.
    /// </summary>
    public void Reset()
    {
        m_activityFlagList.Clear();
        UIWarStudioManager.Instance.currentStudioData = null;
        if (UIWarStudioManager.isLoadingWarStudioPanel)
        {
            ReleasePanelLock();
        }
    }

    /// <summary>
    /// Any nonzero code sends the player straight back to the main city. On success the content's
    /// barrierResult is handed to levelAgent for the reward display.
    /// </summary>
    void OnReceiveDifficultyBossResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0)
        {
            MainThread.instance.ChangeZhucheng();
            return;
        }

        JSONObject content = packet.jsonObj.getJSONObject("content");
        NGUIManager.instance.levelAgent.ImplRecriveReward(content.getJSONObject("barrierResult"));
    }

    /// <summary>
    /// Replaces the whole cached rune list with the server's refreshed one. It does nothing when
    /// the code is nonzero.
    /// </summary>
    void OnReceiveRuneRefreshOp(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            UIWarStudioManager.lastRuneOpInfos = ParseRuneOpDatas(content);
            if (runeInfosPanel != null)
            {
                runeInfosPanel.UpdatePanel(UIWarStudioManager.lastRuneOpInfos);
            }
        }
    }


    /// <summary>
    /// The content is a bare boolean. Only true changes state, and it adjusts the cached counters
    /// locally instead of reparsing. Example: 2 left and 1 bought become 3 left and 2 bought. This
    /// relies on lastRuneOpInfos having been filled by an earlier panel or refresh reply.
    /// </summary>
    void OnReceiveRuneBuyCount(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            bool value = packet.jsonObj.getBoolean("content");
            if (value == true)
            {
                string msg =ClientCodeMessage.GetText("warstudio_rune_buy_add_one");
                MainThread.instance.nguiManager.hintPanel.ShowHint(msg);
                UIWarStudioManager.lastRuneOpInfos.leftCount++;
                UIWarStudioManager.lastRuneOpInfos.haveBuyNum++;
                if (runeInfosPanel != null)
                {
                    runeInfosPanel.UpdateLeftCount();
                }
            }
        }
    }

    /// <summary>
    /// Handles the end of a rune fight. On success it refreshes the cached list from fuWenRobVO and
    /// may build a reward item. The score screen is opened for both a win and a loss. A nonzero
    /// code only schedules a return to the main city after 3 seconds.
    /// </summary>
    void OnReceiveRuneResultData(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            bool success = content.getBoolean("success");
            bool isSponsor=content.getBoolean("convert");
            int stars=content.getInt("star");
            // rewardData stays null on a loss or when itemId is -1. runeId stays empty on a loss
            // but becomes "-1" when a win carries no item, because it is set before the check.
            UIArenaOverRewardItemData rewardData = null;
            string runeId=string.Empty;
            if (success == true)
            {
                JSONObject fuwenRobVO = content.getJSONObject("fuWenRobVO");
                //变更成最新的信息
                UIWarStudioManager.lastRuneOpInfos = ParseRuneOpDatas(fuwenRobVO);

                //解析出奖励----
                JSONObject reward= content.getJSONObject("reward");
                int fwid = reward.getInt("fuWenId");
                int propsId = reward.getInt("itemId");
                runeId = propsId.ToString();
                if (propsId != -1)
                {
                    rewardData = new UIArenaOverRewardItemData();
                    rewardData.index = 0;
                    string path = MainThread.instance.itemManager.GetIconByItemId(propsId.ToString());
                    // The icon path from itemManager may lack an extension, so ".png" is appended
                    // only when it is missing.
                    if (!path.EndsWith(".png")) 
                    {
                        path = string.Format("{0}.png",path);
                    }
                    rewardData.itemIconId =path;
                    rewardData.itemName = MainThread.instance.itemManager.GetItemName(propsId.ToString(), false);
                    // num is read as a string and shown with an x prefix, so "5" displays as "x5".
                    rewardData.itemValue = string.Format("x{0}", reward.getString("num"));
                    rewardData.itemFrameBorderName = ItemQualityLoad.GetPropsframeByItemId(propsId.ToString());
                }
            }
            
            RingScore.Cxt cxt = new RingScore.Cxt();
            cxt.win = success;
            cxt.fight_mode = RingScore.OverScoreFlag.RUNE_FIGHT;
            cxt.over_item_data = rewardData;
            cxt.RuneConvert = isSponsor;
            cxt.RuneStar = stars;
            cxt.runeId = runeId;
            cxt.lefts = GameData.instance.summoner.GetBattleList();
            // lastRuneBossData comes from OnReceiveRuneFightData, so the fight reply must have
            // arrived before the result.
            cxt.rights = UIWarStudioManager.lastRuneBossData.GetBattleList();
            // runeAgent.CheckShow receives JumpToMainCity as its continuation. When it returns
            // true the jump is left to it; otherwise the jump happens right away.
            cxt.onEnd = delegate()
            {
                if (MainThread.instance.nguiManager.runeAgent.CheckShow(JumpToMainCity, true))
                {
                    return;
                }
                JumpToMainCity();
            };
            (LevelLogicManage.instance.m_curlogic as LevelLogicBossRune).CloseUI();
            // The rune level's UI is closed first so that only the score screen remains.
            RingScore.Open(cxt);
        }
        else
        {
            MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3);
        }
    }

    /// <summary>
    /// Skipped when the player is already in the main city or a room change is under way, which
    /// avoids starting a second scene change.
    /// </summary>
    void JumpToMainCity()
    {
        if (MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
        {
            Debuger.LogError("回城中，不弹出界面");
            return;
        }
        MainThread.instance.ChangeZhucheng();
    }

    /// <summary>
    /// Returns null for null input. countLimit becomes maxCount and count becomes leftCount. Each
    /// fightInfoUnit entry becomes one UIRuneOpItemData whose index is its position in the array,
    /// so an empty array gives an empty opItemDatas list.
    /// </summary>
    UIWarStudioRuneInfosData ParseRuneOpDatas(JSONObject json)
    {
        if (json == null) return null;
        UIWarStudioRuneInfosData runeInfosData = new UIWarStudioRuneInfosData();
        int buyLimit = json.getInt("buyLimit");
        int count = json.getInt("count");
        int countLimit = json.getInt("countLimit");
        int haveBuyNum = json.getInt("haveBuyNum");
        bool isOpen = json.getBoolean("open");
        int refEnemyTime = json.getInt("refEnemyTime");

        string refPriceId=json.getString("refPriceId");

        runeInfosData.buyLimit = buyLimit;
        runeInfosData.haveBuyNum = haveBuyNum;
        runeInfosData.maxCount = countLimit;
        runeInfosData.leftCount = count;
        runeInfosData.refPriceId = refPriceId;

        JSONArray array = json.getJSONArray("fightInfoUnit");
        int range = array.Count();
        JSONObject unitJson = null;
        JSONObject enemyJson = null;
        JSONObject rewardJson = null;

        for (int i = 0; i < range; i++)
        {

            UIRuneOpItemData itemData = new UIRuneOpItemData();
            unitJson = array.getJSONObject(i);
            enemyJson = unitJson.getJSONObject("enemy");

            int enemyFight = enemyJson.getInt("fight");
            int enemyFrationCount = enemyJson.getInt("fraction");
            int enemyFractionType = enemyJson.getInt("fractionType");
            string enemyIconId = enemyJson.getString("iconId");
            long enemyId = enemyJson.getLong("id");
            int enemyLevel = enemyJson.getInt("level");
            string enemyName = enemyJson.getString("name");
            int enemyPhaseRankId = enemyJson.getInt("phaseRankId");
            int enemyRank = enemyJson.getInt("rank");
            int enemyType = enemyJson.getInt("type");

            JSONArray heroInfoArray = enemyJson.getJSONArray("heroInfos");
            int heroInfoRange = heroInfoArray.Count();
            // Each hero in the enemy team adds one tip entry. Its icon comes from the
            // RolePrototype of heroId.
            for (int m = 0; m < heroInfoRange; m++)
            {
                RuneTipInfo info = new RuneTipInfo();
                JSONObject heroInfoJson = heroInfoArray.getJSONObject(m);
                info.fightValue = heroInfoJson.getString("fight");
                info.heroId = heroInfoJson.getString("heroId");
                RolePrototype prototype = RolePrototype.Get(info.heroId);
                info.imageName = prototype.icon;

                itemData.tipDatas.Add(info);

                bool major = heroInfoJson.getBoolean("major");
            }

            rewardJson = unitJson.getJSONObject("reward");
            int rewardFuWenId = rewardJson.getInt("fuWenId");
            int rewardItemId = rewardJson.getInt("itemId");
            int rewardNum = rewardJson.getInt("num");

            itemData.opSummonerIcon = SummonerHeadPictrue.GetHeadPictureName(enemyIconId);
            itemData.index = i;
            itemData.opSummonerFight = enemyFight.ToString();
            itemData.opSummonerId = enemyId;
            itemData.opSummonerLevel = enemyLevel.ToString();
            itemData.opSummonerName = enemyName;

            // An itemId of -1 means there is no item, and the item fields are then left untouched.
            // rewardNum is filled either way.
            if (rewardItemId != -1)
            {
                itemData.isItemReward = true;
                itemData.isClipReward = false;
                itemData.itemId=rewardItemId.ToString();
                itemData.rewardIcon = UIWarStudioConfig.GetItemTextureName(rewardItemId);
                itemData.frameBorderName =ItemQualityLoad.GetPropsframeByItemId(rewardItemId.ToString());
                Debug.Log("frame Boreder NAME :" + itemData.frameBorderName);
                itemData.rewardName = MainThread.instance.itemManager.GetItemName(rewardItemId.ToString(), false);
            }

            itemData.rewardNum = rewardNum.ToString();

            runeInfosData.opItemDatas.Add(itemData);
        }

        // myFightNum is the local team capacity, not a value from the JSON.
        runeInfosData.myFightNum = GameData.instance.summoner.GetTeamCapacity().ToString();
        return runeInfosData;
    }

    /// <summary>
    /// Stores the parsed boss in lastRuneBossData, which RequestRuneOver and the result handler
    /// read later. It then builds both teams' RoleData in battle-list order and opens RingStart.
    /// The callback loads the fight scene.
    /// </summary>
    void OnReceiveRuneFightData(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            UIWarStudioManager.lastRuneBossData = SummonerDataParse.ParseBattle(content);
            SummonerData selfData =GameData.instance.summoner;
            List<RoleData> lefts = new List<RoleData>();
            List<RoleData> rights = new List<RoleData>();
            List<string> battleData_lefts = selfData.GetBattleList();
            foreach (string zuobiao in battleData_lefts)
            {
                lefts.Add(selfData.GetRoleData(zuobiao));
            }

            List<string> battleData_rights = UIWarStudioManager.lastRuneBossData.GetBattleList();
            foreach (string zuobiao in battleData_rights)
            {
                RoleData deafultData = UIWarStudioManager.lastRuneBossData.GetRoleData(zuobiao);

                rights.Add(UIWarStudioManager.lastRuneBossData.GetRoleData(zuobiao));
            }
            RingStart.Open(lefts, rights, 3, () =>
           {
               MainThread.instance.ChangeLevel("jingjichang_taem");
               return;
           }
            );
        }
    }

    /// <summary>
    /// Caches the parsed list and shows the rune panel with it. The NGUI z offset is set to -500
    /// just before the panel is shown.
    /// </summary>
    void OnReceiveRunePanelData(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            UIWarStudioManager.lastRuneOpInfos = ParseRuneOpDatas(content);
            MainThread.instance.nguiManager.SetOffsetZ(true, -500);
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_RUNE_OP_INFOS_PANEL, UIWarStudioManager.lastRuneOpInfos, false);
        }
    }

    /// <summary>
    /// The warStudio icon opens the main panel. The seven mode icons below go through
    /// TaskOpenWarStudioPanel with their boss type.
    /// </summary>
    void RegisterModuleMsg()
    {
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.warStudio,
            OpenMainPanel
            );
        // The modes inside the war studio open from their own icons as their go-to links open them.
        UIMainCityAgent mainCity = MainThread.instance.nguiManager.mainCityAgent;
        mainCity.AddClickCallback(SystemManager.SystemEnum.goldLevel1, () => TaskOpenWarStudioPanel(WarStudioBossType.GoldBoss));
        mainCity.AddClickCallback(SystemManager.SystemEnum.smallDragon, () => TaskOpenWarStudioPanel(WarStudioBossType.SmallDragonBoss));
        mainCity.AddClickCallback(SystemManager.SystemEnum.searchTreasure, () => TaskOpenWarStudioPanel(WarStudioBossType.TreasureHunt));
        mainCity.AddClickCallback(SystemManager.SystemEnum.runeRob, () => TaskOpenWarStudioPanel(WarStudioBossType.RuneBoss));
        mainCity.AddClickCallback(SystemManager.SystemEnum.chaoShenZhiLu, () => TaskOpenWarStudioPanel(WarStudioBossType.ChaoShenZhiLu));
        mainCity.AddClickCallback(SystemManager.SystemEnum.teamLevel, () => TaskOpenWarStudioPanel(WarStudioBossType.TeamWork));
        mainCity.AddClickCallback(SystemManager.SystemEnum.SuoYaoTa, () => TaskOpenWarStudioPanel(WarStudioBossType.SuoYaoTa));
    }

    public void OpenMainPanel()
    {
        OpenWarStudio();
    }

    /// <summary>
    /// The early return drops clicks while a load is in progress. Every path that sets the lock
    /// must end in ReleasePanelLock, either from the command 5 reply or from the prefab-loaded
    /// callback.
    /// </summary>
    public void OpenWarStudio()
    {
        if (UIWarStudioManager.isLoadingWarStudioPanel) 
        {
            return;
        }

        LoadingMgr.Instance.AddRef();
        UIWarStudioManager.isLoadingWarStudioPanel = true;//加锁

        if (UIWarStudioManager.Instance.currentStudioData == null)
        {
            // With no cached data this path only asks the server. The reply handler caches the
            // list and releases the lock, but the panel itself is shown only from the cached
            // branch.
            AgreementSocketSend(5, null);
        }
        else
        {
            //对等级进行判断
            UIWarStudioData currentStudioData = UIWarStudioManager.Instance.currentStudioData;
            // This only ever sets isOpen to true. Example: at level 30, activities needing 25 or
            // 30 open, while one needing 35 keeps its server value.
            for (int i = 0; i < currentStudioData.activityItemDatas.Count; i++)
            {
                int playerLvl = (int)GameData.instance.summoner.level;
                if (playerLvl >= currentStudioData.activityItemDatas[i].conditionValue)
                {
                    currentStudioData.activityItemDatas[i].isOpen = true;
                }
            }

            UIWarStudioManager.Instance.BeginLoadBossPrefab(OnWarStudioModelLoaded);
        }
        
        // Requested on both paths, including while the list is still being fetched.
        ActivityDoubleReward.getDoubleRewardData();
    }

    /// <summary>
    /// Builds the studio data from the activities array. Types with no config entry are skipped,
    /// and the server's open flag is copied onto each entry.
    /// </summary>
    void OnReceiveOpenWarStudioPanel(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            JSONArray array = content.getJSONArray("activities");
            int range = array.Count();
            UIWarStudioData studioData = new UIWarStudioData();
            JSONObject itemJson = null;
            for (int i = 0; i < range; i++)
            {
                itemJson = array.getJSONObject(i);
                WarStudioBossType bossType = (WarStudioBossType)itemJson.getInt("activityType");
                bool isOpen = itemJson.getBoolean("open");
                UIWarStudioBossItemData bossItemData = UIWarStudioConfig.GetBossItemDataWithType(bossType);
                if (bossItemData == null)
                {
                    continue;
                }
                bossItemData.isOpen = isOpen;
                studioData.activityItemDatas.Add(bossItemData);
            }

            UIWarStudioManager.Instance.currentStudioData = studioData;
        }
        // Runs whatever the code is, so a failed reply never leaves the lock set.
        ReleasePanelLock();
    }

    /// <summary>
    /// Must pair with the AddRef in OpenWarStudio. Reset checks the flag before calling it for the
    /// same reason.
    /// </summary>
    void ReleasePanelLock()
    {
        UIWarStudioManager.isLoadingWarStudioPanel = false;//解锁
        LoadingMgr.Instance.SubRef();
    }
    //注：此方法会传给UIWarStudioManager.cs进行回调调用
    void OnWarStudioModelLoaded()
    {
        ReleasePanelLock();
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_WAR_STUDIO_PANEL, UIWarStudioManager.Instance.currentStudioData, UIPanelSkipDepthControl.isImmed);
        UIPanelSkipDepthControl.isImmed = false;
    }

    /// <summary>
    /// Each difficulty takes its array position as itemIndex. When openDate gives no days, openDays
    /// are taken from the config for the boss type and difficulty_index.
    /// </summary>
    void OnReceiveOpenDifficultyPanel(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            WarStudioBossType bossType = (WarStudioBossType)content.getInt("activityType");
            WarStudioChooseDifficultyData chooseDifficultyData = new WarStudioChooseDifficultyData();
            JSONArray array = content.getJSONArray("items");

            int range = array.Count();
            JSONObject itemJson = null;
            for (int i = 0; i < range; i++)
            {
                itemJson = array.getJSONObject(i);
                WarStudioDifficultyItemData itemData = new WarStudioDifficultyItemData();
                itemData.bossType = bossType;
                itemData.itemIndex = i;

                itemData.difficulty_index = itemJson.getInt("difficulty");
                itemData.max_fight_count = itemJson.getInt("maxFightCount");
                itemData.left_fight_count = itemJson.getInt("leftFightCount");

                itemData.limitLvL = itemJson.getInt("level");
                itemData.openDate = itemJson.getString("openDate");

                if (!itemData.InitOpenDays())//初始化失败，使用配置表数据
                {
                    UIWarStudioBossDifficultyInfoData itemInfoData = UIWarStudioDifficultyCfg.GetCfgBossDiffData(bossType, itemData.difficulty_index);
                    itemData.openDays = itemInfoData.openDays;
                }
                chooseDifficultyData.difficultyItemDatas.Add(itemData);
            }

            MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_WAR_STUDIO_CHOOSE_DIFFICULTY_PANEL, chooseDifficultyData, false);
        }
    }

    /// <summary>
    /// activityBossData is an object array with the boss type at index 0 and the difficulty at
    /// index 1, and its readers depend on this order. The scene changes only after it is stored.
    /// </summary>
    void OnReceiveDifficultyChooseEnterBattleScene(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            int leftTime = content.getInt("leftTime");
            string sceneId = content.getString("sceneId");
            WarStudioBossType bossType = (WarStudioBossType)content.getInt("activityType");
            int difficutyNum = content.getInt("difficulty");
            object[] arry = new object[] { bossType, difficutyNum };
            UIWarStudioManager.Instance.activityBossData = arry;
            MainThread.instance.ChangeLevel(sceneId);
        }
    }

    public void RequestOpenRunePanel()
    {
        Packet packet = new Packet(6, 31, null);
        MainThread.instance.net.SocketSend(packet);
    }

    public void RequestFightWithPlaceIndex(long robotPlayId)
    {
        JSONObject json = new JSONObject();
        json.put("robotPlayId", robotPlayId);
        Packet packet = new Packet(9, 31, json);
        MainThread.instance.net.SocketSend(packet);
    }

    /// <summary>
    /// Reads lastRuneBossData.id.dbid, so it requires an earlier fight reply.
    /// LevelLogicBattle.AddBattleInfo adds to the JSON before it is sent.
    /// </summary>
    public void RequestRuneOver(bool isSuccess)
    {
        JSONObject json = new JSONObject();
        json.put("robotPlayId", UIWarStudioManager.lastRuneBossData.id.dbid);
        json.put("isSuccess", isSuccess);
        LevelLogicBattle.AddBattleInfo(json);
        Packet packet = new Packet(10, 31, json);
        MainThread.instance.net.SocketSend(packet);
    }

    public void RquestRefreshRuneOp()
    {
        Packet packet = new Packet(8, 31, null);
        MainThread.instance.net.SocketSend(packet);

    }

    public void RequestBuyRuneCount()
    {
        Packet packet = new Packet(7, 31, null);
        MainThread.instance.net.SocketSend(packet);
    }

    /// <summary>
    /// Always uses module 35, which pairs with RegisterSocket.
    /// </summary>
    void AgreementSocketSend(int cmdid, JSONObject json)
    {
        MainThread.instance.net.SocketSend(new Packet(cmdid, 35, json));
    }

    /// <summary>
    /// 根据类别调用出战争学院下的某个界面
    /// </summary>
    public void TaskOpenWarStudioPanel(WarStudioBossType bossType)
    {
        // Runs on MainThread.instance because this class has no MonoBehaviour base and cannot
        // start coroutines itself.
        MainThread.instance.StartCoroutine(OpenNextPanel(bossType));
    }

    /// <summary>
    /// Opens the studio, then polls once per frame for as long as the studio panel is missing. Only
    /// after it appears is the mode-specific request sent.
    /// </summary>
    IEnumerator OpenNextPanel(WarStudioBossType bossType)
    {
        OpenMainPanel();

        while (MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_WAR_STUDIO_PANEL) == null)
        {
            yield return 0;
        }

        SendOpenBossPanel(bossType);   
    }

    /// <summary>
    /// The level gate comes first. Example: level 20 against a conditionValue of 25 shows the
    /// title, condition title and info as a hint and sends nothing. Types outside the chain below
    /// do nothing.
    /// </summary>
    public void SendOpenBossPanel(WarStudioBossType bossType)
    {
        UIWarStudioBossItemData activityItemData = UIWarStudioManager.Instance.currentStudioData.GetActivityItemData(bossType);
        // True exactly when the level is at least conditionValue.
        bool conditionIsOk = (int)GameData.instance.summoner.level < activityItemData.conditionValue ? false : true;
        if (!conditionIsOk)
        {
            string message = activityItemData.bossItemTitle + "," + activityItemData.conditionTitle + activityItemData.conditionInfo;
            MainThread.instance.nguiManager.hintPanel.ShowHint(message);
            return;
        }

        if (bossType == WarStudioBossType.TreasureHunt)
        {
            MainThread.instance.nguiManager.adventureAgent.SendAdventureDataRequest(true);
        }

        else if (bossType == WarStudioBossType.SmallDragonBoss)
        {
            MainThread.instance.nguiManager.littleDragonAgent.OnSendEnterAboutBuff();
        }
        else if (bossType == WarStudioBossType.RuneBoss)
        {
            MainThread.instance.nguiManager.warStudioAgent.RequestOpenRunePanel();
        }
        else if (bossType == WarStudioBossType.GoldBoss)
        {
            // GoldBoss is the only mode here that looks up its command number from
            // UIWarStudioManager.
            int socketMsgNum = UIWarStudioManager.GetSocketMsgCmdNum(bossType);
            SendOpenAttackPanel(socketMsgNum, (int)bossType);
        }
        else if (bossType == WarStudioBossType.ChaoShenZhiLu)
        {
            NGUIManager.instance.cszlAgentNew.SendGetInfo();
        }
        else if (bossType == WarStudioBossType.TeamWork)
        {
            NGUIManager.instance.teamAgent.requestTeamInformation();
        }
        else if (bossType == WarStudioBossType.SuoYaoTa)
        {
            NGUIManager.instance.suoYaoTaAgent.SendGetSYTInfo();
        }
        
    }

    /// <summary>
    /// 请求进入对应系统的协议
    /// </summary>
    /// <param name="socketMsgNum">协议号</param>
    /// <param name="bossType">boss类型</param>
    public void SendOpenAttackPanel(int socketMsgNum, int bossType)
    {
        // A mode with no command of its own (GetSocketMsgCmdNum) opens as SendOpenBossPanel opens it.
        if (socketMsgNum == int.MinValue)
        {
            SendOpenBossPanel((WarStudioBossType)bossType);
            return;
        }
        // The reply to this command is whatever handler is registered for that number on module
        // 35.
        JSONObject json = new JSONObject();
        json.put("activityType", bossType);
        AgreementSocketSend(socketMsgNum, json);
    }

    /// <summary>
    /// 发送难度选择，进入战斗
    /// </summary>
    public void SendDifficultyBattle(int difficultyNum, int bossType)
    {
        // The reply arrives as command 7 in OnReceiveDifficultyChooseEnterBattleScene.
        JSONObject json = new JSONObject();
        json.put("activityType", bossType);
        json.put("difficulty", difficultyNum);
        AgreementSocketSend(7, json);
    }

    /// <summary>
    /// 发送难度选择，胜利
    /// </summary>
    public void SendDifficultyBattleWin(int difficultyNum, int bossType)
    {
        // Level and exp are stored before the reward so the result can show the change. They are
        // stored even when the send below is abandoned.
        SummonerData summonerData = GameData.instance.summoner;

        summonerData.lvBeforeReward = (int)summonerData.level;
        summonerData.expBeforeReward = (int)(long)summonerData.exp;

        JSONObject json = new JSONObject();
        json.put("activityType", bossType);
        json.put("difficulty", difficultyNum);
        // NetSendPickUpItems adds to the JSON. When it returns false, command 8 is not sent.
        if (!RoleDropManage.NetSendPickUpItems(json))
        {
            return;
        }

        AgreementSocketSend(8, json);
    }

    /// <summary>
    /// Clears the energy tip, then lights the flag on each queued activity's item, but only when
    /// that item is active. It reads warStutioPanel without a null check, so the panel must already
    /// be registered.
    /// </summary>
    public void SetRedFlagOnOpen()
    {
        RoleEnergyAgent.SetCutEnergyTip(null);

        if (m_activityFlagList.Count > 0)
        {
            for (int i = 0; i < m_activityFlagList.Count; i++)
            {

                UIActivityBossItem item = warStutioPanel.GetUIActivityItem(m_activityFlagList[i]);

                if (item != null)
                {
                    if (item.m_isActive == true)
                    {
                        item.flagState.SetFlagAcitve(true);
                    }
                }
            }        
        }
    }

    /// <summary>
    /// The panel item's flag is lit first, when the panel and an active item exist. Queueing and
    /// the main city flag happen only when cached data holds the type and its level condition
    /// passes. Otherwise the main city flag is left as it is.
    /// </summary>
    public void ShowWarStudioFlag(WarStudioBossType type)
    {
        if (warStutioPanel != null)
        {   
            UIActivityBossItem item = warStutioPanel.GetUIActivityItem(type);

            if (item != null)
            {
                if (item.m_isActive == true)
                {
                    item.flagState.SetFlagAcitve(true);
                }
            }
        }
        //step1.判断全局数据是否有，如果有boss的时候判断
        if (UIWarStudioManager.Instance.currentStudioData != null)
        {
            UIWarStudioBossItemData bossItemData = UIWarStudioManager.Instance.currentStudioData.GetActivityItemData(type);
            if (bossItemData != null)
            {
                if (bossItemData.IsLvlCondition() == true)
                {
                    //step2.判断列表中有的时候添加到队列中
                    if (!m_activityFlagList.Contains(type))
                        m_activityFlagList.Add(type);

                    NGUIManager.instance.mainCityAgent.ShowFlag(SystemManager.SystemEnum.warStudio);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The item flag is hidden whether or not the item is active. After removal, the main city flag
    /// shows while any queued type remains and hides at zero.
    /// </summary>
    public void HideWarStudioFlag(WarStudioBossType type)
    {
        if (warStutioPanel != null)
        {
            UIActivityBossItem item = warStutioPanel.GetUIActivityItem(type);

            if (item != null)
            {
                item.flagState.SetFlagAcitve(false);
            }
        }

        //详见：SetRedFlagOnOpen
        if (m_activityFlagList.Contains(type))
        {
            m_activityFlagList.Remove(type);
        }

        if (m_activityFlagList.Count == 0)
        {
            NGUIManager.instance.mainCityAgent.HideFlag(SystemManager.SystemEnum.warStudio);
        }
        else if (m_activityFlagList.Count > 0)
        {
            NGUIManager.instance.mainCityAgent.ShowFlag(SystemManager.SystemEnum.warStudio);
        }
    }
}
