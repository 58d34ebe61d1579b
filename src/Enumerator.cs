/*
 * Declares enumerations used across UI, activities, guides, login and SDK reporting, with no logic
 * of their own. A member given an explicit value keeps that integer, and each unmarked member
 * takes the previous value plus one. Inserting or reordering unmarked members therefore shifts
 * every later one.
 */
using UnityEngine;

/// <summary>
/// DoubleType adds NONE at 0. Its other members share names and integers with DoubleActivity, so a
/// cast between the two enums lands on the same-named member.
/// </summary>
public enum DoubleType
{
    NONE = 0,
    ROBGOLD = 1,
    TEAM = 2,
    FLAGON = 3,
    SEEK = 4,
    ROBRUNE = 5,
    GOLDROAL = 6,
    HARDLEVELTIMES = 7,
    NORMALLEVEL = 8,
    HARDLEVELDAYTIMES = 9
}

public enum DoubleActivity
{
    ROBGOLD = 1,
    TEAM = 2,
    FLAGON = 3,
    SEEK = 4,
    ROBRUNE = 5,
    GOLDROAL = 6,
    HARDLEVELTIMES = 7,
    NORMALLEVEL = 8,
    HARDLEVELDAYTIMES = 9
}


public enum RigtState
{
    SUO = 0,               //右边显示为锁状态
    PUT_ON =1,                  //什么都不显示
    TAKE_OFF =2,                    //卸下
    BUY =3,                         //购买
    BUY_NO =4,                       //金兰不足
    /// <summary>
    /// Unmarked, so ONLY_DES is 5.
    /// </summary>
    ONLY_DES                    //只有描述
}

public enum GuanQiaType
{
    Normal = 0,
    Boss = 1,
    Ani2 = 2
}

public enum LittleDragonAddGem
{
    AddBuffWithGold = 0,
    AddBuffWithGem = 1
}

/// <summary>
/// Same two names and values as LittleDragonAddGem.
/// </summary>
public enum LittleDragonAddBuffType
{
    AddBuffWithGold = 0,
    AddBuffWithGem = 1
}

public enum LittleDragonOptPanelType
{
    EntryPanel = 0,
    RankPanel = 1,
    RulePanel = 2,
    AddBuffPanel = 3,
    AddGemPanel = 4
}

public enum OverFriendState
{
    CrossFight = 0,
    /// <summary>
    /// Arena is 1, following CrossFight at 0.
    /// </summary>
    Arena
}


/// <summary>
/// No explicit values: ChaoShenZhiLu is 0 and SuoYaoTa is 16, in declaration order.
/// </summary>
public enum RuleState
{
    ChaoShenZhiLu,
    TanXianXuanBao,
    FuWenQiangDuo,
    LeiTaiSai,
    PaiWeiSai ,
    ZuDuiFuBen,
    QianDao,
    QieShuiGuoDaZhan,
    JinBiQiangDuo,
    Moba,
    GuildBoss,
    GuildRank,
    GuildWar,
    ArenaZhenYing,
    CrossZhenYing,
    CrossFightRule,
    SuoYaoTa
}

public enum QIYU_TYPE
{
    QIYU_HERO = 0, // 奇遇英雄活动
    QIYU_SHOP, // 商店奇遇活动
    QIYU_COFFER, // 宝藏奇遇活动
    /// <summary>
    /// max follows the three activity kinds, so it equals 3, their count.
    /// </summary>
    max
}

public enum GuideEnum
{
    /// <summary>
    /// end sits below none at -1; the only named step is fixed at 38.
    /// </summary>
    end = -1,
    none = 0,
    /// <summary>
    /// 自动战斗引导
    /// </summary>
    autoplay_open_guide = 38,
}

public enum Circle
{
    /// <summary>
    /// Circle members run 0 through 3.
    /// </summary>
    All_OPEN_HAVE_RUNE = 0,
    OPRN_NO_RUNE,
    CAN_OPEN,
    LOCKED
}


public enum LoginIPType
{
    None = 0,
    inner_notice = 1,
    outter_notice = 2,
    inner_login = 3,
    outter_login = 4,
    inner_GM_notice = 5,
    outter_GM_notice = 6
}

public enum ChainState
{
    Activity = 0,
    CanActivity,
    NoActivity
}

public enum BtyLei
{
    USE = 0,
    NOUSE = 1
}

public enum DrawState
{
    NO_DRAW = 0,
    DRAW = 1
}

public enum IsPut
{
    PUT = 0,
    NO_PUT = 1
}

public enum LMSdkInGameState
{
    /// <summary>
    /// Login progress states numbered from 0 in declaration order; in_game_changeAccountRelogin is
    /// 9.
    /// </summary>
    begin_login = 0,//登陆开始
    at_ssp_loginDone,//ssp返回的登录成功的回调被调用
    at_ssp_loginException,//ssp返回的登录失败的回调被调用
    at_ssp_changeAcountBegin,//进入游戏前ssp返回的换账号的回调被调用
    at_ssp_changeAccountDone,//变更账号完成
    at_ssp_changeAccountRelogin,//变更账号完成要求重新登录
    begin_game,//开始进入游戏
    in_game,//游戏中
    in_game_changeAccountBegin,//游戏中ssp返回的换账号的回调被调用
    in_game_changeAccountRelogin//游戏中变更账号完成要求重新登录
}

public enum LMUpdateUserInfoDataType
{
    None = 0,
    login_game,//登录，角色进入游戏
    create_role,//新开账号，角色加载完成
    payment,//付费点（道具消费，角色升级与vip等级发生变化除外）
    up_lvl,//角色升级
    role_data//角色数据变化 
}

public enum DallavikLoginState
{
    Login_At_Begin = 0,                //登陆开始
    Login_At_Acount_Panel,             //登陆账户面板
    Login_At_In_Game,                  //游戏中
    Login_At_In_Game_Relogin,          //游戏中重新登陆
    Login_At_In_Game_Change_Acount,    //游戏中点击切换账户
    Login_At_In_Game_SysLogout,        //游戏中被强弹下线
    Login_At_In_Game_FloatBtn_Logout,  //游戏中点击切换账号或重新登陆浮标按钮
    Login_At_In_Network_Error_Logout,
    Login_At_In_Game_Account_Replace
}
