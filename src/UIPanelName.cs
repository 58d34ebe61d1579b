/// <summary>
/// Maps each panel identifier to a string name. PanelNameType declares the identifiers with no
/// explicit values, so each member's value is its position, starting from NONE at zero.
/// PanelNameStr is a parallel array whose entry at a member's value is that member's name, and
/// GetPanelName simply indexes it. A member appended to the enum therefore needs its string
/// appended at the same position, and inserting one without a matching string shifts every later
/// mapping by one. Two further names sit outside this mapping as constants.
/// </summary>
public class UIPanelName
{
    #region name define
    /// <summary>
    /// Declaration order carries meaning here. PANEL_MAINCITY is the sixteenth member after NONE,
    /// so its value is 16 and GetPanelName reads PanelNameStr[16], which holds mainCity.
    /// </summary>
    public enum PanelNameType
    {
        /// <summary>
        /// Zero, which is also the default for a field of this type. UIPanelBase.BackPanel treats
        /// it as no previous panel, and it maps to an empty string.
        /// </summary>
        NONE,
        
        PANEL_LOGON,                                //登陆界面名称
        PANEL_FOEGE,                                //铁匠铺面板
        PANEL_MAP,                                  //世界地图面板
        PANEL_SKILL,                                //技能面板
        PANEL_ARENA,                                 //远征
        PANEL_ROLE,                                 //角色
        PANEL_CHAT,                                 //聊天
        PANEL_RANKING_QUALIFYING,                   //天梯排行榜
        PANEL_RANKING_KING,                         //王者排行榜
        PANEL_WORLDMAP,                             //地图
        PANEL_PASS_LEVEL,                           //关卡
        PANEL_SLAVE,                                //奴隶面板
        PANEL_WAITING,                              //快速加入战场时显示的界面
        PANEL_DEAD,                                 //死亡面板
        PANEL_REASON,                               //通关理由面板
        PANEL_MAINCITY,                             //主界面
        PANEL_SOCIAL,                               //社交界面
        PANEL_SELECTMODE,                           //选择模式面板
        PANEL_GAME_LEVEL,                           //关卡选择场景 game_level
        PANEL_GAME_ARENA,                           //竞技场选择场景 game_arena
        PANEL_MAIL,                                 //邮件
        PANEL_MISSION,                              //任务界面
        PANEL_MISSIONFINISH,                        //任务完成界面
        /// <summary>
        /// Maps to the same string as PANEL_REASON, so both identifiers resolve to one panel name
        /// and the mapping cannot be inverted uniquely.
        /// </summary>
        PANEL_SLAVE_REASON,                         //奴隶理由面板
        PANEL_CLIMBTOWER,                           //爬塔排行榜
        PANEL_BOSSTALK,                             //BOSS对话界面
        PANEL_SUMMONER,                             //召唤师界面
        PANEL_CLIMBTOWER_BEGINSURFACE,              //爬塔开始战斗的门
        PANEL_CLIMBTOWER_NORMALVICTORY,             //爬塔胜利界面
        PANEL_CLIMBTOWER_NODEVICTORY,               //爬塔层级胜利界面
        PANEL_CLIMBTOWER_LOSE,                      //爬塔失败界面
        PANEL_FAHSION,                              //时装面板
        PANEL_BUYITEM,                              //购买物面板
        PANEL_RUNE,                                 //符文面板
        PANEL_SYSTEM_SETTING,                       //系统设置界面
        PANEL_MY_SLAVE,                             //我的奴隶
        PANEL_SLAVE_SKILL,                          //奴隶技能
        PANEL_SLAVE_UPGRADE,                        //奴隶升级
        PANEL_SLAVE_EQUIP,                          //奴隶装备
        PANEL_SLAVE_DISMISS,                        //奴隶遣散
        PANEL_SLAVE_DEAW,                           //奴隶抽卡
        PANEL_SLAVE_INH,                            //奴隶继承
        PANEL_HERO_INFO,                            //武将信息面板
        PANEL_SUMMONER_INFO,                        //召唤师信息面板
        PANEL_ITEM_TIPS,                            //物品信息
        PANEL_SLAVE_TIPS,                           //武器信息
        PANEL_RECONNECT_WAITTIPS,                   //断线重连
        PANEL_ARENA_MAIN,                           //竞技场排行榜面板
        PANEL_ARENA_KING,                           //竞技场王者排行榜面板
        PANEL_ARENA_QUALITY,                        //竞技场天梯排行榜面板
        PANEL_BOUNTY_MISSION,                       //悬赏任务
        PANEL_GAMENOTICE,                           //公告面板
        PANEL_QIANDAO,                              //签到面板
        PANEL_QIYU_MAIN,                            //奇遇界面
        PANEL_FACTION,                              //阵容面板
        PANEL_BOUNTY_FRIEND,                        //好友悬赏
        PANEL_ARENA_STRONG_KING,                    //强者王座排行
        PANEL_ARENA_STRONG_KING_GUESS,              //竞猜下注
        PANEL_ARENA_PREFIGHTROOM_ENTER,             //观战面板
        PANEL_ARENA_HIS_LIST,                       //历史面板
        PANEL_HERO_DES,                             //英雄描述面板
        PANEL_LOGIN_ACCOUNT_PANEL,                  //登录背景面板
        PANEL_LOGIN_GAME_PANEL,                     //登录游戏面板
        PANEL_SELECT_SERVER_PANEL,                  //服务器选择面板
        PANEL_MONTH_SIGNIN,                         //月签到面板
        PANEL_SLAVE_INFO,                           //奴隶详细面板
        PANEL_HERO_INFO_NEW,                        //武将信息新面板
        PANEL_EQUIP_INFO,                           //装备奴隶说明面板
        PANEL_SLAVE_TRAIN,                          //武将重生界面
        PANEL_ARENA_RANK_CHOOSE_PANEL,              //竞技场排名选择面板
        PANEL_ARENA_RISK_VS_PANEL,                  //竞技场跃迁面板
        PANEL_ARENA_GUESS_RESULT_PANEL,             //竞技场赌博结果
        PANEL_ARENA_VS_PANEL,                       //示意战斗面板(活着就什么都不是)
        PANEL_WAR_STUDIO_PANEL,                     //精英关卡1
        PANEL_WAR_STUDIO_CHOOSE_DIFFICULTY_PANEL,   //精英关卡2
        PANEL_MISSION_NEW,                          //任务系统
        PANEL_GETREWARD_NEW,                        //领奖界面
        PANEL_GETMAINTASKREWARD_NEW,                //领主线奖励
        PANEL_ARENA_OVER_PANLE,                     //竞技场战报
        PANEL_LEVEL_SELECT_NEW,                     //关卡加载界面
        PANEL_RUNE_OP_INFOS_PANEL,                  //符文操作信息界面
        PANEL_LEVEL_SCORE_NEW,                      //关卡三星通关界面
        PANEL_LEVEL_REWARD_NEW,                     //关卡翻拍界面
        PANEL_CSZL_MAIN,                            //超神之路主界面
        PANEL_CSZL_SELECT,                          //超神之路选则难度界面
        PANEL_CSZL_LEVEL,                           //超神之路敌将界面
        PANEL_VIEW_REWARD,                          //奖励查看界面 2015 中秋节
        PANEL_SHOP_INFO,                            //商店信息展示界面
        PANEl_ACTIVITY_PANEL,                       //活动面板
        PANEL_ARENA_REWARD_PANEL,                   //竞技场每日奖励领取面板
        PANEL_GUILD_MAIN,                           //公会主界面
        PANEL_GUILD_MISC,                           //公会杂项面板
        PANEL_GUILD_CONTRIBUTION,                   //公会捐赠面板
        PANEL_LITTLE_DRAGON_PANEL,                  //小龙女面板
        PANEL_LITTLE_DRAGON_OVER_STATUS_PANEL,      //小龙女结束状态面板
        PANEL_SELECT_PLAYER,                        //选择玩家面板
        PANEL_SOUL_ILLUSTRATED,                     //一将图鉴面板
        PANEL_SOUL_INFORMATION,                     //武将昭示面板
        PANEL_GIFTPACKS,                            //礼包提示面板
        PANEL_HINTEFFECT,                           //提示特效面板
        PANEL_SHOP,                                 //商城面板
        PANEL_PLAYER_INFO,                          //玩家信息面板
        PANEL_PLAYER_HERO_INFO,                     //玩家武将信息面板
        PANEL_TEAM_INSTANCE,                        //组队副本
        PANEL_TEAM_INFORMATION,                     //队伍信息
        PANEL_TEAMMATE,                             //队友设置
        PANEL_SHOUCHONG,                            //自动首充
        PANEL_OPERATINGACTIVITIES,                  //运营活动
        PANEL_JOIN_TEAM,                            //加入队伍
        PANEL_ALLIANCE_ELVAS,                       //联盟战棋盘

        /// <summary>
        /// Members after the blank line continue the same numbering; the gap does not reset values,
        /// so their strings follow straight on in the array.
        /// </summary>
        PANEL_ARENA_RANK_UPDATE_PANEL,              //远征升级获取奖励提示面板
        PANEL_TOSTRONGER_PANEL,                     //变强面板
        PANEL_GET_DIAMOND,                          //获取洛灵面板
        PANEL_GAME_BATTLE_SETTING,                  //战斗设置
        PANEL_SHENMI_SHOP,                          //神秘商店
        PANEL_UIZhenYingTwo,
        PANEL_UIRingNewMainPanel,
        PANEL_UIRingNewListPanel,
        PANEL_UIRingNewDetailPanel,
        PANEL_UIRingNewHistoryPanel,

		PANEL_UIWeiYangLuoLuo,					//微样萝萝
        PANEL_UITitleName,
        PANEL_ITEMCOMPOSE,                 //物品合成
        PANEL_OFFLINERECOVERY,              //离线收益
    }
    #endregion
    /// <summary>
    /// Indexed by PanelNameType value. Entry zero is the empty string for NONE, and the rest must
    /// stay in the exact order of the enum members; reordering either side silently swaps names.
    /// </summary>
    static string[] PanelNameStr =
    {   
        string.Empty,
        "denglu",
        "duanzao",
        "xinShiJieDiTu",
        "Skill",
        "jingji",
        "juese",
        "liaotian",
        "paihangbang",
        "paihang_wangzhe",
        "worldMap",
        "tongguan",
        "slaveList",
        "Waiting",
        "DeadPanel",
        "SlaveReason",
        "mainCity",
        "shejiao",
        "selectMode",
        "game_level",
        "game_ArenaNew",
        "SystemMail",
        "mission",
        "missionFinish",
        "SlaveReason",
        "chaoshenzhilu",
        "bossPlot",
        "SummonerHallNew2",
        "pataBeginSurface",
        "pataNormalVictory",
        "pataNodeVictory",
        "pataLose",
        "fashion",
        "BuyDiamond",
        "rune",
        "sysSetting",
        "SlaveManagerPanel",
        "slaveSkillPanel",
        "slaveUpgradePanel",
        "slaveEquipPanel",
        "slaveDismissPanel",
        "slaveDrawPanel",
        "slaveINHPanel",
        "heroInfo",
        "summonerInfo",
        "UIWuPingInfmsPanel",
        "slaveTips",
        "ReConnect",
        "arenaMain",
        "arenaKing",
        "arenaQuality",
        "BountyPanel",
        "GameNotice",
        "qiandao",
        "qiyuCoffer",
        "Faction",
        "BountyExPanel",
        "ArenaKingGuessPanel",
        "GuessPanel",
        "PrefightRoomPanel",
        "HisListPanel",
        "heroDetailNew",
        "LoginAccountPanel",
        "LoginGamePanel",
        "SelectServer",
        "qiandao_month",
        "slaveInfo",
        "heroInfoNew",
        "EquipInfo",
        "slaveTraining",
        "ArenaRankChoosePanel",
        "ArenaRiskVSPanel",
        "GuessResultPanel",
        "ArenaVSPanel",
        "WarStudioPanel",
        "WarStudioChooseDifficultyPanel",
        "missionNew",
        "getRewardTip",
        "mainMissionFinish",
        "ArenaOverPanel",
        "xinGuanQiaXuanZe",
        "WarStudioRuneInfosPanel",
        "xinTongGuanJieSuan",
        "xinTongGuanFanPai",
        "CSZLMain",
        "CSZLSelect",
        "CSZLevel",
        "rewardView",
        "UIDuiHuanPanel",
        "UIActivityPanel",
        "UIArenaRewardPanel",
        "zhuguangbaoqi",
        "gonghui",
        "gonghuijuanxian",
        "UILittleDragonPanel",
        "UILittleDragonOverStatusPanel",
        "UISelectPlayerPanel",
        "tujian",
        "huahun",
        "giftPacks",
        "UIPanelHintEffect",
        "UIShopInfo",
        "UIPlayerInfoPanel",
        "UIPlayerHeroInfoPanel",
        "teaminstance",
        "teaminformation",
        "teammate",
        "shouchong",
        "yunying",
        "jointeam",
        "AllianceElvas",
        "UIArenaRankUpgradePanel",
        "UIToStrongerPanel",
        "UIPanelGetDiamond",
        "UIGameBattleSetting",
        "UIShenMiShop",
        "UIZhenYingTwo",
        "UIRingNewMainPanel",
        "UIRingNewListPanel",
        "UIRingNewDetailPanel",
        "UIRingNewHistoryPanel",
        "weiyangluoluo",
        "TitleName",
        "UIItemComposePanel",
        "UIOfflineRecovery"
    };

    /// <summary>
    /// Neither constant has a PanelNameType member or a PanelNameStr entry, so GetPanelName never
    /// returns them.
    /// </summary>
    public const string UIMobaMain = "UIMobaMain", UIMobaRecord = "UIMobaRecord"; // panels opened by class name

    /// <summary>
    /// Converts the enum to its int value and returns the array entry at that index. A value past
    /// the end of PanelNameStr, such as a member added without a string, is logged as a
    /// configuration error and yields string.Empty. That is the same result NONE gives, so callers
    /// cannot tell the two apart by the return value.
    /// </summary>
    public static string GetPanelName(PanelNameType type)
    {
        int ivalue = (int)type;
        if (PanelNameStr.Length > ivalue)
            return PanelNameStr[ivalue];
        // The message is the fixed text followed by the member's name from ToString; for a value
        // with no named member, ToString yields the number instead.
        Debuger.LogError("面板名称配置错误：" + type.ToString());
        return string.Empty;
    }
}
