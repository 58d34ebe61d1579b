/// <summary>
/// 跳转类
/// </summary>
public class UIMissionGoTo {
    
    /// <summary>
    /// Returns false when the activation condition fails or when a checkpoint, chapter or
    /// elite-chapter jump cannot open. Every other case returns true, including cases where
    /// IsSystemOpen only showed a hint. UIMissionDailyData.GoTo queues its refresh callback only on
    /// true.
    /// </summary>
    public static bool GoTo(MissionConfig.EventType eventType, MissionConfig nowTaskData) {
        bool state = true;

        // None means the mission has no activation condition. Otherwise IsCanGoTo checks the
        // condition and shows its own hint when it fails.
        if (nowTaskData.activeCondition.type != MissionConfig.Condition.Type.None) {
            //检查条件是否达成
            if (!IsCanGoTo(nowTaskData)) {
                return false;
            }
            
        }

        // Each case opens the screen for its event type, and several share one target. For
        // example, both dragon chest types open the same draw panel.
        switch (eventType) {
            case MissionConfig.EventType.ComposeEquip:
                // IsSystemOpen shows the module's not-open tip by itself, so the cases that use it
                // need no else branch.
                if (IsSystemOpen(SystemManager.SystemEnum.equip)) {
                    MainThread.instance.nguiManager.ShowPanel(
                       UIPanelName.GetPanelName(
                           UIPanelName.PanelNameType.PANEL_EQUIP_INFO
                       ), 2, false);
                }               
                break;
            case MissionConfig.EventType.FirstGoCheckpoint:
                // Besides the two chapter cases below, this is the only case that can set state to
                // false.
                bool opened = OpenCheckpointMap(nowTaskData.value.id.ToString());
                if (opened == false) state = opened;
                break;
            case MissionConfig.EventType.UnlockHero:
                NGUIManager.instance.hallAgentNew.CheckOpen(null); // 点击打开英雄列表
                break;
            case MissionConfig.EventType.SummonHero:
                NGUIManager.instance.hallAgentNew.CheckOpen(null);
                break;
            case MissionConfig.EventType.CompleteOneCheckpoint:
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_MAP, null, false);
                break;
            case MissionConfig.EventType.GoArena:
                if (IsSystemOpen(SystemManager.SystemEnum.arena)) {
                    MainThread.instance.nguiManager.ShowPanel(
                        UIPanelName.PanelNameType.PANEL_ARENA_QUALITY
                    );
                }
                
                break;
            case MissionConfig.EventType.WorldChat:
                MainThread.instance.nguiManager.ShowPanel(
                    UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_CHAT), "gongliao"
                );
                break;
            case MissionConfig.EventType.UpgradeSkill:
                MainThread.instance.nguiManager.ShowPanel(
                    UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), 1
                );
                break;
            case MissionConfig.EventType.UpgradeEquip:
                // This check shows no hint: when the equip module is closed, the hero info panel
                // opens with argument 0 instead.
                if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.equip)) {
                    MainThread.instance.nguiManager.ShowPanel(
                        UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_EQUIP_INFO), 1
                    );
                } else {
                    MainThread.instance.nguiManager.ShowPanel(
                        UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), 0
                    );
                }
                break;
            case MissionConfig.EventType.ExtractLittleDragonChest:
                if (IsSystemOpen(SystemManager.SystemEnum.recruit)) {
                    MainThread.instance.nguiManager.ShowPanel(
                        UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW)
                    );
                }
                
                break;
            case MissionConfig.EventType.ExtractBigDragonChest:
                if (IsSystemOpen(SystemManager.SystemEnum.recruit)) {
                    MainThread.instance.nguiManager.ShowPanel(
                        UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW)
                    );
                }                
                break;
            case MissionConfig.EventType.SignIn:
                if (IsSystemOpen(SystemManager.SystemEnum.operateActivities)) {
                    NGUIManager.instance.operatingActivitiesAgent.onOpenActivityPage(UIPanelOperatingActivities.ActivitiesType.SignReward);
                }
                break;
            case MissionConfig.EventType.CompleteOneChapter:
                // An empty returned id means the chapter could not be opened, so a hint is shown
                // and the jump reports failure.
                string checkPointId = UIPanelMapNew.OpenByNodeId(nowTaskData.value.id.ToString());
                if (string.IsNullOrEmpty(checkPointId)) {
                    MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("暂时未能开启该章节关卡"));
                    state = false;
                }

                break;
            case MissionConfig.EventType.GoEliteCheckpointMap:
                string hardCheckPointId = UIPanelMapNew.OpenHardByNodeId(nowTaskData.value.id.ToString());
                if (string.IsNullOrEmpty(hardCheckPointId)) {
                    MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("暂时未能开启该章节精英关卡"));
                    state = false;
                }

                break;
            case MissionConfig.EventType.RuneFor:
                if (IsSystemOpen(SystemManager.SystemEnum.runeRob)) {
                    MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.RuneBoss);
                }
                
                break;
            case MissionConfig.EventType.LittleDragonScuffle:
                if (IsSystemOpen(SystemManager.SystemEnum.smallDragon)) {
                    MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.SmallDragonBoss);
                }
                
                break;
            case MissionConfig.EventType.GoArenaAndVictory:
                if (IsSystemOpen(SystemManager.SystemEnum.arena)) {
                    MainThread.instance.nguiManager.ShowPanel(
                        UIPanelName.PanelNameType.PANEL_ARENA_QUALITY
                    );
                }
                
                break;
            case MissionConfig.EventType.ClimbTower:
                if (IsSystemOpen(SystemManager.SystemEnum.chaoShenZhiLu)) {
                    MainThread.instance.nguiManager.cszlAgentNew.SendGetInfo();
                }
                
                break;
            case MissionConfig.EventType.StrengthenEquip:
                if (IsSystemOpen(SystemManager.SystemEnum.equip)) {
                    MainThread.instance.nguiManager.ShowPanel(
                       UIPanelName.GetPanelName(
                           UIPanelName.PanelNameType.PANEL_EQUIP_INFO
                       ), 1, false);
                }
                break;
            case MissionConfig.EventType.CountAdventureEvent:
                if (IsSystemOpen(SystemManager.SystemEnum.searchTreasure)) {
                    MainThread.instance.nguiManager.adventureAgent.isAdLastPanel = false;
                    MainThread.instance.nguiManager.warStudioAgent.SendOpenBossPanel(
                        WarStudioBossType.TreasureHunt
                    );
                }
                break;
            case MissionConfig.EventType.CountRobGoldEvent:
                if (IsSystemOpen(SystemManager.SystemEnum.goldLevel1)){
                    MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.GoldBoss);
                }
                
                break;
            case MissionConfig.EventType.CountConvertInSecretEvent:
                // Opens the shop without any module check.
                UIPanelBase.Show<UIDuiHuanPanel>(ShopCode.ShenMiShop, false);
                break;
            case MissionConfig.EventType.CountSoulChainEvent:
                MainThread.instance.nguiManager.ShowPanel(
                   UIPanelName.GetPanelName(
                       UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW
                   ), 2, false);
                break;
            case MissionConfig.EventType.WealMonth:
                // WealMonth, WealLong, WealWeek and VipSweap all open the payment panel with NONE.
                MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE);
                break;
            case MissionConfig.EventType.WealLong:
                MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE);
                break;
            case MissionConfig.EventType.XNumQualityEquip:
                // Checks the recruit module without IsSystemOpen's tip and shows its own hint text
                // instead.
                if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.recruit)) {
                    MainThread.instance.nguiManager.ShowPanel(
                        UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW)
                    );
                } else {
                    MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("抽取宝箱功能暂未开启"));
                }
                
                break;
            case MissionConfig.EventType.XNumLevelEquip:
                MainThread.instance.nguiManager.ShowPanel(
                        UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW),
                        new string[] { "0", "0"}
                    );
                break;
            case MissionConfig.EventType.XNumStarEquip:
                MainThread.instance.nguiManager.ShowPanel(
                        UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW),
                        new string[] { "0", "0" }
                    );
                break;
            case MissionConfig.EventType.XNumRune:
                if (IsSystemOpen(SystemManager.SystemEnum.rune)) {
                    MainThread.instance.nguiManager.ShowPanel(
                        UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_RUNE)
                    );
                }
                
                break;
            case MissionConfig.EventType.FriendGift:
                MainThread.instance.nguiManager.ShowPanel(
                    UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SOCIAL)
                );
                break;
            case MissionConfig.EventType.CompleteBossPoint:
                // int.Parse throws if the current level node is not numeric. A positive node
                // builds a way string; for node "25" the string is "///bossroom/1/25//". The room
                // id that GetRoomId returns for this way is opened, and an empty result shows a
                // hint. A node of 0 or less opens room "1".
                string bossId = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false);
                if (int.Parse(bossId) > 0) {
                    string way = string.Format("///bossroom/{0}/{1}//", "1", bossId);
                    ItemGetWay.WayStruct wayInfo = new ItemGetWay.WayStruct();
                    wayInfo.Init(way);

                    string tip = UIItemGetWay.GetRoomId(wayInfo);
                    if (string.IsNullOrEmpty(tip)) {
                        MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("暂时无法前往任何BOSS关卡"));
                    } else {
                        OpenCheckpointMap(tip);
                    }
                } else {
                    OpenCheckpointMap("1");
                }


                break;
            case MissionConfig.EventType.SweepGuanQia:
                string checkpointId = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false);
                // A room found by GetCanSweepRoomId is opened; with none found, or with a node of
                // 0 or less, room "1" is opened.
                if (int.Parse(checkpointId) > 0) {
                    string way = string.Format("///commonroom/{0}/{1}//", "1", checkpointId);
                    ItemGetWay.WayStruct wayInfo = new ItemGetWay.WayStruct();
                    wayInfo.Init(way);

                    string canSweep = GetCanSweepRoomId(wayInfo);
                    if (canSweep != null) {
                        OpenCheckpointMap(canSweep);
                    } else {
                        OpenCheckpointMap("1");
                    }
                } else {
                        OpenCheckpointMap("1");
                }           
                break;
            case MissionConfig.EventType.BarrierCountSpecial:
                string eliteId = GameData.instance.summoner.battleRecord.GetCurrentLevelHardNode(false);
                if(int.Parse(eliteId) > 0){
                    string way = string.Format("///jingyingroom/{0}/{1}//", "100005", eliteId);
                    ItemGetWay.WayStruct wayInfo = new ItemGetWay.WayStruct();
                    wayInfo.Init(way);

                    // The result is passed on without an empty check; OpenCheckpointMap does
                    // nothing for a null or empty id.
                    string tip = UIItemGetWay.GetRoomId(wayInfo,false);
                    OpenCheckpointMap(tip);
                } else {
                    OpenCheckpointMap("100005");
                }
                break;
            case MissionConfig.EventType.TeamCount:

                // Opens the main studio panel first, then requests team information.
                if (IsSystemOpen(SystemManager.SystemEnum.teamLevel)) {
                    MainThread.instance.nguiManager.warStudioAgent.OpenMainPanel();
                    NGUIManager.instance.teamAgent.requestTeamInformation();
                }
                break;
            case MissionConfig.EventType.VipSweap:
                MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE);
                break;
            case MissionConfig.EventType.CountMoBa:
                if (IsSystemOpen(SystemManager.SystemEnum.Moba)) {
                    NGUIManager.instance.mobaAgent.SendGetInfo();
                }
                break;
            case MissionConfig.EventType.LevelToX:
                NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_MAP);
                break;
            case MissionConfig.EventType.CountLockEvil:
                if (IsSystemOpen(SystemManager.SystemEnum.SuoYaoTa)) {
                    MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.SuoYaoTa);
                }
                
                break;
            case MissionConfig.EventType.CountShowFight:
                if (IsSystemOpen(SystemManager.SystemEnum.CrossFight)) {
                    MainThread.instance.nguiManager.crossFightAgent.SendCrossInfo();
                }
                
                break;
            case MissionConfig.EventType.WealWeek:
                MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE);
                break;
        }
        return state;
    }

    /// <summary>
    /// Level compares the player's level with condition.value. Guanqia compares the current level
    /// node with it, and a node that is not an integer passes. Either failed check shows a hint
    /// containing the required value. Any other condition type returns false without a hint.
    /// </summary>
    private static bool IsCanGoTo(MissionConfig missionConfig) {
        MissionConfig.Condition condition = missionConfig.activeCondition;
        switch (condition.type) {
            case MissionConfig.Condition.Type.Level://解锁等级类型
                if ((int)GameData.instance.summoner.level < condition.value) {
                    MainThread.instance.nguiManager.hintPanel.ShowHint(
                        StrUtil.GetStr("等级到达{0}级才开启", condition.value)
                    );
                    return false;
                } else {
                    return true;
                }
            case MissionConfig.Condition.Type.Guanqia:
                string checkpoint = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false);
                int a = -1;
                if (int.TryParse(checkpoint, out a)) {
                    if (int.Parse(checkpoint) < condition.value) {
                        MainThread.instance.nguiManager.hintPanel.ShowHint(
                            StrUtil.GetStr("需要通关第{0}关卡才能开启", condition.value)
                        );
                        return false;
                    } else {
                        return true;
                    }
                } else {
                    return true;
                }


        }


        return false;
    }

    /// <summary>
    /// 判断系统是否开启,未开启则弹出提示
    /// </summary>
    /// <param name="systemEnum"></param>
    /// <returns></returns>
    public static bool IsSystemOpen(SystemManager.SystemEnum systemEnum) {
        // The tip text comes from the module prototype's m_noOpenTip.
        bool isOpen = SystemManager.IsModuleConditionReach(systemEnum);
        if (!isOpen) {       
            MainThread.instance.nguiManager.hintPanel.ShowHint(
                SystemManager.GetModulePrototype(systemEnum).m_noOpenTip
            );
        }
        return isOpen;
    }

    /// <summary>
    /// 获得可扫荡的房间Id
    /// </summary>
    /// <param name="way"></param>
    /// <returns></returns>
    public static string GetCanSweepRoomId(ItemGetWay.WayStruct way) {
        // Walks backwards from endRoomId through each level's preMapid until the id drops below
        // firstRoomId or there is no predecessor. The first level found with sweeping open and a
        // SaoDangCount above 0 wins at once. Failing that, the first open level met on the way is
        // kept as a fallback. For example, walking 12, 11, 10 where 12 is closed, 11 is open with
        // count 0 and 10 is open with count 2 returns "10"; if 10 had count 0, "11" is returned.
        int resultMapId = 0;

        int startId = int.Parse(way.firstRoomId);
        int endId = int.Parse(way.endRoomId);

        int check = endId;
        bool isFrist = false;
        while (check >= startId) {
            bool isCanSweep = MapLevelInfo.Get(check.ToString()).IsSaoDangOpen;
            int canSweepNum = MapLevelInfo.Get(check.ToString()).SaoDangCount;
            if (isCanSweep && canSweepNum > 0) {
                resultMapId = check;
                break;
            } else {
                if (isCanSweep && !isFrist) {
                    resultMapId = check;
                    isFrist = true;
                }
            }

            string preMapid = MapLevelInfo.Get(check.ToString()).preMapid;
            if (string.IsNullOrEmpty(preMapid)) {
                check = 0;
            } else {
                check = int.Parse(MapLevelInfo.Get(check.ToString()).preMapid);
            }                       
        }
        // 0 stands for nothing found, and null is returned in that case.
        if (resultMapId != 0) {
            return resultMapId.ToString();
        } else {
            return null;
        }
    }

    /// <summary>
    /// 打开战斗关卡信息列表
    /// </summary>
    public static bool OpenCheckpointMap(string levelId, bool isImmediately = false) {
        // Returns false only for a test level (isTestLevel 1) or a level whose isEnterScene is
        // false, each with a hint. A null, empty or unknown id does nothing and returns true. The
        // map panel receives the id prefixed with "l", for example "l1005".
        bool a = true;
        if (levelId != null && levelId != string.Empty && MapLevelInfo.Get(levelId) != null) {
            if (MapLevelInfo.Get(levelId).isTestLevel == 1) {
                MainThread.instance.nguiManager.hintPanel.ShowHint(
                    ClientCodeMessage.GetText("qianwang_guanka")
                );
                return false;
            }
            if (MapLevelInfo.Get(levelId).isEnterScene()) {
                MainThread.instance.nguiManager.ShowPanel(
                    UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_MAP), 
                    "l" + levelId, isImmediately);
            }  else {
                MainThread.instance.nguiManager.hintPanel.ShowHint(
                    ClientCodeMessage.GetText("wupingTips_3")
                );
                a = false;
            }
        }
        return a;
    }
    
    /// <summary>
    /// Joins the map and level-select panel names with "|".
    /// </summary>
    public static string GetPanelName() {
        return UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_MAP) + "|" + UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW);
    }

    /// <summary>
    /// Unlike OpenCheckpointMap, this only checks the id; for a null, empty or unknown id it logs
    /// an error and returns false.
    /// </summary>
    public static bool IsCheckPointCanGoTo(string levelId) {
        if (levelId != null && levelId != string.Empty && MapLevelInfo.Get(levelId) != null) {
            if (MapLevelInfo.Get(levelId).isEnterScene()) {
                return true;
            } else {
                return false;
            }
        } else {
            Debuger.LogError("传入的关卡ID有误:" + levelId);
            return false;
        }
    }

    
    
}

/// <summary>
/// 对一些可以导向的任务进行的处理
/// </summary>
public class IsCanGoToType {

    /// <summary>
    /// The six listed event types return false, which makes UIMissionDailyData show the not-done
    /// tag instead of the go-to button. Every other type returns true.
    /// </summary>
    public static bool IsCanGoTo(MissionConfig.EventType eventType) {
        bool state = true;
        switch (eventType) {
            case MissionConfig.EventType.GetFightSprit:
            case MissionConfig.EventType.XNumFightSprit:
            case MissionConfig.EventType.GetCardReward:
            case MissionConfig.EventType.XNumStarFightSprit:
            case MissionConfig.EventType.Share:
            case MissionConfig.EventType.PlayFuWenQuaEvent:
                state = false;
                break;
        }
        return state;
    }
}
