/*
 * Holds the channel name constants that LMSdkChannel matches by substring, the table that
 * IgnoreGameZenvalorSplash scans, and two sets of user-info data-type codes. It also holds
 * LMOrderArgs, a plain holder for order strings. The generic codes "0" to "6" go to the SDK as
 * they are. The KF codes reuse "1" to "5" with other meanings and are produced only by the
 * remapping in UpdateUserInfo.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A plain data holder with five public string fields, each null until set, and no logic of its
/// own.
/// </summary>
public class LMOrderArgs
{ 
    public string cpOrderId;
    public string sdkOrderId;
    public string orderEtc;
    public string orderDesc;
    public string orderPid;
}

/// <summary>
/// Channel names are compile-time consts, but the splash table and the data-type codes are static
/// fields that are not readonly, so code can reassign them at run time.
/// </summary>
public class LMSdkChannelConst
{
    /// <summary>
    /// 渠道 oppo vivo下版号过滤
    /// </summary>
    public const string AD_CHANNEL_vivo = "nearme_vivo";
    /// <summary>
    /// Channel checks use string.Contains, so each constant only has to appear somewhere in the
    /// channel string that the SDK reports.
    /// </summary>
    public const string AD_CHANNEL_gionee = "gionee";
    public const string AD_CHANNEL_dangle = "dangle";
    public const string AD_CHANNEL_coolpad_sdk = "coolpad_sdk";
    public const string AD_CHANNEL_4399com = "4399com";
    public const string AD_CHANNEL_yixin = "yixin";
    public const string AD_CHANNEL_letv_sdk = "letv_sdk";
    public const string AD_CHANNEL_appchina = "appchina";
    public const string AD_CHANNEL_meizu_sdk = "meizu_sdk";
    public const string AD_CHANNEL_iaround = "iaround";
    /// <summary>
    /// Besides its place in the splash table, kuaifa switches UpdateUserInfo to the KF codes and
    /// switches GetPID to the numeric product id.
    /// </summary>
    public const string AD_CHANNEL_kuaifa = "kuaifa";
    public const string AD_CHANNEL_flyme = "flyme";
    public const string AD_CHANNEL_lenovo_open = "lenovo_open";
    /// <summary>
    /// Because the check is a substring test, "pps" matches any channel string that contains those
    /// three letters.
    /// </summary>
    public const string AD_CHANNEL_pps = "pps";
    public const string AD_CHANNEL_scgames = "scgames";
    public const string AD_CHANNEL_sogou = "sogou";
    public const string AD_CHANNEL_xunlei = "xunlei";
    public const string AD_CHANNEL_huawei = "huawei";
    public const string AD_CHANNEL_zenvalor = "zenvalor";
    public const string AD_CHANNEL_baidu = "baidu";
    public const string AD_CHANNEL_uc_platform = "uc_platform";
    public const string AD_CHANNEL_360_assistant = "360_assistant";
    public const string AD_CHANNEL_xiaomi_app = "xiaomi_app";
    public const string AD_CHANNEL_oppo = "oppo";
    public const string AD_CHANNEL_wandoujia = "wandoujia";
    /// <summary>
    /// 37yyb is one of the 22 entries in ignoreSplashChannels.
    /// </summary>
    public const string AD_CHANNEL_37yyb = "37yyb";
    /// <summary>
    /// dangle, yixin, pps, sogou and toutiao_sdk are the only constants here that
    /// ignoreSplashChannels leaves out; every other constant is in the table with the value true.
    /// </summary>
    public const string AD_CHANNEL_toutiao_sdk = "toutiao_sdk";

    /// <summary>
    /// 游戏内忽略直接提审的渠道监测
    /// </summary>
    public static Dictionary<string, bool> ignoreSplashChannels = new Dictionary<string, bool>(){
            {AD_CHANNEL_vivo,true},
            {AD_CHANNEL_gionee,true},
            {AD_CHANNEL_coolpad_sdk,true},
            {AD_CHANNEL_letv_sdk,true},
            {AD_CHANNEL_appchina,true},
            {AD_CHANNEL_meizu_sdk,true},
            {AD_CHANNEL_iaround,true},
            {AD_CHANNEL_kuaifa,true},
            {AD_CHANNEL_flyme,true},
            {AD_CHANNEL_lenovo_open,true},
            {AD_CHANNEL_huawei,true},
            {AD_CHANNEL_zenvalor,true},
            {AD_CHANNEL_baidu,true},
            {AD_CHANNEL_uc_platform,true},
            {AD_CHANNEL_360_assistant,true},
            {AD_CHANNEL_xiaomi_app,true},
            {AD_CHANNEL_oppo,true},
            {AD_CHANNEL_wandoujia,true},
            {AD_CHANNEL_xunlei,true},
            {AD_CHANNEL_scgames,true},
            {AD_CHANNEL_4399com,true},
            {AD_CHANNEL_37yyb,true}
    };




    //1:登录游戏
    public static string USERINFO_DATATYPE_login_game = "1";
    //2:创建角色
    public static string USERINFO_DATATYPE_create_role = "2";
    //3:角色升级
    public static string USERINFO_DATATYPE_upgrade = "3";
    //4:下单
    public static string USERINFO_DATATYPE_payment = "4";
    //5:支付
    public static string USERINFO_DATATYPE_payment_suc = "5";
    //6:离开游戏
    public static string USERINFO_DATATYPE_leave_game = "6";
    //0 其他
    public static string USERINFO_DATATYPE_normal_user_data = "0";

    //无
    public static string USERINFO_DATATYPE_none = "0";
    //快发需要上传
    public static string USERINFO_DATATYPE_KF_login_game = "1";
    //快发需要上传
    public static string USERINFO_DATATYPE_KF_user_data = "2";
    //快发需要上传
    public static string USERINFO_DATATYPE_KF_payment_data = "3";
    //快发需要上传
    public static string USERINFO_DATATYPE_KF_upgrade = "4";
    //快发需要上传
    public static string USERINFO_DATATYPE_KF_user_create_data = "5";

}
