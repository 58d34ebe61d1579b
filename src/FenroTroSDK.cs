/*
 * Bridges the game to an Android Java activity class through static calls, and keeps the per-login
 * state reported back to it. Public wrappers forward login, account switching, purchases, store
 * links, Facebook invites and activity checks as named static Java calls. The generic helpers open
 * an AndroidJavaClass for each call and dispose it afterwards. The string handlers LoginSuc,
 * LoginError and CheckAction store the user id and the activity count on the singleton instance.
 * OpenGameDownloadUrl and OnApplicationFocus together run a callback once the player comes back
 * from the store page.
 */
using System;
using UnityEngine;
using PackTool;

public class FenroTroSDK : SingletonMonoBehaviour<FenroTroSDK>
{
    private const string T1SDK_JAVA_CLASS = "com.bravevan.dallavik.BravevanDallavikActivity";

    public string user_id {
        get;
        protected set;
    }

    public string access_token {
        get;
        protected set;
    }

    public int action_num {
        get;
        protected set;
    }

    public bool hasFBAction {
        get;
        protected set;
    }

    // 开关fb持续性优惠
    public static bool IsFacebookActionOpen = true;

    /// <summary>
    /// Clears the activity count and flag; SetPayLinster calls it before each pay setup so a
    /// previous role's count does not carry over.
    /// </summary>
    public void Reset() {
        action_num = 0;
        hasFBAction = false;
    }

    public static void buyProduct(string orderId, string product, string price, string coin, string sku) {
        CallJavaClassStatic(T1SDK_JAVA_CLASS, "buyProduct", orderId, product, price, coin, sku);
    }

    public static void setAutoLogin(bool auto) {
        CallJavaClassStatic(T1SDK_JAVA_CLASS, "setAutoLogin", auto);
    }

    public static string GetMacAddress() {
        return CallJavaClassStaticWithReturn<string>(T1SDK_JAVA_CLASS, "GetMacAddress");
    }

    public static bool IsRoot() {
        return CallJavaClassStaticWithReturn<bool>(T1SDK_JAVA_CLASS, "IsRoot");
    }

    static private void Login() {
        CallJavaClassStatic(T1SDK_JAVA_CLASS, "gameLogin");
    }

    static private void _switchAccount() {
        CallJavaClassStatic(T1SDK_JAVA_CLASS, "switchAccount");
    }

    public static void openGooglePlayUrl() {
        CallJavaClassStatic(T1SDK_JAVA_CLASS, "openGooglePlayUrl");
    }

    public static void gotoGooglePlayDownload() {
        CallJavaClassStatic(T1SDK_JAVA_CLASS, "gotoGooglePlayDownload", ProgramConfig.Default.bundleIdentifier);
    }

    static private void setPayLinster(string serverId, string roleId, string sdkuid) {
        CallJavaClassStatic(T1SDK_JAVA_CLASS, "setPayLinster", serverId, roleId, sdkuid);
    }

    static private void openFacebookActivity() {
        CallJavaClassStatic(T1SDK_JAVA_CLASS, "openFacebookActivity");
    }

    static private void getFacebookActivityCount() {
        CallJavaClassStatic(T1SDK_JAVA_CLASS, "getFacebookActivityCount");
    }

    /// <summary>
    /// Each helper creates and disposes its own AndroidJavaClass, so nothing is cached between
    /// calls; the args go to Java in order and must match the Java method's parameter types.
    /// </summary>
    static public void CallJavaClassStatic(string className, string methodName, params object[] args) {
        using (AndroidJavaClass jc = new AndroidJavaClass(className)) {
            jc.CallStatic(methodName, args);
        }
    }

    static public T CallJavaClassStaticWithReturn<T>(string className, string methodName, params object[] args) {
        using (AndroidJavaClass jc = new AndroidJavaClass(className)) {
            return jc.CallStatic<T>(methodName, args);
        }
    }

    /// <summary>
    /// Gets a Java object from a static method named objectName on the class, then calls an
    /// instance method on it; both handles are disposed when the call returns.
    /// </summary>
    static public void CallJavaObjectMethod(string className, string objectName, string methodName, params object[] args) {
        using (AndroidJavaClass jc = new AndroidJavaClass(className)) {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>(objectName)) {
                jo.Call(methodName, args);
            }
        }
    }

    static public T CallJavaObjectMethodWithReturn<T>(string className, string objectName, string methodName, params object[] args) {
        using (AndroidJavaClass jc = new AndroidJavaClass(className)) {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>(objectName)) {
                return jo.Call<T>(methodName, args);
            }
        }
    }



    public static void GameLogin() {
        Login();
    }

    public static void SwitchAccount() {
        _switchAccount();
    }

    /// <summary>
    /// 游戏登录完成调用，传入游戏中的帐号
    /// </summary>
    /// <param name="roleId"></param>
    public static void SetPayLinster(string roleId) {
        // Runs after game login: user_id must already have been set by LoginSuc, or null is passed
        // as the SDK uid.
        SingletonMonoBehaviour<FenroTroSDK>.Instance.Reset();
        string serverId = LoginManager.Instance.lastServerId.ToString();
        Debuger.LogError(string.Format("SetPayLinster: serverid={0}, roleid={1}", serverId, roleId));
        setPayLinster(serverId, roleId, SingletonMonoBehaviour<FenroTroSDK>.Instance.user_id);
    }

    static private void ShowFBInvate() {
        CallJavaClassStatic(T1SDK_JAVA_CLASS, "InviteFriends");
    }

    public static void OpenFBFriendInvate() {
        ShowFBInvate();
    }

    public static void CheckFacebookAction() {
        if (!IsFacebookActionOpen)
            return;
        getFacebookActivityCount();
    }

    public static void ShowFacebookAction() {
        if (!IsFacebookActionOpen)
            return;
        // The flag is cleared before the page opens, so it stays false until a later CheckAction
        // reports a positive count.
        SingletonMonoBehaviour<FenroTroSDK>.Instance.hasFBAction = false;
        openFacebookActivity();
    }

    // 统计埋点
    static public void iOSPurchaseTracking(double price, string serverId) {
    }

    /// <summary>
    /// Stores the uid for SetPayLinster, then reports the login to UniSDKU3DManager with a null
    /// argument.
    /// </summary>
    private void LoginSuc(string uid) {
        user_id = uid;
        UniSDKU3DManager.Instance.SdkLoginCallback(null);
    }

    private void LoginError(string code) {
        Debuger.LogError(string.Format("FenroTroSDK.LoginError, code:{0}", code));
    }

    private void CheckAction(string num) {
        Debuger.LogError(string.Format("FenroTroSDK.CheckAction, num:{0}", num));
        int nNum = 0;
        // A failed parse leaves 0, so a non-numeric count such as "" turns the flag off, while "3"
        // sets action_num to 3 and the flag on.
        int.TryParse(num, out nNum);
        action_num = nNum;

        if (action_num > 0)
            hasFBAction = true;
        else
            hasFBAction = false;
    }

    /// <summary>
    /// These are shared by OpenGameDownloadUrl and OnApplicationFocus: the real time at which the
    /// store page was opened, and the callback waiting for the player's return.
    /// </summary>
    private static float s_lastOpenUrlTime = 0.0f;
    private static Action FiveStarFinishedEvent = null;
    public static void OpenGameDownloadUrl(Action finishCB) {
        if (!ConfigBussness.instance.isOpenFiveStar)
            return;

        // A second call before the callback fires replaces the first callback and restarts the
        // timer.
        FiveStarFinishedEvent = finishCB;
        s_lastOpenUrlTime = Time.realtimeSinceStartup;
        openGooglePlayUrl();
    }
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            if (ConfigBussness.instance.isOpenFiveStar && FiveStarFinishedEvent != null)
            {
                // The player must have been away for more than 15 seconds of real time. E.g.
                // opened at 100 s: focus regained at 110 s keeps the callback waiting, at 116 s it
                // fires. An earlier return leaves the callback pending for a later focus gain.
                if (Time.realtimeSinceStartup > s_lastOpenUrlTime + 15)
                {
                    // The field is cleared before the call, so the callback runs once, and a
                    // callback that calls OpenGameDownloadUrl again keeps its new registration.
                    Action finishedEvent = FiveStarFinishedEvent;
                    FiveStarFinishedEvent = null;
                    finishedEvent();
                }
            }
        }
    }
}
