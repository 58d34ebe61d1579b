/*
 * Turns a seven-day task's numeric event code into a jump to the screen where that task is done.
 * GetEvrntType maps the configured integer to a MissionConfig.EventType. GoToJob switches on that
 * type to open a panel or a map level, or to send a request through the matching agent. Every
 * handled case ends by hiding the seven-day main panel through sevenAgent.CloseMainPanel, so the
 * target screen is not covered; an unmapped type only logs and returns, leaving the panel open.
 */
using UnityEngine;
using NetCore;


#region 点击任务的 跳转到任务
public class SevenJobGoTo
{
    /// <summary>
    /// 去做任务
    /// </summary>
    public static void GoToJob(MissionConfig.EventType eventType, string roomId = "")
    {      
        switch (eventType)
        {
            case MissionConfig.EventType.SpendMoney:
                MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE);
                break;

            case MissionConfig.EventType.HeroAdvanced:
                // The value after the panel name is handed to the hero info panel as its open
                // parameter. The same panel is opened below with 2, 3, {"3","0"}, {"0","0"} and
                // {"0", index, "1"} by different cases.
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), 3);
                break;

            case MissionConfig.EventType.CountSoulChainEvent:
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), 2);
                break;

            case MissionConfig.EventType.StrengthenEquip:
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_EQUIP_INFO), 1); // 强化装备
                break;

            case MissionConfig.EventType.GoArenaAndVictory://前往竞技场获胜
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_ARENA_QUALITY, null);
                break;

            case MissionConfig.EventType.LittleDragonScuffle:
                MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.SmallDragonBoss);
                break;

            case MissionConfig.EventType.TalentUp:
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "3", "0" });
                break;

            case MissionConfig.EventType.ExtractBigDragonChest:
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW));
                break;

            case MissionConfig.EventType.XNumRune:
                UIDuiHuanPanel.Show<UIDuiHuanPanel>(ShopCode.Team);
                break;

            case MissionConfig.EventType.StarCard:
                // Looks for a lower level that lacks a three-star rating; when null comes back the
                // map opens on the newest fight level instead.
                MapLevelInfo info = GameData.instance.summoner.battleRecord.LowLevelNoThreeStar();
                if (info == null)
                {
                    UIPanelMapNew.OpenByLevelId(GameData.instance.summoner.battleRecord.newFightLevel);
                }
                else
                {
                    UIPanelMapNew.OpenByLevelId(info.levelId);
                }
                break;

            case MissionConfig.EventType.HeroFighting:
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "0", "0" });
                break;

            case MissionConfig.EventType.GetFashion:
                // Finds the first battle role, by index, whose fashion is not yet bought and opens
                // the hero panel on that index. The flag makes the fallback below open index 0
                // when no such role exists or the roster is empty.
                bool fashionPanelShown = false;
                for (int i = 0; i < GameData.instance.summoner.GetBattleRoleCnt(); i++)
                {
                    RoleData data = GameData.instance.summoner.GetBattleRoleDataByID(i);
                    if (data != null && data.fashionData.IsNoBuy(data.roleid))
                    {
                        NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "0", i.ToString(), "1" });
                        fashionPanelShown = true;
                        break;
                    }
                }
                if (!fashionPanelShown)
                {
                    NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "0", "0", "1" });
                }
                break;

            case MissionConfig.EventType.SweepGuanQia:
                // The current level node arrives as a string. int.Parse throws FormatException if
                // it is not numeric, and a value of 0 or less sends the player to level 1.
                string currentLevel = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false);
                if (int.Parse(currentLevel) > 0)
                {
                    // Builds a jump path that WayStruct.Init parses, e.g. currentLevel "105" gives
                    // "///commonroom/1/105//", so GetCanSweepRoomId can pick a sweepable room from
                    // it.
                    string uiPanelJump = string.Format("///commonroom/{0}/{1}//", "1", currentLevel);
                    var wayStruct = new ItemGetWay.WayStruct();
                    wayStruct.Init(uiPanelJump);
                    string roomIdSweep = UIMissionGoTo.GetCanSweepRoomId(wayStruct);
                    // A null room id means no sweepable room was found, so level 1 is opened
                    // instead.
                    if (roomIdSweep != null)
                    {
                        UIPanelMapNew.OpenByLevelId(roomIdSweep);
                    }
                    else
                    {
                        UIPanelMapNew.OpenByLevelId("1");
                    }
                }
                else
                {
                    UIPanelMapNew.OpenByLevelId("1");
                }
                break;

            case MissionConfig.EventType.XNumQualityEquip:
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW));
                break;

            case MissionConfig.EventType.Arena:
                //竞技场开放与否判断
                if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.leitaisai))
                {
                    UIRingNewMainPanel.Open();
                }
                else if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.arena))
                {
                    MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN);
                }
                else
                {
                    // When neither module is open, shows a hint with the arena's required level in
                    // place of {0}; the seven-day panel is still closed afterwards.
                    string str = StrUtil.GetStr("{0}级开启", SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.arena));
                    MainThread.instance.nguiManager.hintPanel.ShowHint(str, 0);
                }
                break;

            case MissionConfig.EventType.LevelToX:
                NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_MAP);
                break;

            case MissionConfig.EventType.DaLuanDou:
                // Only sends the info request; no panel is opened directly in this case.
                NGUIManager.instance.mobaAgent.SendGetInfo();
                break;
                  
            case MissionConfig.EventType.CompleteOneChapter:
                if(roomId != string.Empty)
                {
                    UIMissionGoTo.OpenCheckpointMap(roomId, true);
                }
                break;

            case MissionConfig.EventType.GoEliteCheckpointMap:
                if (roomId != string.Empty)
                {
                    UIMissionGoTo.OpenCheckpointMap(roomId, true);
                }
                break;

            case MissionConfig.EventType.CountAdventureEvent:
                MainThread.instance.nguiManager.adventureAgent.isAdLastPanel = false;
                MainThread.instance.nguiManager.warStudioAgent.SendOpenBossPanel(WarStudioBossType.TreasureHunt);
                break;

            case MissionConfig.EventType.ClimbTower:
                MainThread.instance.nguiManager.cszlAgentNew.SendGetInfo();
                break;

            case MissionConfig.EventType.Guild:
                NGUIManager.instance.gameGuildAgent.sendGuildInfoForOpen();
                break;

            case MissionConfig.EventType.RuneFor:
                MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.RuneBoss);
                break;

            case MissionConfig.EventType.TeamCount:
                // Opens the war studio main panel and also requests team information, the one case
                // here that makes two calls.
                MainThread.instance.nguiManager.warStudioAgent.OpenMainPanel();
                NGUIManager.instance.teamAgent.requestTeamInformation();
                break;

            default:
                // Reached for None and for any type not listed above; returning here skips
                // CloseMainPanel, so the seven-day panel stays visible.
                Debug.Log("前往尚未开放");
                return;
        }

        // Runs after every handled case, including those that only send a request or show a hint.
        NGUIManager.instance.sevenAgent.CloseMainPanel();
    }

    /// <summary>
    /// Maps the integer event code from the task data to an event type. Codes 1 to 24 are mapped;
    /// anything else (0, negatives, 25 and up) returns None. Example: 2 gives SweepGuanQia, which
    /// GoToJob turns into a sweep-level jump.
    /// </summary>
    public static MissionConfig.EventType GetEvrntType(int type)
    {
        // None is kept when no case matches, which sends GoToJob to its default branch and makes
        // IsCanGoTo receive None.
        MissionConfig.EventType mEvent = MissionConfig.EventType.None;
        switch (type)
        {
            case 2:
                mEvent = MissionConfig.EventType.SweepGuanQia;//扫荡关卡
                break;
            case 3:
               mEvent = MissionConfig.EventType.XNumQualityEquip; //兑换特定X品质的装备
               break;
            case 1:
                mEvent = MissionConfig.EventType.SpendMoney; // 消耗
                break;
            case 4:
                mEvent = MissionConfig.EventType.HeroAdvanced;  //英雄进阶
                break;
            case 5:
                mEvent = MissionConfig.EventType.CountSoulChainEvent; // 英雄羁绊
                break;
            case 6:
                mEvent = MissionConfig.EventType.HeroFighting; //英雄上阵
                break;
            case 7:
                mEvent = MissionConfig.EventType.StrengthenEquip; //强化装备
                break;
            case 8:
                mEvent = MissionConfig.EventType.GoArenaAndVictory;//前往竞技场获胜
                break;
            case 9:
                mEvent = MissionConfig.EventType.XNumRune; //兑换符文
                break;
            case 10:
                mEvent = MissionConfig.EventType.LittleDragonScuffle; //小Boss交战
                break;
            case 11:
                mEvent = MissionConfig.EventType.Arena; //前往竞技场
                break;
            case 12:
                mEvent = MissionConfig.EventType.StarCard; //获得几星评价的关卡
                break;
            case 13:
                mEvent = MissionConfig.EventType.GetFashion; //获取时装
                break;
            case 14:
                mEvent = MissionConfig.EventType.TalentUp; //英雄升级天赋
                break;
            case 15:
                mEvent = MissionConfig.EventType.ExtractBigDragonChest; //抽取大龙宝箱
                break;
            case 16:
                mEvent = MissionConfig.EventType.LevelToX;  //达到x级
                break;
            case 17:
                mEvent = MissionConfig.EventType.DaLuanDou; //大乱斗
                break;
            case 18:
                mEvent = MissionConfig.EventType.CompleteOneChapter; //通关某一章节
                break;
            case 19:
                mEvent = MissionConfig.EventType.GoEliteCheckpointMap; //精英战
                break;
            case 20:
                mEvent = MissionConfig.EventType.CountAdventureEvent;//奇遇
                break;
            case 21:
                mEvent = MissionConfig.EventType.ClimbTower;//爬塔
                break;
            case 22:
                mEvent = MissionConfig.EventType.Guild; //公会
                break;
            case 23:
                mEvent = MissionConfig.EventType.RuneFor; // 符文BOSS
                break;
            case 24:
                mEvent = MissionConfig.EventType.TeamCount; // 神域远征
                break;
        }
        return mEvent;
    }
}
#endregion
