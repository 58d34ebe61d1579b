/*
 * Wraps the static SdkU3d calls in a scene-persistent singleton that also receives the SDK's
 * results. Callers store a delegate in a field (m_loginCB, m_orderCheckCB, OnQueryRank and so on)
 * before starting an SDK request, and the matching Sdk…Callback method forwards the result to it
 * later. Only one handler of each kind is held at a time. InitSdkChannel loads the channel config
 * into the shared static fields. SdkInit, GetSDKChangeAccountType and LogoutOrManagerType read
 * that config, so it must run first. Login waits on is_sdk_init_finished, which nothing in this
 * class sets.
 */
using LitJson;
using UnityEngine;
using System.Collections;
using NtUniSdk.Unity3d;
using PackTool;
using System;


public class UniSDKU3DManager : MonoBehaviour
{
	/// <summary>
	/// Result handlers receive the SDK's payload as an untyped object, or null when the callback
	/// method is invoked without an argument.
	/// </summary>
	public delegate void DallavikUniSdkCallbackDelegate (System.Object p);
	/// <summary>
	/// CheckInvalidSdkLogin points this at LoginManager.SDKLoginSuccess, and InGameResetLogin sets
	/// it to null. While it is null, login results are dropped.
	/// </summary>
	public DallavikUniSdkCallbackDelegate m_loginCB;
	public DallavikUniSdkCallbackDelegate m_logoutCB;


	public DallavikUniSdkCallbackDelegate m_leaveSdkCB;
	public DallavikUniSdkCallbackDelegate m_orderCheckCB;
	public DallavikUniSdkCallbackDelegate m_SdkInitAndSplashCB;
	public UniSdkUserInfo userInfo = new UniSdkUserInfo ();

	/// <summary>
	/// Both SdkInit and WaitingLogin read this flag, and neither sets it.
	/// </summary>
	public bool is_sdk_init_finished = false;
	/// <summary>
	/// SdkChangeAccount reads this flag and always resets it to false. When it is set, one account
	/// change skips the logout step.
	/// </summary>
	public bool is_huawei_channel_need_relogin = false;

	/// <summary>
	/// Stays false when no config matched. InitSdkChannel therefore tries the lookup again on every
	/// call until one succeeds.
	/// </summary>
	public bool is_init_sdkchannel_data = false;
	public bool is_begin_game_check_orders = false;


	/// <summary>
	/// Static, so the config outlives any one instance. It is null until InitSdkChannel finds a
	/// config for the channel string.
	/// </summary>
	public static DallavikSdkChannelCfgData current_sdk_cfg_data = null;
	
	/// <summary>
	/// Mirrors whether current_sdk_cfg_data is non-null. GetSDKChangeAccountType tests this flag
	/// instead of the field.
	/// </summary>
	public static bool has_current_sdk_cfg_data = false;
	public DallavikLoginState game_login_state;
	static UniSDKU3DManager m_Instance = null;
	
	/// <summary>
	/// On first access this creates the GameObject, adds the manager and the callback receiver, and
	/// keeps the object across scene loads. The callback module and the GameObject share one name
	/// constant, so keep them equal.
	/// </summary>
	public static UniSDKU3DManager Instance {
		get {
			if (m_Instance == null) {	
				SdkU3d.setCallbackModule (DallavikUniSDKConfig.SDK_CB_MODULE_NAME);
				GameObject go = new GameObject (DallavikUniSDKConfig.SDK_CB_MODULE_NAME);
				m_Instance = go.AddComponent<UniSDKU3DManager> ();
				sdkCallback = go.AddComponent<SdkU3dCallbackMessage> ();
				SceneDestroy.SetDontDestroyOnLoad (go);
				//通知平台
				SdkU3d.setPropStr ("unity3d", "true");

			}
			return m_Instance;
		}
	}



	static SdkU3dCallbackMessage sdkCallback;
	
	void OnApplicationQuit ()
	{

		// After quitting, the next Instance access builds a fresh GameObject instead of returning
		// the old one.
		m_Instance = null;
	}
	
	/// <summary>
	/// Skips init once init has finished, or when the channel config says not to init in game. With
	/// no config loaded, init always runs, so call InitSdkChannel first.
	/// </summary>
	public void SdkInit ()
	{
		if (is_sdk_init_finished) {
			return;
		}
		//配置为不在游戏里init的渠道，则不在这里init
		if (current_sdk_cfg_data != null) {
			if (!current_sdk_cfg_data.is_init_in_game) {
				return;
			}
		}
		SdkU3d.init ();
	}
	
	/// <summary>
	/// 初始化Sdk相关项
	/// 这里不涉及登陆 只初始化渠道数据
	/// </summary>
	public void InitSdkChannel ()
	{
		//当前这些数据需判null且保证数据获取一次初始化之后始终不变
		if (is_init_sdkchannel_data) {
			return;
		}
		// The whole channel string goes to GetSdkCfgData, which matches it against the known
		// configs.
		string strChannelAndData = SdkU3d.getChannel ();
		current_sdk_cfg_data = DallavikUniSDKConfig.GetSdkCfgData (strChannelAndData);
		if (current_sdk_cfg_data == null) {
			is_init_sdkchannel_data = false;
			has_current_sdk_cfg_data = false;
		} else {
			has_current_sdk_cfg_data = true;
			is_init_sdkchannel_data = true;
		}
	}

	/// <summary>
	/// 判断当前Sdk有没有登陆数据
	/// </summary>
	/// <returns>是否有登陆返回，true：没有，false：有</returns>
	public bool IsInvalidSdkLogin ()
	{
		bool is_invalid_login = false;
		// Counts as not logged in when either UIN or SESSION is empty; both must be present to
		// pass.
		if (string.IsNullOrEmpty (SdkU3d.getPropStr ("UIN")) || string.IsNullOrEmpty (SdkU3d.getPropStr ("SESSION"))) {
			is_invalid_login = true;
		}
		
		return is_invalid_login;
	}

	/// <summary>
	/// Points the login callback at LoginManager before calling ntLogin, so the result has a
	/// receiver when it arrives. A true return means a login was started and the caller should wait
	/// for it.
	/// </summary>
	public bool CheckInvalidSdkLogin ()
	{
		bool need_sdk_login = false;
		if (IsInvalidSdkLogin ()) {
			UniSDKU3DManager.Instance.m_loginCB = LoginManager.Instance.SDKLoginSuccess;
			SdkU3d.ntLogin ();
			need_sdk_login = true;
		}
		return need_sdk_login;
	}


	/// <summary>
	/// Waits one frame, then relogs only if the state is still the float-button logout state at
	/// that point.
	/// </summary>
	public IEnumerator IngameWaitingLogoutAndLogin ()
	{
		yield return 0;
		if (game_login_state == DallavikLoginState.Login_At_In_Game_FloatBtn_Logout) {
			LoginManager.Instance.InGameRefreshLogin (DallavikLoginState.Login_At_In_Game_FloatBtn_Logout);
		}
	}
	
	public void RegisterProducts ()
	{
		LMSdkChannel.RegProducts ();
	}
	
	/// <summary>
	/// Checks only UIN, while IsInvalidSdkLogin also requires SESSION. A user can therefore have a
	/// UID and still count as an invalid login.
	/// </summary>
	public bool SdkHasUid ()
	{
		if (string.IsNullOrEmpty (SdkU3d.getPropStr ("UIN"))) {
			return false;
		}
		return true;
	}
	
	[Obsolete ("废弃，使用LMSdkChannel.GetPID 替代")]
	public static string GetPID (PaymentConfig productInfo)
	{
		// Returns lenovoOpenChannelPID when IsLenovoOpenChannel is true, and skuNO otherwise.
		bool is_lenovo_open = IsLenovoOpenChannel ();
		string pid = productInfo.skuNO;
		pid = is_lenovo_open ? productInfo.lenovoOpenChannelPID : pid;
		return pid;
	}

	public void SdkLogin ()
	{
		// Returns at once. The SDK login starts later, from the coroutine.
		StartCoroutine (WaitingLogin ());
	}
	
	IEnumerator WaitingLogin ()
	{
		float begin_time = Time.realtimeSinceStartup;
		// Polls once per frame with no timeout. If the flag is never set, login never starts.
		while (!is_sdk_init_finished) {
			yield return 0;
		}
		
		float elapsed_time = Time.realtimeSinceStartup - begin_time;
		// Adds a fixed 2-second delay when the SDK reports the united-login feature.
		if (SdkU3d.hasFeature ("FEATURE_NEED_UNITED_LOGIN")) {
			yield return new WaitForSeconds (2.0f);
		}

		// Once the first login on this channel is done, this path fetches the announcement instead
		// of calling ntLogin.
		if (LMSdkChannel.IsBaiduChannel () && LMSdkChannel.IsBaiduFirstLoginDone) {
			SdkU3d.ntGetAnnouncementInfo ();
		} else {
			SdkU3d.ntLogin ();
		}
	}
	
	/// <summary>
	/// Each Sdk…Callback method forwards to its stored delegate and does nothing when that delegate
	/// is null.
	/// </summary>
	public void SdkLoginCallback (System.Object p = null)
	{
		if (m_loginCB != null) {
			m_loginCB (p);
		}
	}

	public void SdkLogoutCallback (System.Object p = null)
	{
		if (m_logoutCB != null) {
			m_logoutCB (p);
		}
	}
	public void SdkLeaveSdkCallback (System.Object p = null)
	{
		if (m_leaveSdkCB != null) {
			m_leaveSdkCB (p);
		}
	}
	
	public void SdkShowFloatBtn ()
	{
		SdkU3d.ntSetFloatBtnVisible (true);
	}
	
	public void SdkHideFloatBtn ()
	{
		SdkU3d.ntSetFloatBtnVisible (false);
	}
	
	/// <summary>
	/// A null order returns without calling the callback. When the SDK is not logged in, the
	/// callback is also never stored, and a relogin starts instead.
	/// </summary>
	public void SdkCheckOrder (NtOrderInfo orderInfo, DallavikUniSdkCallbackDelegate checkOrderCB)
	{
		if (orderInfo == null) {

			return;
		}
		if (!SdkU3d.hasLogin ()) {
			LoginManager.Instance.InGameRefreshLogin (DallavikLoginState.Login_At_In_Game_Relogin);
			return;
		}
		
		m_orderCheckCB = null;
		// Replaces any pending handler. If two checks overlap, results for both reach the second
		// caller's delegate.
		m_orderCheckCB = checkOrderCB;
		SdkU3d.ntCheckOrder (orderInfo);


	}

	#region orderInfo
	
	/// <summary>
	/// The handler is not cleared after use, so later check results also reach it until
	/// SdkCheckOrder replaces it.
	/// </summary>
	public void SdkCheckOrderCallback (object p)
	{
		if (m_orderCheckCB != null) {
			m_orderCheckCB (p);
		}

	}
	#endregion
	
	public void SdkClearOrderList ()
	{
		// Removes each order the SDK reports as checked, one orderId at a time.
		NtOrderInfo[] checkedOrders = SdkU3d.getCheckedOrders ();
		foreach (NtOrderInfo value in checkedOrders) {
			SdkU3d.removeCheckedOrders (value.orderId);
		}
	}
	
	public void SdkOpenExitView ()
	{
		// Zenvalor players who are in game report leaving before the exit dialog opens or the game
		// quits.
		if (IsZenvalorChannel () && Instance.game_login_state == DallavikLoginState.Login_At_In_Game) {
			// Zenvalor players who are in game report leaving before the exit dialog or quit.
			UpdateUserInfo (LMSdkChannelConst.USERINFO_DATATYPE_leave_game);
		}
		
		// With the exit-view feature, the SDK shows its own dialog and this method does not quit.
		// Without it, the SDK exits and then the app quits.
		if (SdkU3d.hasFeature ("FEATURE_EXIT_VIEW")) {
			SdkU3d.ntOpenExitView ();
		} else {
			SdkU3d.exit ();
			Application.Quit ();
		}


	}
	
	/// <summary>
	/// Unity calls this with true when the app is paused. Only that edge reports user info, and
	/// only while in game on the zenvalor login channel.
	/// </summary>
	void OnApplicationPause (bool pauseStatus)
	{
		//如果在游戏中  并且是网易渠道
		//按下home键时   上传用户信息

		if (pauseStatus && IsZenvalorChannel () && Instance.game_login_state == DallavikLoginState.Login_At_In_Game) {
			UpdateUserInfo (LMSdkChannelConst.USERINFO_DATATYPE_none);
		}

	}


	// 打开账号管理, 可以登出，切换账号等
	public void SdkOpenManager ()
	{
		// This reads the app channel, while IsZenvalorChannel reads the login channel, so the two
		// tests can disagree.
		string appChannel = SdkU3d.getAppChannel ();


		// Only zenvalor app channels have a manager screen; other channels emulate it with logout
		// followed by login.
		if (appChannel.Contains ("zenvalor")) {
			SdkU3d.ntOpenManager ();
		} else {
			SdkU3d.ntLogout ();
			SdkU3d.ntLogin ();
		}
	}

	public void SdkOpenPauseView ()
	{
		
		SdkU3d.ntOpenPauseView ();


	} 
	
	// 打开游戏达人
	public void SdkShowDaren ()
	{
		SdkU3d.ntShowDaren ();
	}
	
	// 判断是否有新的游戏达人推荐
	public void SdkIsDarenUpdated ()
	{
		SdkU3d.ntIsDarenUpdated ();
	}
	
	/// <summary>
	/// Sdks the has login uid.
	/// </summary>
	/// <returns>The has login uid.</returns>

	public string SdkHasLoginUid ()
	{
		// Returns null when the SDK is not logged in. When it is logged in, the raw UIN is
		// returned, even if it is empty.
		string uid = null;
		if (SdkU3d.hasLogin ()) {
			uid = SdkU3d.getPropStr ("UIN");
			if (string.IsNullOrEmpty (uid)) {
				
			}	
		} else {
			
		}
		return uid;
	}
	
	public string SdkFullUid ()
	{
		return SdkU3d.getPropStr ("FULL_UIN");
	}
	
	
	public String last_uid = string.Empty;
	/// <summary>
	/// Always returns a non-empty string. An empty UIN, or the literal "propStr", gives "0". For
	/// example, a UIN of "" returns "0" and "123" returns "123".
	/// </summary>
	public string SDKUid ()
	{

		string uniuin = SdkU3d.getPropStr ("UIN");
		if (uniuin == "propStr") {

			return "0";
		} else {

			string sdkUid = string.IsNullOrEmpty (SdkU3d.getPropStr ("UIN")) ? "0" : SdkU3d.getPropStr ("UIN");

			return sdkUid;

		}

	}

	/// 根据当前SDK配置来定返回类型是包括登出、管理、其他动作
	/// 没有对应配置数据时返回SdkChangeAccountType.NONE
	public SdkChangeAccountType GetSDKChangeAccountType ()
	{
		// Returns NONE until InitSdkChannel has loaded a config, whatever the SDK itself supports.
		if (has_current_sdk_cfg_data) {
			return current_sdk_cfg_data.change_account_type;
		}

		return SdkChangeAccountType.NONE;
	}

	/// <summary>
	/// 是否显示切换账号图标
	/// 根据当前SDK对是否登出及管理中心支持
	/// </summary>
	/// <returns>The show change account icon.</returns>
	public bool IsShowChangeAccountIcon ()
	{
		SdkChangeAccountType change_account_type =
			GetSDKChangeAccountType ();
		// Any type other than NONE shows the icon, including ONLY_LOGIN.
		if (change_account_type == SdkChangeAccountType.NONE) {
			return false;
		} else {
			return true;
		}
	}

	/// 清空SDK登陆数据后重新走SDK登陆
	public void ClearAndRelogin ()
	{
		// Empties UIN and sets SESSION to "not_login", then calls ntLogin. UIN is the value
		// IsInvalidSdkLogin tests.
		SdkU3d.setPropInt ("LOGIN_STAT", 0);
		SdkU3d.setPropStr ("UIN", string.Empty);
		SdkU3d.setPropStr ("SESSION", "not_login");
		SdkU3d.setPropStr ("USR_NAME", string.Empty);
		SdkU3d.ntLogin ();
	}

	/// <summary>
	/// Sdks the type of the change account.
	/// </summary>
	public void SdkChangeAccount ()
	{
		// When the SDK is not logged in, this just logs in, whatever the configured type.
		if (!SdkU3d.hasLogin ()) {
			SdkU3d.ntLogin ();
			return;
		}
		SdkChangeAccountType change_account_type =
			GetSDKChangeAccountType ();
		switch (change_account_type) {

		case SdkChangeAccountType.ONLY_MANAGER:
			// For ONLY_MANAGER, the IsMeizuChannel channel switches account; other channels open
			// the manager.
			if (LMSdkChannel.IsMeizuChannel ()) {

				SdkU3d.ntSwitchAccount ();
			} else {
				SdkU3d.ntOpenManager ();
			}
			break;
		case SdkChangeAccountType.MANAGER_LOGOUT_BOTH:
		case SdkChangeAccountType.ONLY_LOGOUT:
			if (IsHuaweiChannel () && is_huawei_channel_need_relogin) {
				//华为需要先登陆/登出一把	
			} else {

				SdkU3d.ntLogout ();
			}
			// Reset on both branches, so the logout is skipped at most once per time the flag is
			// set.
			is_huawei_channel_need_relogin = false;
			SdkU3d.ntLogin ();
			break;
		case SdkChangeAccountType.ONLY_LOGIN:
			SdkU3d.ntLogin ();
			break;
		case SdkChangeAccountType.ONLY_SWITCH_ACCOUNT:
			SdkU3d.ntSwitchAccount ();
			break;
		case SdkChangeAccountType.NONE:
		default:
			break;
		}
	}

	/// 切换账号重走登陆后，再次登陆的过程中出错需要重登的处理方法
	public void SdkLoginErrorRelogin ()
	{
		// Unlike SdkChangeAccount, this never opens the manager or switches account, and it
		// ignores is_huawei_channel_need_relogin. Every logged-in path ends in ntLogin, with a
		// logout first only for the two logout types.
		if (!SdkU3d.hasLogin ()) {
			SdkU3d.ntLogin ();
			return;
		}
		SdkChangeAccountType change_account_type =
			GetSDKChangeAccountType ();
		if (change_account_type == SdkChangeAccountType.MANAGER_LOGOUT_BOTH ||
		    change_account_type == SdkChangeAccountType.ONLY_LOGOUT) {
			SdkU3d.ntLogout ();
		}
		SdkU3d.ntLogin ();
	}

	/// <summary>
	/// 获取登陆渠道名
	/// </summary>
	/// <returns>The context.</returns>
	public static string LoginChannel ()
	{
		return SdkU3d.getChannel ();
	}

	/// <returns><c>true</c>, if huawei channel was ised, <c>false</c> otherwise.</returns>

	public static bool IsHuaweiChannel ()
	{
		// Unlike the other channel checks, this matches the app channel as well as the login
		// channel.
		if (LoginChannel ().Contains ("huawei")) {
			return true;
		}
		if (AppChannel ().Contains ("huawei")) {
			return true;
		}
		return false;
	}
	
	public static bool IsZenvalorChannel ()
	{
		if (LoginChannel ().Contains ("zenvalor")) {
			return true;
		}
		return false;
	}
	
	public static bool IsLenovoOpenChannel ()
	{
		if (LoginChannel ().Contains ("lenovo_open")) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// To determine whether enjoy versions electronic channel
	/// </summary>
	/// <returns><c>true</c>, if enjoy electronic channel was ised, <c>false</c> otherwise.</returns>
	public static bool IsVovoChannel ()
	{
		if (LoginChannel ().Contains ("nearme_vivo")) {
			return true;
		}
		return false;
	}

    public static string GetSdkSession()
    {
        return SdkU3d.getPropStr("SESSION");

    }


	public static string GetMacAddress ()
	{
		string str_mac = SdkU3d.GetMacAddress ();
		// Turns a null MAC address into an empty string, so callers never get null.
		return string.IsNullOrEmpty (str_mac) ? string.Empty : str_mac;

	}

	/// <summary>
	/// 获取APP渠道名
	/// </summary>
	/// <returns>The context.</returns>

	public static string AppChannel ()
	{
		return SdkU3d.getAppChannel ();
	}
	
	//概括性提示字符
	public static string LabelInfoForSdkAccount ()
	{
		// Both labels are StrUtil.GetStr lookup keys, so changing the literals changes the lookup.
		if (IsZenvalorChannel ()) {
			return StrUtil.GetStr ("用户中心");
		}
		return StrUtil.GetStr ("切换账号");
	}


	public void UpdateUserInfo (string dataType)
	{
		LMSdkChannel.UpdateUserInfo (dataType);
	}

	/// <summary>
	/// Inits the setting.
	/// </summary>
	public void InGameResetLogin ()
	{
		// Clears the login panel, the first-login flags, the server handler and the login
		// callback, and sets the state to in game. OnApplicationPause and SdkOpenExitView only
		// report while that state holds.
		LoginManager.Instance.RegisterLoginGamePanel (null);
		UniSDKU3DManager.Instance.game_login_state = DallavikLoginState.Login_At_In_Game;
		LoginManager.Instance.login_state_flag = false;
		LoginManager.Instance.isFirstLogin = false;
		//这个数据只能在游戏重走SdkUserLogin之前设置为null，否则收到重走登陆的消息就错乱了
		LoginManager.Instance.connServerHandler = null;

		UniSDKU3DManager.Instance.m_loginCB = null;
	}
	
	public void InGameInitSDK (DallavikSdkAccountInfo account_info)
	{
		
		// Resets first, so the state is Login_At_In_Game before the login_game report and the
		// SDK's game-login notice.
		InGameResetLogin ();
		UpdateUserInfo (LMSdkChannelConst.USERINFO_DATATYPE_login_game);
		// The normal user-data report is sent only when the summoner has a firstHeroId.
		bool needUpdateNormlUserInfo = !string.IsNullOrEmpty (GameData.instance.summoner.firstHeroId);
		if (needUpdateNormlUserInfo) {
			UpdateUserInfo (LMSdkChannelConst.USERINFO_DATATYPE_normal_user_data);
		}
		
		LoginManager.Instance.isSuccInGame = true;
		SdkU3d.ntSetFloatBtnVisible (true);
		NtUniSdk.Unity3d.SdkU3d.ntGameLoginSuccess ();
    }

#region 调乱斗
	
	/// <summary>
	/// Applies the friend.
	///请求添加好友
	/// </summary>
	/// <param name="accountId">Account identifier.</param>
	/// <param name="applyFriendHandler">Apply friend handler.</param>
	public void ApplyFriend (string accountId, QuerySdkResultHandler applyFriendHandler)
	{
		
		
		// Each request replaces the stored handler of its kind. The query methods below do the
		// same, so overlapping requests of one kind share the latest handler.
		OnApplyFriend = null;
		OnApplyFriend = applyFriendHandler;
		
		SdkU3d.ntApplyFriend (accountId);
	}
	
	/// <summary>
	/// Querys the friend list.
	/// </summary>
	/// <param name="queryFriendListHandler">Query friend list handler.</param>
	public void QueryFriendList (QuerySdkResultHandler queryFriendListHandler)
	{
		OnQueryFriendList = null;
		OnQueryFriendList = queryFriendListHandler;
		SdkU3d.ntQueryFriendList ();
	}
	
	/// <summary>
	/// Querys the availables invitees.
	/// </summary>
	/// <param name="queryAvailablesInviteesHandler">Query availables invitees handler.</param>
	public void QueryAvailablesInvitees (QuerySdkResultHandler queryAvailablesInviteesHandler)
	{
		OnQueryAvailablesInvitees = null;
		OnQueryAvailablesInvitees = queryAvailablesInviteesHandler;
		SdkU3d.ntQueryAvailablesInvitees ();
	}
	/// <summary>
	/// 查询自己的账号信息
	/// </summary>
	/// <param name="queryMyAccountHandler">Query my account handler.</param>
	
	public void QueryMyAccount (QuerySdkResultHandler queryMyAccountHandler)
	{
		OnQueryMyAccount = null;
		OnQueryMyAccount = queryMyAccountHandler;
		SdkU3d.ntQueryMyAccount ();
	}
	/// <summary>
	/// 好友排行榜
	/// </summary>
	/// <param name="queryRankInfo">Query rank info.</param>
	/// <param name="queryRankHandler">Query rank handler.</param>

	public void QueryRank (QueryRankInfo queryRankInfo, QuerySdkResultHandler queryRankHandler)
	{
		OnQueryRank = null;
		OnQueryRank = queryRankHandler;
		SdkU3d.ntQueryRank (queryRankInfo);
	}
	
	public QuerySdkResultHandler OnApplyFriend;
	public QuerySdkResultHandler OnQueryFriendList;
	public QuerySdkResultHandler OnQueryAvailablesInvitees;
	public QuerySdkResultHandler OnQueryMyAccount;
	
	public QuerySdkResultHandler OnQueryRank;
	/// <summary>
	/// Query results arrive as LitJson JsonData.
	/// </summary>
	public delegate void QuerySdkResultHandler (JsonData jsonResult);
	
#endregion
	
	/// <summary>
	/// 根据是否支持登出及管理中心返回类型
	/// </summary>
	/// <returns>The or manager.</returns>
	public SdkChangeAccountType LogoutOrManagerType ()
	{
		// Builds the type from has_logout and has_manager_center: both give MANAGER_LOGOUT_BOTH,
		// one alone gives its ONLY_ type, and neither gives NONE. It never returns ONLY_LOGIN or
		// ONLY_SWITCH_ACCOUNT, which GetSDKChangeAccountType can return from the config.
		if (current_sdk_cfg_data != null) {
			
			if (current_sdk_cfg_data.has_logout && current_sdk_cfg_data.has_manager_center) {
				return SdkChangeAccountType.MANAGER_LOGOUT_BOTH;
			} else if (current_sdk_cfg_data.has_logout) {
				return SdkChangeAccountType.ONLY_LOGOUT;
			} else if (current_sdk_cfg_data.has_manager_center) {
				return SdkChangeAccountType.ONLY_MANAGER;
			} else {
				return SdkChangeAccountType.NONE;
			}
			
		}
		return SdkChangeAccountType.NONE;
		
	}
}
