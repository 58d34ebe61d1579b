/*
 * Runs the client login flow through a singleton that is created on first use. It starts an SDK
 * login or an account switch, posts the user id to the login server over HTTP, then decrypts and
 * parses the returned server list and role history into the logon agent. After that it opens or
 * refreshes the login game panel. When a server is picked, EnterServer records it and
 * ConnectToServer opens a socket; OnConnected sends a device packet once per install and a login
 * packet on every connection. Shared state ties the coroutines together: loginState blocks a
 * second connection, mGamePanel is awaited before the SDK login proceeds, and isSauthEnd holds the
 * notice download until the server list request is over.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using PackTool;

/// <summary>
/// Every coroutine here is started through MainThread.instance, so their lifetime follows that
/// object rather than this manager.
/// </summary>
public class LoginManager
{
    public static string Http_login_server_post_suff = "/ht_serverlist/server/login.html";
    public static string HttpLoginNotifySuff = "/ht_serverlist/server/obtainNotify.html";

    /// <summary>
    /// Type of connServerHandler, which this class invokes only after a failed socket connection.
    /// </summary>
    public delegate void ConnServerDelegate();
    /// <summary>
    /// Success and failure callbacks for the server list request; the relogin paths pass
    /// WWWHttpRequestSuc and WWWHttpRequestFail.
    /// </summary>
    public delegate void httpLoginDelegate();
    /// <summary>
    /// One-shot gate shared by ShowNoticeWaitSauth and ShowNotice: whichever runs first clears it
    /// and the other then exits at once. JumpToChangeLogin sets it back to true so the notice shows
    /// again after returning to login.
    /// </summary>
    public bool Is_Init_Show_Notice = true;

    // 连接状态
    private enum LoginState
    {
        /// <summary>
        /// Idle; EnterServer only accepts a server while the state is Null, and StartLogin,
        /// LoginFailRelogin and OnConnectFail return it here.
        /// </summary>
        Null,
        /// <summary>
        /// Set by ConnectToServer while the socket connect is pending.
        /// </summary>
        Connecteding,
        /// <summary>
        /// Set in OnConnected; it stays non-Null, so a later EnterServer is rejected until a login
        /// restart resets it.
        /// </summary>
        LoginSuc, 
    }

    /// <summary>
    /// Created on first access of Instance with no locking.
    /// </summary>
    private static LoginManager instance;
    /// <summary>
    /// Text the login panel can show; set for a missing uid or a sauth error, cleared on a
    /// successful result.
    /// </summary>
    public string last_login_game_error_info = string.Empty;
    private UIPanelBase mCallObj;
    private string mUid;
    public string nowNotifyText;
    /// <summary>
    /// Cleared when a server list request starts and set true on every exit path of that request;
    /// ShowNoticeWaitSauth polls it.
    /// </summary>
    public bool isSauthEnd;
    public bool Is_Sauth_error_Happen;
    /// <summary>
    /// Holds the callback from the latest EnterServer call; OnConnectFail invokes it if it is not
    /// null.
    /// </summary>
    public ConnServerDelegate connServerHandler;
    /// <summary>
    /// Becomes true on the first SDK login success callback and is not reset anywhere in this
    /// class.
    /// </summary>
    public bool isFirstLogin;

    public bool isSuccInGame;
    /// <summary>
    /// True for four seconds while ToggleLoginGame runs; UpdateSdkChangeAccount and
    /// WWWHttpRequestFail clear it early.
    /// </summary>
    public bool toggle_on_change_sdk_account;
    /// <summary>
    /// While true, RequestServerListWithPostMethod returns without sending anything;
    /// ShowNoticeWaitSauth clears it once its notice download ends.
    /// </summary>
    public bool login_sauth_block;
    /// <summary>
    /// Remembers the state last passed to OpenLoginGamePanel.
    /// </summary>
    private SdkLoginGameState last_login_game_state;
    /// <summary>
    /// Copy of the server with the highest id, rebuilt by ParseLoginData and used by
    /// OpenLoginGamePanel as a last fallback; it is nulled after every OpenLoginGamePanel call.
    /// </summary>
    public UILogonAgent.ServerInfoEx max_server_info;
    /// <summary>
    /// True only when OpenLoginGamePanel found a server to show after an SdkSucc result.
    /// </summary>
    public bool login_state_flag;
    /// <summary>
    /// Registered by RegisterLoginGamePanel. SDKLogin and SDKClearRelogin wait for it, and while it
    /// is set OpenLoginGamePanel updates it in place instead of opening a new panel.
    /// </summary>
    private LoginGamePanel mGamePanel;
    /// <summary>
    /// Static text of the last downloaded notice; becomes empty after an error or timeout.
    /// </summary>
    private static string notifyInfo = string.Empty;
    /// <summary>
    /// The "address" field from the latest successful server list response, forwarded in the login
    /// packet; null until such a response arrives.
    /// </summary>
    private string root_doc_server;
    public static int s_index = -1;

    /// <summary>
    /// Filled by EnterServer from the chosen server; lastServerId is sent as "serverId" in the
    /// login packet.
    /// </summary>
    public int lastServerId;
    public string lastServerName;
    public string lastServerGroupName;
    public string lastServerGroudId = string.Empty;

    private bool logAndGmTools;
    /// <summary>
    /// Guest uid read from the SDK property ORIGIN_GUEST_UID before each server list request and
    /// sent as "oldUid" in the login packet.
    /// </summary>
    private string origin_uid = string.Empty;
    public bool isZenvalorManagerUpdate;

    private LoginState loginState;

    /// <summary>
    /// Host part of the login server URL, taken from LoginInfo.ip.
    /// </summary>
    static public string GetAddress()
    {   
		string loginIP = LoginInfo.ip;
        return loginIP;
    }

    public static LoginManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LoginManager();
            }
            return instance;
        }
    }

    /// <summary>
    ///  游戏登录与从游戏里切换账户登陆
    /// </summary>
    public void StartLogin()
    {
        // Resets the connection state so the next EnterServer call is accepted.
        loginState = LoginState.Null;
        // At startup the channel check marks its first login as done before the SDK login begins.
        if (UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_Begin)
        {
            if (LMSdkChannel.IsBaiduChannel())
            {
                LMSdkChannel.IsBaiduFirstLoginDone = true;
            }
        }

        // At startup, SDKLoginSuccess is registered as the SDK login callback and the full SDK
        // init runs; any other state goes through the account switch path.
        if (UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_Begin)
        {
            // 游戏启动登录
            UniSDKU3DManager.Instance.m_loginCB = SDKLoginSuccess;
            MainThread.instance.StartCoroutine(SDKLogin());
        }
        else
        {
            // 从游戏里切换账户登陆
            MainThread.instance.StartCoroutine(SDKClearRelogin());
        }

        MainThread.instance.SetLoading(false);
    }

    /// <summary>
    /// Runs in a fixed order: channel init, SDK init, then the notice coroutine that opens the
    /// login panel. It then waits for the panel to register, waits another half second, and only
    /// then asks the SDK to log in. The result arrives in SDKLoginSuccess.
    /// </summary>
    IEnumerator SDKLogin()
    {
        UniSDKU3DManager.Instance.InitSdkChannel();
        UniSDKU3DManager.Instance.SdkInit();
        // 在获取到serverlist之前请求游戏公告
        MainThread.instance.StartCoroutine(ShowLoginNotice(null, null));
        // 由于这里跳转到登录界面需要一定时间，所以为了显示登录界面的公告标签，需要在此处等待下UI加载完成
        while (mGamePanel == null)
        {
            yield return 0;
        }
        yield return new WaitForSeconds(0.5f);
        // Channel-specific SDK call made before the login request.
        if (UniSDKU3DManager.IsZenvalorChannel())
        {
            NtUniSdk.Unity3d.SdkU3d.ntIsDarenUpdated();
        }
        UniSDKU3DManager.Instance.SdkLogin();
    }


    /// <summary>
    /// Releases the loading counter and the network connection, resets the state, and requests the
    /// server list again with the same callbacks as a normal login.
    /// </summary>
    public void LoginFailRelogin()
    {
        loginState = LoginState.Null;
        Singleton<LoadingMgr>.Instance.Release();
        MainThread.instance.net.Release();
        MainThread.instance.StartCoroutine(
            RequestLoginCenterAndLogin(this.mUid,
            new httpLoginDelegate(WWWHttpRequestSuc),
            new httpLoginDelegate(WWWHttpRequestFail)));
    }


    /// <summary>
    /// 从游戏里切换账户登陆，在这个之前保存了上次的登陆模式
    /// </summary>
    /// <returns></returns>
    public IEnumerator SDKClearRelogin()
    {
        // Captured before any yield, so the checks below use the state as it was when the
        // coroutine started.
        DallavikLoginState last_login_state = UniSDKU3DManager.Instance.game_login_state;
        // 在游戏里切换账户的情况
        if (UniSDKU3DManager.Instance.game_login_state != DallavikLoginState.Login_At_Acount_Panel)
        {
            // Unless login began from the account panel, the login panel is opened and awaited
            // first.
            MainThread.instance.StartCoroutine(ShowLoginNotice(null, null));
            while (mGamePanel == null)
            {
                yield return 0;
            }
        }




        // Only channels that show the change-account icon take this branch, and only when login
        // did not start from the account panel.
        if (UniSDKU3DManager.Instance.IsShowChangeAccountIcon() && last_login_state != DallavikLoginState.Login_At_Acount_Panel)
        {
            bool isFloatBtnLogout = last_login_state == DallavikLoginState.Login_At_In_Game_FloatBtn_Logout ? true : false;
            bool isInGameChangeAccount = last_login_state == DallavikLoginState.Login_At_In_Game_Change_Acount ? true : false;
            // SDKLoginSuccess is registered again so a new SDK login result restarts the server
            // list request.
            yield return new WaitForSeconds(0.2f);
            UniSDKU3DManager.Instance.m_loginCB = SDKLoginSuccess;
            // For one channel a float-button logout ends here and leaves the rest to the SDK
            // callback just registered.
            if (isFloatBtnLogout && LMSdkChannel.IsKuaifaChannel())
            {
                yield break;
            }
            // States other than an in-game account change or a network-error logout re-show the
            // SDK login, either directly or as an account change, and then stop; those two states
            // fall through to the server list request with the current SDK identity.
            if (!isInGameChangeAccount && last_login_state != DallavikLoginState.Login_At_In_Network_Error_Logout)
            {
                if (UniSDKU3DManager.IsZenvalorChannel() || LMSdkChannel.IsHuaweiChannel() || LMSdkChannel.IsAppchinaChannel())
                {
                    NtUniSdk.Unity3d.SdkU3d.ntLogin();
                }
                else
                {
                    UniSDKU3DManager.Instance.SdkChangeAccount();
                }
                yield break;
            }
        }
        // 向登陆中心请求
        MainThread.instance.StartCoroutine(
            RequestLoginCenterAndLogin(this.mUid,
            new httpLoginDelegate(WWWHttpRequestSuc),
            new httpLoginDelegate(WWWHttpRequestFail)));

    }

    /// <summary>
    /// 得到SDK的返回OK，下面就进行登陆中心的请求
    /// </summary>
    public void SDKLoginSuccess(object p)
    {
        // Marks that a first login happened, then starts the server list request; the request
        // reads the uid from the SDK itself, so an empty uid is passed.
        if (!isFirstLogin)
        {
            isFirstLogin = true;
        }
        string _uid = UniSDKU3DManager.Instance.SDKUid();
        MainThread.instance.StartCoroutine(
            RequestLoginCenterAndLogin(string.Empty,
            new httpLoginDelegate(WWWHttpRequestSuc),
            new httpLoginDelegate(WWWHttpRequestFail)));
    }

    /// <summary>
    /// Called when a server is picked; while a connection is pending or done it only shows a hint
    /// and returns.
    /// </summary>
    public void EnterServer(UILogonAgent.ServerInfoEx serverInfo, ConnServerDelegate conn)
    {
        if (loginState != LoginState.Null)
        {
            // 正在连接
            ClientCodeMessage.DefaultHint("outoff_8");
            return;
        }

        connServerHandler = conn;
        lastServerId = serverInfo.serverId;
        lastServerName = serverInfo.name;
        lastServerGroupName = serverInfo.area;

        // The address is stored in the config and as the last login server before connecting.
        MainThread.instance.config.SetServerAddress(serverInfo.ip, serverInfo.port, serverInfo.name);
        LoginConst.SetLastLoginServerInfo(serverInfo);

        int port;
        // The port arrives as a string, e.g. "8001" becomes 8001; if it does not parse, no
        // connection is tried and loginState stays Null.
        if (int.TryParse(serverInfo.port, out port))
        {
            ConnectToServer(serverInfo.ip, port);
        }
    }

    public void ConnectToServer(string address, int port)
    {
        // With no network a hint is shown and the state stays Null, so the player can try again.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ClientCodeMessage.DefaultHint("login_no_network");
        }
        else
        {
            loginState = LoginState.Connecteding;
            // This AddRef is balanced by the SubRef in OnConnected or OnConnectFail, whichever
            // callback the network layer calls.
            Singleton<LoadingMgr>.Instance.AddRef();
            MainThread.instance.net.ConnectToServer(address, port, OnConnected, OnConnectFail);
        }
    }

    /// <summary>
    /// Socket success callback: marks the state and sends the first-activation device packet and
    /// then the login packet on the same socket.
    /// </summary>
    private void OnConnected()
    {
        loginState = LoginState.LoginSuc;
        Singleton<LoadingMgr>.Instance.SubRef();
        // 发送设备信息
        if (PlayerPrefs.GetInt("FirstTimeActivation") == 0)
        {
            // GetInt returns 0 for a missing key, so the device packet goes out once per install
            // until the prefs are cleared.
            PlayerPrefs.SetInt("FirstTimeActivation", 1);
            Dictionary<string, System.Object> map = new Dictionary<string, System.Object>();
            map.Add("ipv4", SysLogInfo.ip);
            map.Add("ipv6", SysLogInfo.ipv6);
            map.Add("deviceModel", SysLogInfo.device_model);
            map.Add("osName", SysLogInfo.os_name);
            map.Add("osVer", SysLogInfo.os_ver);
            map.Add("macAddr", SysLogInfo.mac_addr);
            map.Add("udid", NtUniSdk.Unity3d.SdkU3d.getUdid());   // 增加udid
            map.Add("appChannel", NtUniSdk.Unity3d.SdkU3d.getAppChannel());  // 增加app_channel
            map.Add("clientVer", SysLogInfo.app_ver);
            Packet packet1 = new Packet(5, (byte)2, new JSONObject(map));
            MainThread.instance.net.SocketSend(packet1);
        }
        // 发送登录信息
        Dictionary<string, System.Object> map2 = new Dictionary<string, System.Object>();
        Packet packet2 = null;
        string session = NtUniSdk.Unity3d.SdkU3d.getPropStr("SESSION");
        map2.Add("isgm", false);
        // The user id comes from the SDK, which RequestServerListWithPostMethod updated from the
        // server's reply.
        map2.Add("userid", UniSDKU3DManager.Instance.SDKUid());
        map2.Add("oldUid", origin_uid);
        map2.Add("ipv4", NtUniSdk.Unity3d.SdkU3d.getPropStr("DEVICE_IP"));
        map2.Add("ipv6", SysLogInfo.ipv6);
        map2.Add("deviceModel", SysLogInfo.device_model);
        map2.Add("osName", SysLogInfo.os_name);
        map2.Add("osVer", SysLogInfo.os_ver);
        map2.Add("macAddr", UniSDKU3DManager.GetMacAddress());
        map2.Add("udid", NtUniSdk.Unity3d.SdkU3d.getUdid());   // 增加udid
        map2.Add("appChannel", NtUniSdk.Unity3d.SdkU3d.getAppChannel());   // 增加app_channel
        map2.Add("clientVer", SysLogInfo.app_ver);
        map2.Add("accountId", NtUniSdk.Unity3d.SdkU3d.getPropStr("FULL_UIN"));  //新添加账户号字段
        map2.Add("token1", string.Empty);  //验证token
        map2.Add("isp", SysLogInfo.isp);
        map2.Add("network", SysLogInfo.network);
        map2.Add("screenWidth", Screen.width);
        map2.Add("screenHeight", Screen.height);
        map2.Add("devId", NtUniSdk.Unity3d.SdkU3d.getPropStr("DEVICE_ID"));
        // Server chosen in EnterServer; 0 if no server was chosen before connecting.
        map2.Add("serverId", lastServerId);
        map2.Add("platform", NtUniSdk.Unity3d.SdkU3d.getPlatform());
        map2.Add("channel", NtUniSdk.Unity3d.SdkU3d.getChannel());
        map2.Add("sdkVersion", NtUniSdk.Unity3d.SdkU3d.getSDKVersion(NtUniSdk.Unity3d.SdkU3d.getChannel()));
        // Null if no server list response has succeeded yet.
        map2.Add("address", root_doc_server);
        map2.Add("root", NtUniSdk.Unity3d.SdkU3d.IsRoot());

        // The JSON map is wrapped in a Packet and sent right after the optional device packet.
        packet2 = new Packet(1, (byte)2, new JSONObject(map2));

        MainThread.instance.net.SocketSend(packet2);
    }

    /// <summary>
    /// Socket failure callback: balances the loading counter and returns to Null so EnterServer can
    /// be used again.
    /// </summary>
    private void OnConnectFail(string callbackMSG, SocketError error)
    {
        Singleton<LoadingMgr>.Instance.SubRef();
        // 连接失败
        loginState = LoginState.Null;
        string str = ClientCodeMessage.GetText("login_conn_error_tip");
        MainThread.instance.nguiManager.hintPanel.ShowHint(str, 0f);
        // Lets the caller of EnterServer react to the failure; it is not invoked on success.
        if (connServerHandler != null)
        {
            connServerHandler();
        }
    }

    /// <summary>
    /// Success callback of the server list request; opens or refreshes the panel with a resolved
    /// server.
    /// </summary>
    public void WWWHttpRequestSuc()
    {
        OpenLoginGamePanel(SdkLoginGameState.SdkSucc);
    }

    /// <summary>
    /// Ends the change-account toggle early and shows the panel as a successful login.
    /// </summary>
    public void UpdateSdkChangeAccount()
    {
        this.toggle_on_change_sdk_account = false;
        OpenLoginGamePanel(SdkLoginGameState.SdkSucc);
    }

    /// <summary>
    /// Until this is called, SDKLogin and SDKClearRelogin keep waiting, and OpenLoginGamePanel
    /// opens a new panel instead of updating one.
    /// </summary>
    public void RegisterLoginGamePanel(LoginGamePanel gamePanel)
    {
        mGamePanel = gamePanel;
    }

    /// <summary>
    /// Resolves which server the login panel should offer and sets the error text and flag. It then
    /// updates the registered panel or opens a new one, and finally clears max_server_info.
    /// </summary>
    public void OpenLoginGamePanel(SdkLoginGameState login_state)
    {
        UILogonAgent.RoleServerInfo lastInfo = null;
        // 默认进入游戏服
        List<UILogonAgent.ServerInfoEx> tuijianInfo = MainThread.instance.nguiManager.logonAgent.tuijianServerInfos;
        UILogonAgent.RoleServerInfo lastGameInfo = MainThread.instance.nguiManager.logonAgent.lastServerInfo;

        // Error states leave lastInfo null, so the panel gets no server.
        if (login_state == SdkLoginGameState.SdkNullUid)
        {
            last_login_game_error_info = ClientCodeMessage.GetText("login_none_uid");
            login_state_flag = false;
        }
        else if (login_state == SdkLoginGameState.SdkSauthError)
        {
            last_login_game_error_info = ClientCodeMessage.GetText("login_sauth_error");
            login_state_flag = false;
        }
        else if (login_state == SdkLoginGameState.SdkSucc)
        {
            last_login_game_error_info = string.Empty;
            login_state_flag = true;
            // Priority order: the server of the previous role, then the first recommended server,
            // then the highest-id server. If none exist, an error text is shown and the flag stays
            // false.
            if (lastGameInfo != null)
            {
                lastInfo = lastGameInfo;
            }
            else if (tuijianInfo != null && tuijianInfo.Count != 0)
            {
                lastInfo = new UILogonAgent.RoleServerInfo();
                lastInfo.serverInfo = tuijianInfo[0];
            }
            // 兼容2.0以前版本，没有推荐
            else if (max_server_info != null)
            {
                lastInfo = new UILogonAgent.RoleServerInfo();
                lastInfo.serverInfo = max_server_info;
            }
            else
            {
                last_login_game_error_info = StrUtil.GetStr("服务器数据异常");
                login_state_flag = false;
                Debuger.LogError("没有上次login server记录，也没有推荐!");
            }
        }

        // A registered panel is updated in place; otherwise the login game panel is opened and
        // told to return to the account panel.
        if (mGamePanel != null)
        {
            mGamePanel.UpdatePanel(lastInfo);
        }
        else
        {
            NGUIManager.ShowAndHidePanelData panel_info = new NGUIManager.ShowAndHidePanelData();
            panel_info.panelName = UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL);
            panel_info.parms = lastInfo;
            panel_info.lastType = UIPanelName.PanelNameType.PANEL_LOGIN_ACCOUNT_PANEL;
            panel_info.lastParms = null;
            panel_info.shouldUpdate = true;
            MainThread.instance.nguiManager.ShowPanelAndHidePanel(panel_info);
        }
        UIPanelServerSelect.Fresh();
        last_login_game_state = login_state;
        // Cleared so the fallback never outlives the response that built it.
        max_server_info = null;
    }

    /// <summary>
    /// Failure callback of the server list request; clears the change-account toggle and shows the
    /// panel in its error state.
    /// </summary>
    public void WWWHttpRequestFail()
    {
        this.toggle_on_change_sdk_account = false;
        OpenLoginGamePanel(SdkLoginGameState.SdkSauthError);
        string error = ClientCodeMessage.GetText("login_www_error");
    }

    /// <summary>
    /// Returns the resources pack version, or 0.0.0 when no valid pack or config is loaded.
    /// </summary>
    public static Version GetVersion()
    {
        if (ResourcesPack.IsVaild && ProgramConfig.Default != null)
        {
            return ResourcesPack.Current.config.version;
        }
        return new Version(0, 0, 0);
    }

    /// <summary>
    /// Posts the SDK user id to the login server, decrypts the reply and hands it to
    /// ParseLoginData. It always ends by setting isSauthEnd, after calling loginSuc only when
    /// parsing succeeded and loginFail in every other case.
    /// </summary>
    IEnumerator RequestServerListWithPostMethod(string uid, string loginIP, httpLoginDelegate loginSuc = null, httpLoginDelegate loginFail = null, Action ongmfunbegin = null, Action ongmfunend = null)
    {
        if (login_sauth_block)
        {
            yield break;
        }
        isSauthEnd = false;
        // The notice coroutine starts in parallel and waits on isSauthEnd, so the notice download
        // follows this request.
        MainThread.instance.StartCoroutine(ShowNoticeWaitSauth());

        WWWForm post_data = new WWWForm();
        JSONObject user_data = new JSONObject();

        string post_uid = string.Empty;
        // Defaults used when no resources pack is loaded; otherwise the pack version and
        // configured channel replace them.
        string post_version = "0.0.0";
        string post_channel = SDKPlatform.Platform;
        post_uid = UniSDKU3DManager.Instance.SDKUid();

        
        // Kept on the instance so OnConnected can send it later as "oldUid".
        origin_uid = string.IsNullOrEmpty(NtUniSdk.Unity3d.SdkU3d.getPropStr("ORIGIN_GUEST_UID")) ? string.Empty : NtUniSdk.Unity3d.SdkU3d.getPropStr("ORIGIN_GUEST_UID");

        if (ResourcesPack.IsVaild && ProgramConfig.Default != null)
        {
            post_version = ResourcesPack.Current.config.version.ToString();
            post_channel = ProgramConfig.Default.server_channel;
        }

        user_data.put("userId", post_uid);
        user_data.put("ip", SysLogInfo.ip);
        user_data.put("devId", NtUniSdk.Unity3d.SdkU3d.getPropStr("DEVICE_ID"));
        user_data.put("udid", NtUniSdk.Unity3d.SdkU3d.getUdid());
        user_data.put("app_channel", NtUniSdk.Unity3d.SdkU3d.getAppChannel());
        user_data.put("token", UniSDKU3DManager.GetSdkSession());
        user_data.put("platform", NtUniSdk.Unity3d.SdkU3d.getPlatform());
        user_data.put("channel", NtUniSdk.Unity3d.SdkU3d.getChannel());
        user_data.put("sdk_version", NtUniSdk.Unity3d.SdkU3d.getSDKVersion(NtUniSdk.Unity3d.SdkU3d.getChannel()));
        user_data.put("oldUid", origin_uid);
        user_data.put("cpid", LMSdkChannel.GetCPID());
        user_data.put("specialUserId", NtUniSdk.Unity3d.SdkU3d.getPropStr("USER_ID"));

        post_uid = UniSDKU3DManager.Instance.SDKUid();
        // The form body carries only the userId field.
        post_data.AddField("userId", post_uid);
        // post
        string post_url = "http://" + loginIP + Http_login_server_post_suff;
        WWW loginWWW = new WWW(post_url, post_data);
        // Polled once per frame until the request finishes; there is no timeout.
        while (!loginWWW.isDone)
        {
            yield return 0;
        }
        string errorRet = string.Empty;
        // On a transport error, failure is reported and the coroutine ends with isSauthEnd set.
        if (!string.IsNullOrEmpty(loginWWW.error))
        {
            // 连接错误
            errorRet = "WWW error: " + loginWWW.error;
            Debuger.ErrorLog("login server:{0} ERROR:{1}", post_url, errorRet);
            if (loginFail != null)
            {
                loginFail();
            }
            isSauthEnd = true; yield break;
        }

        byte[] buffer = loginWWW.bytes;
        // The reply is decrypted in place with Tea16 and NetPassword.receive_pass, then read as
        // UTF-8 JSON.
        Encrypt.Tea16.decrypt(buffer, 0, buffer.Length, NetPassword.receive_pass);
        string serverListData = System.Text.Encoding.UTF8.GetString(buffer);
        buffer = null;

        loginWWW.Dispose();
        if (!string.IsNullOrEmpty(serverListData))
        {
            JSONObject json = new JSONObject(serverListData);
            int code = json.getInt("code");
            // Code 0 means success; any other code goes to the failure path below.
            if (code == 0)
            {
                bool gmFlag = json.getBoolean("flag");
                string user_id = json.getString("userId");
                string access_token = json.getString("accessToken");
                // The returned user id and access token replace the SDK values, so later SDKUid()
                // calls return the server's id.
                NtUniSdk.Unity3d.SdkU3d.setPropStr("UIN", user_id);
                LMSdkChannel.SetSdkToken(access_token);
                UniSDKU3DManager.Instance.userInfo.sdkUid = user_id;
                root_doc_server = json.getString("address");

                if (ParseLoginData(json, code))
                {
                    if (loginSuc != null)
                    {
                        loginSuc();
                    }
                    isSauthEnd = true; yield break;
                }
            }
        }
        // Reached for an empty body, a non-zero code, or a false result from ParseLoginData.
        if (loginFail != null)
        {
            loginFail();
        }

        isSauthEnd = true;
    }

    /// <summary>
    /// Shows an empty notice panel at once, waits for the server list request to finish, then
    /// downloads and shows the real notice text.
    /// </summary>
    public IEnumerator ShowNoticeWaitSauth()
    {

        if (!Is_Init_Show_Notice)
        {
            yield break;
        }
        Is_Init_Show_Notice = false;

        // Balanced by the SubRef after the download, which runs whether it succeeds, fails or
        // times out.
        Singleton<LoadingMgr>.Instance.AddRef();
        // 先弹出显示为空的公告
        MainThread.instance.nguiManager.gameNoticeAgent.ReceiveNoticeData(string.Empty);
        // 等待面板显示
        while (MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_GAMENOTICE) == null)
        {
            yield return 0;
        }

        // Waits for either outcome of the server list request.
        while (!isSauthEnd)
        {
            yield return 0;
        }



        string notice_address = LoginInfo.note;
        WWW loginNotifyWWW = new WWW(notice_address);
        PackTool.TimeCheck tc = new PackTool.TimeCheck(true);
        while (!loginNotifyWWW.isDone)
        {
            // Once tc.delay reaches 5 the download is disposed and nulled, which the check below
            // reports as a timeout.
            if(tc.delay >= 5)
            {
                loginNotifyWWW.Dispose();
                loginNotifyWWW = null;
                break;
            }
            yield return 0;
        }

        Singleton<LoadingMgr>.Instance.SubRef();
        // Lets the next server list request run.
        login_sauth_block = false;

        if (loginNotifyWWW == null || !string.IsNullOrEmpty(loginNotifyWWW.error))
        {
            // 连接错误
            Debuger.ErrorLog("login notify ERROR:{0}", loginNotifyWWW == null ? "time out!" : loginNotifyWWW.error);
            notifyInfo = string.Empty;
        }
        else
        {
            notifyInfo = loginNotifyWWW.text;
            loginNotifyWWW.Dispose();

            this.nowNotifyText = notifyInfo;
            if (MainThread.instance.nguiManager.gameNoticeAgent != null && !string.IsNullOrEmpty(notifyInfo))
            {
                MainThread.instance.nguiManager.gameNoticeAgent.ReceiveNoticeData(notifyInfo);
            }
        }
        //显示公告时允许  关闭公告面板
        if (MainThread.instance.nguiManager.gameNoticeAgent != null)
            MainThread.instance.nguiManager.gameNoticeAgent.SetEnableClosePanel(true);
    }
    /// <summary>
    /// 与2.2.0以上的服务器对接暂时屏蔽此段代码
    /// </summary>
    /// <param name="gmFlag"></param>
    /// <returns></returns>
    public IEnumerator ShowNotice(bool gmFlag)
    {

        // Shares the one-shot gate with ShowNoticeWaitSauth.
        if (!Is_Init_Show_Notice)
        {
            yield break;
        }
        Is_Init_Show_Notice = false;
        string notice_address = string.Empty;
        // gmFlag picks which notice address to load.
        if (gmFlag)
        {
            notice_address = "http://update.example/notice_QA";
        }
        else
        {
            notice_address = "http://update.example/notice";
        }
        WWW loginNotifyWWW = new WWW(notice_address);
        while (!loginNotifyWWW.isDone)
        {
            yield return 0;
        }

        if (!string.IsNullOrEmpty(loginNotifyWWW.error))
        {
            // 连接错误
            Debuger.LogError("login notify ERROR:" + loginNotifyWWW.error);
            notifyInfo = string.Empty;
        }
        else
        {
            notifyInfo = loginNotifyWWW.text;
            this.nowNotifyText = notifyInfo;
            if (MainThread.instance.nguiManager.gameNoticeAgent != null && !string.IsNullOrEmpty(notifyInfo))
            {
                MainThread.instance.nguiManager.gameNoticeAgent.ReceiveNoticeData(notifyInfo);
                // After passing the text on, waits until the notice panel exists.
                while (MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_GAMENOTICE) == null)
                {
                    yield return 0;
                }
            }

        }
        loginNotifyWWW.Dispose();
        
    }

    /// <summary>
    /// Starts RequestServerListWithPostMethod as a separate coroutine and ends at once, so the
    /// request's result arrives only through loginSuc or loginFail.
    /// </summary>
    public IEnumerator RequestLoginCenterAndLogin(string uid = "", httpLoginDelegate loginSuc = null, httpLoginDelegate loginFail = null, Action gmfunbegin = null, Action gmfunend = null, Action usedagrbegin = null, Action usedagrend = null)
    {
        string loginIP = GetAddress();
        MainThread.instance.StartCoroutine(RequestServerListWithPostMethod(uid, loginIP, loginSuc, loginFail, gmfunbegin, gmfunend));
        yield break;
    }

    /// <summary>
    /// Stores the resources pack id from prefs, yields once, then opens the login panel in its
    /// error state with no server, before any server list arrives.
    /// </summary>
    public IEnumerator ShowLoginNotice(Action beginaction, Action endaction)
    {
        if (PlayerPrefs.GetString("ResourcesPackId") != null)
        {
            MainThread.instance.ResourcesPackId = PlayerPrefs.GetString("ResourcesPackId");
        }
        yield return new WaitForSeconds(0F);
        OpenLoginGamePanel(SdkLoginGameState.SdkSauthError);
        
    }
    /// <summary>
    /// Turns the server list JSON into area groups, recommended servers, the previous role's server
    /// and history roles, then stores them on the logon agent. It returns true for code 0 and false
    /// otherwise.
    /// </summary>
    private bool ParseLoginData(JSONObject json, int code)
    {
        if (code == 0)
        {
            List<UILogonAgent.AreaInfoEx> areaInfos = new List<UILogonAgent.AreaInfoEx>();
            UILogonAgent.ServerInfoEx serverInfo = null;
            JSONArray serverArray = json.getJSONArray("serverList");
            int servercount = serverArray.Count();
            JSONObject serverJson = null;
			// A fresh copy of the highest-id server is tracked during the loop. Because of <=, a
			// tie goes to the later entry: ids 3, 7, 7 keep the second 7.
			max_server_info = new UILogonAgent.ServerInfoEx();
			int temporary_status = Int32.MinValue;
            for (int i = 0; i < servercount; i++)
            {
                serverInfo = new UILogonAgent.ServerInfoEx();
                serverJson = serverArray.getJSONObject(i);
                string channel = serverJson.getString("channel");
                string gameName = serverJson.getString("game");
                int index = serverJson.getInt("index");
                string ip = serverJson.getString("ip");
                string port = serverJson.getString("port");
                string hotState = serverJson.getString("recommendState");
                int serverId = serverJson.getInt("serverId");
                int serverStatus = serverJson.getInt("serverState");
                string serverName = serverJson.getString("serverName");
                // 根据2.2.0更改
                int isNewServer = serverJson.getInt("newserver");
                // Server state 0 is maintenance, 1 is operating, and any other value is unknown.
                switch (serverStatus)
                {
                    case 0:
                        serverInfo.state = UILogonAgent.ServerInfoEx.NetState.Maintain;
                        break;
                    case 1:
                        serverInfo.state = UILogonAgent.ServerInfoEx.NetState.Operate;
                        break;
                    default:
                        serverInfo.state = UILogonAgent.ServerInfoEx.NetState.Unkown;
                        break;
                }
                // Maps the recommend label to a flag: recommended, hot, new or empty. An unknown
                // label becomes Empty and logs an error.
                switch (hotState)
                {
                    case "推荐":
                        serverInfo.flag = UILogonAgent.ServerInfoEx.ServerFlag.Tuijian;
                        break;
                    case "热服":
                        serverInfo.flag = UILogonAgent.ServerInfoEx.ServerFlag.Hot;
                        break;
                    case "新服":
                        serverInfo.flag = UILogonAgent.ServerInfoEx.ServerFlag.New;
                        break;
                    case "空":
                        serverInfo.flag = UILogonAgent.ServerInfoEx.ServerFlag.Empty;
                        break;
                    default:
                        serverInfo.flag = UILogonAgent.ServerInfoEx.ServerFlag.Empty;
                        Debuger.LogError("Server hot is error!!!");
                        break;
                }
                // The integer newserver value is cast straight to CreateState with no range check.
                serverInfo.createState = (UILogonAgent.ServerInfoEx.CreateState)isNewServer;
                serverInfo.ip = ip;
                serverInfo.port = port;
                serverInfo.area = gameName;
                serverInfo.name = serverName;
                serverInfo.serverId = serverId;
				if (temporary_status <= serverInfo.serverId) {
					temporary_status = serverInfo.serverId;
					max_server_info.ip = ip;
					max_server_info.port = port;
					max_server_info.area = gameName;
					max_server_info.name = serverName;
					max_server_info.serverId = serverId;
					max_server_info.flag = serverInfo.flag;
					max_server_info.state = serverInfo.state;
				}
                // server
                UILogonAgent.AreaInfoEx areaInfo = areaInfos.Find((a) => { 
                    return serverInfo.area == a.area; 
                });
                if (areaInfo == null)
                {
                    areaInfo = new UILogonAgent.AreaInfoEx();
                    areaInfo.area = serverInfo.area;
                    areaInfos.Add(areaInfo);
                }
                areaInfo.serverInfos.Add(serverInfo);
            }
            List<UILogonAgent.ServerInfoEx> tuijianInfos = new List<UILogonAgent.ServerInfoEx>();    // 推荐
            List<UILogonAgent.RoleServerInfo> hisRoleInfos = new List<UILogonAgent.RoleServerInfo>();// 历史服务器
            UILogonAgent.RoleServerInfo lastRoleInfo = null;
            LoginRoleInfo preRoleInfo = null;
            Dictionary<long, LoginRoleInfo> historyRoles = new Dictionary<long, LoginRoleInfo>();
            JSONObject userRoles = json.getJSONObject("userRoles");
            string userId = userRoles.getString("userId");
            JSONObject preRole = userRoles.getJSONObject("preRole");
            // An empty preRole object means there is no previous role.
            if (preRole.Count() != 0)
            {
                preRoleInfo = new LoginRoleInfo();
                int roleSerId = preRole.getInt("serverId");
                int roleLvl = preRole.getInt("level");
                string roleName = preRole.getString("name");
                preRoleInfo.serverId = roleSerId;
                preRoleInfo.roleLvL = roleLvl;
                preRoleInfo.roleName = roleName;
            }
            JSONArray userRoleArr = userRoles.getJSONArray("roles");
            int userRolesCount = userRoleArr.Count();
            JSONObject eachRole = null;
            for (int ii = 0; ii < userRolesCount; ii++)
            {
                eachRole = userRoleArr.getJSONObject(ii);
                int serverId = eachRole.getInt("serverId");
                int roleLvl = eachRole.getInt("level");
                string roleName = eachRole.getString("name");
                LoginRoleInfo roleInfo = new LoginRoleInfo();
                roleInfo.serverId = serverId;
                roleInfo.roleLvL = roleLvl;
                roleInfo.roleName = roleName;
                // When several roles share a server id, the first one is kept.
                if (!historyRoles.ContainsKey(serverId))
                {
                    historyRoles.Add(serverId, roleInfo);
                }
            }

            foreach (UILogonAgent.AreaInfoEx area in areaInfos)
            {
                foreach (UILogonAgent.ServerInfoEx server in area.serverInfos)
                {
                    // If more than one server matches the previous role's id, the last match wins.
                    if (preRoleInfo != null)
                    {
                        if (server.serverId == preRoleInfo.serverId)
                        {
                            lastRoleInfo = new UILogonAgent.RoleServerInfo();
                            lastRoleInfo.serverInfo = server;
                            lastRoleInfo.roleData = new UILogonAgent.HistoryRoleData();
                            lastRoleInfo.roleData.roleName = preRoleInfo.roleName;
                            lastRoleInfo.roleData.level = preRoleInfo.roleLvL.ToString();
                            lastRoleInfo.roleData.server = server.name;
                        }
                    }
                    // 添加推荐服务器
                    if (server.flag == UILogonAgent.ServerInfoEx.ServerFlag.Tuijian)
                    {
                        tuijianInfos.Add(server);
                    }

                    // 添加历史服务器
                    long hisServerId = server.serverId;
                    LoginRoleInfo role = null;
                    // historyRoles uses long keys; the int server ids convert implicitly both when
                    // added and when looked up here.
                    if (historyRoles.TryGetValue(hisServerId, out role))
                    {
                        UILogonAgent.RoleServerInfo roleinfo = new UILogonAgent.RoleServerInfo();
                        roleinfo.serverInfo = server;
                        roleinfo.roleData = new UILogonAgent.HistoryRoleData();
                        roleinfo.roleData.roleName = role.roleName;
                        roleinfo.roleData.level = role.roleLvL.ToString();
                        roleinfo.roleData.server = server.name;
                        hisRoleInfos.Add(roleinfo);
                    }
                }
            }
            // OpenLoginGamePanel later reads lastServerInfo and tuijianServerInfos from here.
            MainThread.instance.nguiManager.logonAgent.areaInfos = areaInfos;
            MainThread.instance.nguiManager.logonAgent.lastServerInfo = lastRoleInfo;
            MainThread.instance.nguiManager.logonAgent.hisServerInfos = hisRoleInfos;
            MainThread.instance.nguiManager.logonAgent.tuijianServerInfos = tuijianInfos;

            return true;
        }

        // 没有的时候
        return false;
    }

    /// <summary>
    /// 统一派发切换账户事件
    /// </summary>
    /// <returns></returns>
    public IEnumerator ToggleLoginGame()
    {
        // 切换账户的动作
        this.toggle_on_change_sdk_account = true;
        // 延时4秒后恢复
        yield return new WaitForSeconds(4f);

        // Cleared after four seconds. If the coroutine runs twice, the first run to finish clears
        // the flag for both.
        this.toggle_on_change_sdk_account = false;
    }

    /// <summary>
    /// Starts the return to the login scene once any room change has ended.
    /// </summary>
    public void InGameRelogin(object p)
    {
        MainThread.instance.StartCoroutine(JumpToChangeLogin());
    }

    public IEnumerator JumpToChangeLogin()
    {
        // Waits while the room manager reports a change in progress.
        while (MainThread.instance.roomManager.isChangeing)
        {
            yield return 0;
        }
        // Re-arms the notice so it shows again after returning to login.
        Is_Init_Show_Notice = true;
        SceneChange.GotoSelectMode(null);
    }


    /// <summary>
    /// Stores the login state that StartLogin and SDKClearRelogin branch on, then returns to the
    /// login scene.
    /// </summary>
    public void InGameRefreshLogin(DallavikLoginState loginState)
    {
        UniSDKU3DManager.Instance.game_login_state = loginState;
        LoginManager.Instance.InGameRelogin(null);
    }

    /// <summary>
    /// Defaults to the network-error logout state, which makes SDKClearRelogin request the server
    /// list directly.
    /// </summary>
    public void InGameRefreshLogin()
    {
        this.InGameRefreshLogin(DallavikLoginState.Login_At_In_Network_Error_Logout);
    }

    /// <summary>
    /// Sets the flag and asks a registered panel to refresh.
    /// </summary>
    public void UpdateZenvalorManagerFlag()
    {
        isZenvalorManagerUpdate = true;
        if (mGamePanel != null)
        {
            mGamePanel.UpdateFlag();
        }
    }

    /// <summary>
    /// Clears the success flag and resets the panel's error server name if a panel is registered.
    /// </summary>
    public void SdkLogoutResetFailFlag()
    {
        LoginManager.Instance.login_state_flag = false;
        if (mGamePanel != null)
        {
            mGamePanel.ResetErrorServerName();
        }
    }
}

/// <summary>
/// Plain holder that ParseLoginData fills from the preRole object and from each entry of the roles
/// array.
/// </summary>
public class LoginRoleInfo
{
    public int serverId;
    public int roleLvL;
    public string roleName;
}
