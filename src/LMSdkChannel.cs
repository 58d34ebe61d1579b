/*
 * Wraps the SdkU3d bridge with channel-aware helpers: SDK property getters and setters, order
 * field defaults, per-channel product IDs and the user-info report. Each Is...Channel check is a
 * substring test on the login channel string. Those results decide which SDK property is written,
 * which product ID field is used and which data-type code is uploaded. UpdateUserInfo reads server
 * details from LoginManager and role details from GameData.instance.summoner, sets each as user
 * info, then calls ntUpLoadUserInfo after all of them. RegProducts joins GetPID results into one
 * comma-separated string for the iOS store.
 */
using System.Collections.Generic;
using System.Text;
using NtUniSdk.Unity3d;

public class LMSdkChannel
{
    /// <summary>
    /// Public mutable flag that starts as true; nothing in this class reads or writes it.
    /// </summary>
    public static bool IsBaiduFirstLoginDone = true;

    public static string GetCPID()
    {
        return SdkU3d.getPropStr("CPID");
    }

    public static string GetOrderEtc(string etc)
    {
        // Null and empty both come back as string.Empty, so the caller always gets a non-null
        // string; any other value is returned unchanged.
        if (string.IsNullOrEmpty(etc))
        {
            return string.Empty;
        }

        return etc;
    }

    public static string GetOrderDesc(PaymentConfig productInfo, string orderDesc)
    {
        // The product's description1 wins whenever it is non-empty, and the caller's orderDesc is
        // only the fallback; productInfo itself must not be null or this line throws.
        if (string.IsNullOrEmpty(productInfo.description1))
        {
            return orderDesc;
        }

        return productInfo.description1;
    }

    public static int AppVersion()
    {
        return SdkU3d.getPropInt("APP_VERSION", 0);
    }

    public static void SetSdkToken(string access_token)
    {
        // SESSION is written only on the coolpad_sdk and yixin channels; on every other channel
        // the token is dropped and the call does nothing.
        if (IsCoolpadChannel() || IsYixinChannel())
        {
            SdkU3d.setPropStr("SESSION", access_token);
        }
    }

    public static void SetFloatBtnPos(int pos)
    {
        // Only the sogou channel receives the button position; elsewhere this call does nothing.
        if (IsSogouChannel())
        {
            SdkU3d.setPropInt("FLOAT_BTN_POS", pos);
        }
    }

    public static void SetSdkCurrency(string currency)
    {
        SdkU3d.setPropStr("currency", currency);
    }

    public static bool IgnoreGameZenvalorSplash()
    {
        // Reads the channel straight from SdkU3d rather than through LoginChannel, but it is the
        // same string.
        string channelKey = SdkU3d.getChannel();
        foreach (KeyValuePair<string, bool> e in LMSdkChannelConst.ignoreSplashChannels)
        {
            // A key only has to appear somewhere inside the channel string, and its value must be
            // true; the first such key returns true, while an empty table or no match gives false.
            if (channelKey.Contains(e.Key) && e.Value == true)
            {
                return true;
            }
        }

        return false;
    }

    //userData上报
    public static void UpdateUserInfo(string dataType)
    {
        // Null becomes empty so the comparisons below never see null; an empty code matches none
        // of the data types and is uploaded as empty.
        string dataTypeStr = string.IsNullOrEmpty(dataType) ? string.Empty : dataType;

        string googlePlayServerId = "ppsmobile_s";
        // When IsPPSChannel is true the host ID gets the literal prefix, so server 12 is reported
        // as "ppsmobile_s12"; on other channels it is just "12".
        string gameServerId = IsPPSChannel() ? googlePlayServerId + LoginManager.Instance.lastServerId.ToString() : LoginManager.Instance.lastServerId.ToString();
        bool isAppChannelKuaiFa = IsKuaifaChannel();

        // Kuaifa channels skip the USERINFO_STAGE properties entirely and get a translated
        // data-type code further down instead.
        if (!isAppChannelKuaiFa)
        {
            // A code with no branch here, such as normal_user_data "0", sets no stage but is still
            // uploaded unchanged as the data type.
            if (LMSdkChannelConst.USERINFO_DATATYPE_login_game == dataTypeStr)
            {
                //登录游戏
				SdkU3d.setPropStr("USERINFO_STAGE", "USERINFO_STAGE_ENTER_SERVER");
                // CREATE_ROLE is set to 0 on login and to 1 on role creation; the other stages
                // leave it as it was.
                SdkU3d.setPropInt("CREATE_ROLE", 0);
            }
            else if (LMSdkChannelConst.USERINFO_DATATYPE_create_role == dataTypeStr)
            {
                //创建角色
				SdkU3d.setPropStr("USERINFO_STAGE", "USERINFO_STAGE_CREATE_ROLE");
                SdkU3d.setPropInt("CREATE_ROLE", 1);
            }
            else if (LMSdkChannelConst.USERINFO_DATATYPE_upgrade == dataTypeStr)
            {
                //角色升级
				SdkU3d.setPropStr("USERINFO_STAGE", "USERINFO_STAGE_LEVEL_UP");
            }
            else if (LMSdkChannelConst.USERINFO_DATATYPE_payment == dataTypeStr)
            {
                //下单     
				SdkU3d.setPropStr("USERINFO_STAGE", "USERINFO_STAGE_PAY");
            }
            else if (LMSdkChannelConst.USERINFO_DATATYPE_payment_suc == dataTypeStr)
            {
                //支付        
				SdkU3d.setPropStr("USERINFO_STAGE", "USERINFO_STAGE_PAY_SUCESS");
            }
            else if (LMSdkChannelConst.USERINFO_DATATYPE_leave_game == dataTypeStr)
            {
                //离开游戏
				SdkU3d.setPropStr("USERINFO_STAGE", "USERINFO_STAGE_LEAVE_SERVER");
            }
        }

        // Starts as the incoming code so that on non-kuaifa channels, and for codes without a
        // kuaifa mapping, the generic value is uploaded as is.
        string kfUploadType = dataTypeStr;

        if (isAppChannelKuaiFa)
        {
            // The generic and kuaifa tables reuse digits with other meanings, so the code is
            // remapped: create_role "2" becomes "5" and upgrade "3" becomes "4". Login keeps "1",
            // while payment "4" and leave_game "6" pass through. Each test reads dataTypeStr, not
            // kfUploadType, so a remapped value is never remapped again.
            if (dataTypeStr == LMSdkChannelConst.USERINFO_DATATYPE_KF_login_game)
            {
                kfUploadType = LMSdkChannelConst.USERINFO_DATATYPE_KF_login_game;
            }

            if (dataTypeStr == LMSdkChannelConst.USERINFO_DATATYPE_upgrade)
            {
                kfUploadType = LMSdkChannelConst.USERINFO_DATATYPE_KF_upgrade;
            }

            if (dataTypeStr == LMSdkChannelConst.USERINFO_DATATYPE_payment_suc)
            {
                kfUploadType = LMSdkChannelConst.USERINFO_DATATYPE_KF_payment_data;
            }

            if (dataTypeStr == LMSdkChannelConst.USERINFO_DATATYPE_create_role)
            {
                kfUploadType = LMSdkChannelConst.USERINFO_DATATYPE_KF_user_create_data;
            }

            if (dataTypeStr == LMSdkChannelConst.USERINFO_DATATYPE_normal_user_data)
            {
                kfUploadType = LMSdkChannelConst.USERINFO_DATATYPE_KF_user_data;
            }
        }

        SdkU3d.setUserInfo("USERINFO_DATATYPE", kfUploadType);

        SdkU3d.setUserInfo("USERINFO_HOSTID", gameServerId);//区服id
        SdkU3d.setUserInfo("USERINFO_HOSTNAME", LoginManager.Instance.lastServerName);//区服名字
        // These reads dereference GameData.instance.summoner and its roleData without checks, so
        // the summoner must be loaded before this method runs.
        string balance = GameData.instance.summoner.money.GetById(1).ToString();
        string vip = GameData.instance.summoner.VipLevel.ToString();
        string level = GameData.instance.summoner.level.ToString();
        string guildName = GameData.instance.summoner.guildName;
        // The gang ID and both MENPAI values are fixed literals, not read from game data.
        string gangId = "no_org_id";
        string name = GameData.instance.summoner.name;
        string summId = GameData.instance.summoner.id.dbid.ToString();
        string roleId = GameData.instance.summoner.roleData.roleid;
        string roleName = GameData.instance.summoner.roleData.m_rolePrototype.name;
        string menpaiId = "xxx";
        string menpaiName = "xxx";
        string cap = GameData.instance.summoner.GetTeamCapacity().ToString();

        SdkU3d.setUserInfo("USERINFO_BALANCE", balance);
        SdkU3d.setUserInfo("USERINFO_VIP", vip);
        SdkU3d.setUserInfo("USERINFO_GRADE", level);
        SdkU3d.setUserInfo("USERINFO_ORG", guildName);
        SdkU3d.setUserInfo("USERINFO_GANG_ID", gangId);
        SdkU3d.setUserInfo("USERINFO_NAME", name);
        SdkU3d.setUserInfo("USERINFO_CAPABILITY", cap);
        SdkU3d.setUserInfo("USERINFO_UID", summId);
        SdkU3d.setUserInfo("USERINFO_ROLE_TYPE_ID", roleId);
        SdkU3d.setUserInfo("USERINFO_ROLE_TYPE_NAME", roleName);
        SdkU3d.setUserInfo("USERINFO_MENPAI_ID", menpaiId);
        SdkU3d.setUserInfo("USERINFO_MENPAI_NAME", menpaiName);//门派名字
        // The region fields use plain keys rather than the USERINFO_ prefix used above.
        SdkU3d.setUserInfo("region_id", LoginManager.Instance.lastServerGroudId);
        SdkU3d.setUserInfo("region_name", LoginManager.Instance.lastServerGroupName);
        // Runs only after every field above has been set for this data type.
        SdkU3d.ntUpLoadUserInfo();
    }

    //IOS上传商品信息
    public static void RegProducts()
    {
        NtOrderInfo.clearProducts();

        StringBuilder builder = new StringBuilder();
        // Walks the configured products in dictionary order and appends each channel-specific ID
        // from GetPID followed by a comma.
        foreach (PaymentConfig p in PaymentConfig.m_list.Values)
        {
            builder.Append(GetPID(p));
            builder.Append(",");
        }

        // Drops the trailing comma, so two products give "a,b"; with no products the builder stays
        // empty and loadStore receives an empty string.
        if (builder.Length > 0)
        {
            builder.Remove(builder.Length - 1, 1);
        }
        iOSAppPurchases.loadStore(builder.ToString());
    }

    /// <summary>
    /// Tests lenovo_open, coolpad_sdk, yixin, appchina and kuaifa in that order, and the first
    /// match picks the product field. Any other channel keeps skuNO, and kuaifa uses the numeric
    /// config id turned into a string.
    /// </summary>
    public static string GetPID(PaymentConfig productInfo)
    {
        // All five checks run up front, and each one calls LoginChannel again.
        bool isLenovoChannel = IsLenovoChannel();
        bool isCoolpadChannel = IsCoolpadChannel();
        bool isYixinChannel = IsYixinChannel();
        bool isAppchinaChannel = IsAppchinaChannel();
        bool isAppChannelKuaiFa = IsKuaifaChannel();
        string skuNo = productInfo.skuNO;
        if (isLenovoChannel)
        {
            skuNo = productInfo.lenovoOpenChannelPID;
        }
        else if (isCoolpadChannel)
        {
            skuNo = productInfo.coolpadSdkChannelPID;
        }
        else if (isYixinChannel)
        {
            skuNo = productInfo.yixinChannelPID;
        }
        else if (isAppchinaChannel)
        {
            skuNo = productInfo.appChinaPID;
        }
        else if (isAppChannelKuaiFa)
        {
            skuNo = productInfo.id.ToString();
        }

        return skuNo;
    }

    /// <summary>
    /// Like every check below, this uses Contains, so any channel string that includes the constant
    /// counts. If a channel string contains two constants, more than one check can be true.
    /// </summary>
    public static bool IsVivoChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_vivo))
        {
            return true;
        }
        return false;
    }
    public static bool IsGioneeChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_gionee))
        {
            return true;
        }
        return false;
    }
    public static bool IsDangleChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_dangle))
        {
            return true;
        }
        return false;
    }
    public static bool IsCoolpadChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_coolpad_sdk))
        {
            return true;
        }
        return false;
    }
    public static bool Is4399Channel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_4399com))
        {
            return true;
        }
        return false;
    }
    public static bool IsYixinChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_yixin))
        {
            return true;
        }
        return false;
    }
    public static bool IsAppchinaChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_appchina))
        {
            return true;
        }
        return false;
    }
    public static bool IsLetvChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_letv_sdk))
        {
            return true;
        }
        return false;
    }
    public static bool IsMeizuChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_meizu_sdk))
        {
            return true;
        }
        return false;
    }    
    public static bool Is37yybChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_37yyb))
        {
            return true;
        }
        return false;
    }

    public static bool IsKuaifaChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_kuaifa))
        {
            return true;
        }
        return false;
    }

    public static bool IsLenovoChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_lenovo_open))
        {
            return true;
        }
        return false;
    }

    public static bool IsPPSChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_pps))
        {
            return true;
        }
        return false;
    }

    public static bool IsSogouChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_sogou))
        {
            return true;
        }
        return false;
    }

    public static bool IsXunleiChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_xunlei))
        {
            return true;
        }
        return false;
    }

    public static bool IsHuaweiChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_huawei))
        {
            return true;
        }

        return false;
    }

    public static bool IsToutiaoChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_toutiao_sdk))
        {
            return true;
        }

        return false;
    }

    public static bool IsBaiduChannel()
    {
        if (LoginChannel().Contains(LMSdkChannelConst.AD_CHANNEL_baidu))
        {
            return true;
        }

        return false;
    }

    public static string LoginChannel()
    {
        // This is the string that every Is...Channel check above searches.
        return SdkU3d.getChannel();
    }

    //获得应用当前渠道
    public static string AppChannel()
    {
        // This is kept separate from LoginChannel, and none of the channel checks here use it.
        return SdkU3d.getAppChannel();
    }

    //获得当前支付渠道
    public static string PayChannel()
    {
        return SdkU3d.getPayChannel();
    }
}
