/*
 * All state is static and shared by the whole process: properties, user info, checked orders and
 * rank scores stay until cleared. Each answering call builds a message of callbackType, code and
 * data and posts it to the module last given to setCallbackModule, so an answer posted before that
 * goes to an empty module name.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

// Stand-in for the UniSDK sign-in and billing SDK (plain: no platform, no payment). It keeps the
// properties and user info the game sets, and answers the calls that have an answer the way the
// native SDK does: a JSON message to the callback module's OnSdkMsgCallback on a later frame
// (SdkU3dNative delivers it). Sign-in answers with the user id and session token of the settings
// NTUNISDK_UID (default "10001") and NTUNISDK_SESSION (default "session-" + user id); channel and
// platform come from NTUNISDK_CHANNEL (default "local") and NTUNISDK_PLATFORM (default "ad").
// Billing answers unpaid: an order check reports checkOrderAnswer, OS_SDK_CHECK_ERR unless a test
// sets it otherwise.
namespace NtUniSdk.Unity3d
{
    public static class SdkU3d
    {
        public static OrderStatus checkOrderAnswer = OrderStatus.OS_SDK_CHECK_ERR;

        private static readonly Dictionary<string, string> props = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> userInfo = new Dictionary<string, string>();
        private static readonly List<NtOrderInfo> checkedOrders = new List<NtOrderInfo>();
        private static readonly Dictionary<string, double> rankScores = new Dictionary<string, double>();
        private static string callbackModule = string.Empty;
        /// <summary>
        /// The channel is read once, when the type starts up. setSdk replaces it, and every channel
        /// getter and FULL_UIN use the replaced value.
        /// </summary>
        private static string channel = Setting("NTUNISDK_CHANNEL", "local");
        private static bool loggedIn;
        private static bool debugMode;

        static SdkU3d()
        {
            props["DEVICE_ID"] = getUdid();
            props["DEVICE_IP"] = "127.0.0.1";
        }

        private static string Setting(string name, string defaultValue)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        private static void Answer(string callbackType, int code, JsonData data)
        {
            JsonData msg = new JsonData();
            msg["callbackType"] = callbackType;
            msg["code"] = code;
            msg["data"] = data;
            SdkU3dNative.Post(callbackModule, "OnSdkMsgCallback", msg.ToJson());
        }

        private static JsonData EmptyList()
        {
            JsonData list = new JsonData();
            list.SetJsonType(LitJson.JsonType.Array);
            return list;
        }

        private static void Log(string msg)
        {
            if (debugMode) Debug.Log("SdkU3d: " + msg);
        }

        // ---- setup
        public static void setCallbackModule(string module) { callbackModule = module; }
        public static void setSdk(string sdk) { channel = sdk; }
        public static void setDebugMode(bool v) { debugMode = v; }

        public static void init()
        {
            Answer("OnFinishInit", 0, "");
        }

        public static void exit()
        {
            loggedIn = false;
            Log("exit");
        }

        // ---- properties
        public static string getPropStr(string prop)
        {
            string value;
            return props.TryGetValue(prop, out value) ? value : null;
        }

        public static void setPropStr(string prop, string val) { props[prop] = val; }

        public static int getPropInt(string prop, int defaultVal)
        {
            int value;
            return int.TryParse(getPropStr(prop), out value) ? value : defaultVal;
        }

        public static void setPropInt(string prop, int val) { props[prop] = val.ToString(); }

        public static void resetCommonProp()
        {
            props.Clear();
            props["DEVICE_ID"] = getUdid();
            props["DEVICE_IP"] = "127.0.0.1";
        }

        public static void setUserInfo(string prop, string val) { userInfo[prop] = val; }

        public static string getUserInfo(string prop)
        {
            string value;
            return userInfo.TryGetValue(prop, out value) ? value : null;
        }

        public static void ntUpLoadUserInfo() { Log("user info " + userInfo.Count + " values"); }

        public static bool hasFeature(string feature) { return false; }
        public static bool hasLogin() { return loggedIn; }
        public static string getChannel() { return channel; }
        public static string getAppChannel() { return channel; }
        public static string getPayChannel() { return channel; }
        public static string getPayChannelByPid(string pid) { return channel; }
        public static string getChannelByImsi() { return channel; }
        public static string getPlatform() { return Setting("NTUNISDK_PLATFORM", "ad"); }
        public static string getUdid() { return Setting("NTUNISDK_UDID", "udid-" + Setting("NTUNISDK_UID", "10001")); }
        public static string getSDKVersion(string channel) { return "1.0"; }
        public static bool IsRoot() { return false; }
        public static string GetMacAddress() { return string.Empty; }
        public static int getAuthType() { return loggedIn ? ConstProp.AUTH_NATIVE : ConstProp.AUTH_UNLOGIN; }

        // ---- sign-in
        public static void ntLogin()
        {
            string uid = Setting("NTUNISDK_UID", "10001");
            loggedIn = true;
            props["UIN"] = uid;
            props["SESSION"] = Setting("NTUNISDK_SESSION", "session-" + uid);
            props["FULL_UIN"] = uid + "@" + getPlatform() + "." + channel;
            props["USR_NAME"] = uid;
            props["LOGIN_STAT"] = ConstProp.E_LS_LOGIN_OK.ToString();
            Answer("OnLoginDone", 0, "");
        }

        public static void ntLogout()
        {
            loggedIn = false;
            props["UIN"] = string.Empty;
            props["SESSION"] = string.Empty;
            props["LOGIN_STAT"] = ConstProp.E_LS_NOT_LOGIN.ToString();
            Answer("onLogoutDone", 0, "");
        }

        public static void ntSwitchAccount()
        {
            // This posts the logout answer first and then the login answer, in that order.
            ntLogout();
            ntLogin();
        }

        public static void ntGuestBind() { Log("guest bind"); }
        public static void ntGameLoginSuccess() { Log("game login success"); }
        public static void ntAntiAddiction(string accessToken) { Log("anti-addiction"); }
        public static void ntDoSdkRealNameRegister() { Log("real-name register"); }
        public static void ntGetAnnouncementInfo() { Log("announcement"); }

        // ---- SDK views (the stand-in shows none; the user leaves them at once)
        public static void ntSetFloatBtnVisible(bool visible) { Log("float button " + (visible ? "shown" : "hidden")); }
        public static void ntOpenManager() { Log("manager view"); }
        public static void ntOpenPauseView() { Log("pause view"); }
        public static void ntOpenExitView() { Log("exit view"); }
        public static void ntShowDaren() { Log("daren view"); }
        public static void initGM() { Log("GM init"); }
        // the support site is the SDK's web view: the stand-in keeps what it would show (app code and token)
        public static string openedGMSite { get; private set; }
        public static void ntOpenGMSite(string appCode, string serverToken) { openedGMSite = appCode + " " + serverToken; Log("GM site " + openedGMSite); }

        // ---- billing (answers unpaid)
        public static void regProduct(string pId, string pName, float pPrice, int eRatio)
        {
            NtOrderInfo.regProduct(new NtProduct(pId, pName, pPrice, eRatio));
        }

        public static void ntCheckOrder(NtOrderInfo order)
        {
            // A registered product's price overwrites the order's price. The order is kept until
            // ntConsume or removeCheckedOrders is given its orderId.
            if (order == null) return;
            NtProduct product = NtOrderInfo.getProduct(order.productId);
            if (product != null) order.productCurrentPrice = product.price;
            order.orderStatus = checkOrderAnswer;
            checkedOrders.Add(order);
            Answer("OnOrderCheck", 0, order.ToJsonData());
        }

        public static NtOrderInfo[] getCheckedOrders() { return checkedOrders.ToArray(); }

        public static void removeCheckedOrders(string orderId)
        {
            checkedOrders.RemoveAll(o => o.orderId == orderId);
        }

        public static void ntConsume(NtOrderInfo order)
        {
            if (order != null) removeCheckedOrders(order.orderId);
        }

        // ---- social
        public static void ntIsDarenUpdated() { Answer("OnIsDarenUpdated", 0, false); }
        public static void ntApplyFriend(string accountId) { Answer("OnApplyFriend", 0, false); }
        public static void ntQueryFriendList() { Answer("OnQueryFriendList", 0, EmptyList()); }
        public static void ntQueryAvailablesInvitees() { Answer("OnQueryAvailablesInvitees", 0, EmptyList()); }

        public static void ntQueryMyAccount()
        {
            Answer("OnQueryMyAccount", 0, MyAccount().toJsonData());
        }

        public static void ntUpdateRank(string rankType, double score) { rankScores[rankType] = score; }

        public static void ntQueryRank(QueryRankInfo info)
        {
            // The list holds only the player's own account, and only after ntUpdateRank has stored
            // a score for that rank type.
            JsonData list = EmptyList();
            if (info != null && rankScores.ContainsKey(info.rankType))
                list.Add(MyAccount().toJsonData());
            Answer("OnQueryRank", 0, list);
        }

        public static void ntShare(ShareInfo shareInfo)
        {
            Answer("OnShare", 0, shareInfo != null);
        }

        private static AccountInfo MyAccount()
        {
            AccountInfo me = new AccountInfo();
            me.accountId = getPropStr("UIN") ?? string.Empty;
            me.nickname = getPropStr("USR_NAME") ?? string.Empty;
            return me;
        }
    }
}
