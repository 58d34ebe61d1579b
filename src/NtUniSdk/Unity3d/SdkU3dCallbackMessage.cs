/*
 * Receives SDK callbacks as JSON strings, reads the callback type, code and data, and hands each
 * one to a private handler that logs it and updates the shared UniSDKU3DManager and LoginManager
 * singletons. The login and logout handlers act as a state machine on game_login_state. A logout
 * while in game sets a float-button-logout state and starts a waiting coroutine on the manager,
 * and a later successful login turns that state into an account change and relogs in game. Query
 * handlers parse friend data only for logging and pass the raw JSON to optional manager delegates.
 * Two coroutines post form data to remote endpoints and log the parsed reply.
 */
using LitJson;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace NtUniSdk.Unity3d
{
	public class Payment
	{
		/// <summary>
		/// The defaults describe an unpaid result: not successful, with empty order id and error
		/// text.
		/// </summary>
		public bool success = false;
		public string order_id = "";
		public string error_msg = "";

	}
	
	public class SdkU3dCallbackMessage : MonoBehaviour
	{
		//Sdk初始化   回调跳转红包的标识
        private static Dictionary<string, int> dac = new Dictionary<string, int>()
        { 
            {"NeedGotoRedpacket", 17011},
        };
        
		/// <summary>
		/// Expects a JSON object with callbackType, code and data fields. Each handler gets the
		/// integer code and data cast to the type it needs.
		/// </summary>
		public void OnSdkMsgCallback(string jsonstr) {
			log ("CallbackMessage - OnGameSdkCallback message: jsonstr=" + jsonstr);
			
			JsonData result = JsonMapper.ToObject(jsonstr);
			
			// LitJson's explicit casts throw if the field holds a different JSON type, so a
			// non-integer code or a wrongly typed data value stops the dispatch here.
			string callbackType = (string)result["callbackType"];
			int code = (int)result["code"];
			JsonData data = result["data"];
			
			// Callback types are matched exactly, so letter case must match what the SDK sends.
			// Unknown types are only logged by the line at the top of the method.
			switch (callbackType)
			{
			case "OnFinishInit":
				OnFinishInit(code, (string)data);
				break;
			case "OnLoginDone":
				OnLoginDone(code, (string)data);
				break;
			case "onLogoutDone":
				OnLogoutDone(code, (string)data);
				break;
			case "OnLeaveSdk":
				OnLeaveSdk(code, (string)data);
				break;
			case "OnOrderCheck":
				OnOrderCheck(code, data);
				break;
			case "OnContinue":
				OnContinue(code, (string)data);
				break;
			
			case "OnExitView":
				OnExitView(code, (string)data);
				break;
			
			case "OnQueryFriendList":
				OnQueryFriendList(code, data);
				break;
			case "OnQueryAvailablesInvitees":
				OnQueryAvailablesInvitees(code, data);
				break;
			case "OnQueryMyAccount":
				OnQueryMyAccount(code, data);
				break;
			case "OnApplyFriend":
				OnApplyFriend(code, data);
				break;
			case "OnIsDarenUpdated":
				// The data must be a JSON boolean here and for OnShare, or the cast throws before
				// the handler runs.
				OnIsDarenUpdated(code, (bool)data);
				break;
			case "OnQueryRank":
				OnQueryRank(code, data);
				break;
			case "OnQueryFriendListInGame":
				OnQueryFriendListInGame(code, data);
				break;
			case "OnShare":
				OnShareFinished(code, (bool)data);
				break;

			case "OnReceivedNotification":
				OnReceivedNotification(code, data);
				break;

			default:
			break;
			}
		}
		
		private void OnReceivedNotification(int code, object msg) {
			log (string.Format("CallbackMessage - OnReceivedNotification: code={0}, msg={1}", code, msg));
			// Only the Zenvalor channel acts on a notification. On other channels it is only
			// logged.
			if(UniSDKU3DManager.IsZenvalorChannel())
			{
				LoginManager.Instance.UpdateZenvalorManagerFlag();
			}
		}
		
		/// <summary>
		/// Passes the share outcome straight to ShareSDKAdapter; the code is only logged.
		/// </summary>
		private void OnShareFinished(int code, bool msg) {
			log (string.Format("CallbackMessage - OnShareFinished: code={0}, msg={1}", code, msg));

            ShareSDKAdapter.ShareResult(msg);
		}

        
		
		private void OnFinishInit(int code, string msg){
			log (string.Format("CallbackMessage - OnFinishInit: code={0}, msg={1}", code, msg));
			// The flag is set before the callback runs, so code inside the callback already sees
			// the SDK as initialised.
			UniSDKU3DManager.Instance.is_sdk_init_finished = true;
			if (UniSDKU3DManager.Instance.m_SdkInitAndSplashCB != null) {
				UniSDKU3DManager.Instance.m_SdkInitAndSplashCB(msg);
			}
		}
		
		/// <summary>
		/// Code 0 is success, 12 requests a relogin, 1 opens the SDK login view, and 3 and 6 are
		/// ignored. Any other code is only logged.
		/// </summary>
		private void OnLoginDone(int code, string msg)
		{
			log (string.Format("CallbackMessage - OnLoginDone: code={0}, msg={1}", code, msg));
			// Reads UIN twice so a null value logs as "0". The session is always masked.
			log (string.Format("uid={0}, session={1}", SdkU3d.getPropStr ("UIN") == null ? "0" : SdkU3d.getPropStr ("UIN"), "***"));

            //判断百度首次登陆
            LMSdkChannel.IsBaiduFirstLoginDone = false; 
			
			switch (code) {
			case 0://成功
				// State 0 (cast from the enum) or the account panel means a normal first login, so
				// the manager's login callback completes it.
				if ((int)UniSDKU3DManager.Instance.game_login_state == 0
				    || UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_Acount_Panel  ) {// 账号登录模式
					UniSDKU3DManager.Instance.SdkLoginCallback (null);
                }else if (UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_In_Game) {
					//游戏中登录 逻辑非法 全服唯一
					UniSDKU3DManager.Instance.game_login_state = DallavikLoginState.Login_At_In_Game_Change_Acount;
                    LoginManager.Instance.InGameRelogin(null);
                }else if (UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_In_Game_FloatBtn_Logout) {
					//游戏中用户主动登出 （非游戏逻辑非法）
					UniSDKU3DManager.Instance.game_login_state = DallavikLoginState.Login_At_In_Game_Change_Acount;
                    LoginManager.Instance.InGameRelogin(null);
				}else {
					Debuger.LogError("current login state error:"+ UniSDKU3DManager.Instance.game_login_state.ToString());
				}
				break;
			case 12:
				// The relogin flag is set for every code 12, whatever the login state.
				UniSDKU3DManager.Instance.is_huawei_channel_need_relogin = true;
				if(UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_In_Game) {
					// 登出必须调用 updateUserInfo ，updateUserInfo 必须在 login 之前调用
			        if(UniSDKU3DManager.IsZenvalorChannel())
			        {
			            // Sends the leave-game user info before the state changes and the relogin
			            // starts, matching the ordering rule above.
			            UniSDKU3DManager.Instance.UpdateUserInfo(LMSdkChannelConst.USERINFO_DATATYPE_leave_game);
			        }
					UniSDKU3DManager.Instance.game_login_state = DallavikLoginState.Login_At_In_Game_Relogin;
                    LoginManager.Instance.InGameRelogin(null);
				}
				// A state of 0 or the account panel restarts login. Any other state reaches the
				// error log, including the Login_At_In_Game_Relogin state just set above.
				if ((int)UniSDKU3DManager.Instance.game_login_state == 0
                       || UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_Acount_Panel) {
					//华为播放视频未登出 登录过期没有登出动作 继续调用start_login 由登录逻辑保证重新登陆
                    LoginManager.Instance.StartLogin();
				}else{
					Debuger.LogError("current login state error:"+ UniSDKU3DManager.Instance.game_login_state.ToString());
				}
				break;
			case 6://用户界面关闭
            case 3:
				// 会在登出之后产生
				break;
			case 1://SDK登录界面
				// The SDK login view is only opened again while the game is in state 0.
				if ((int)UniSDKU3DManager.Instance.game_login_state == 0)
				{
					SdkU3d.ntLogin();
				}
				break;
			}
		}
		
		/// <summary>
		/// Builds an auth request from SDK properties, waits for it, and maps the reply's code to
		/// an error text that is logged.
		/// </summary>
		private IEnumerator validateAccessTokenUsingOauthCodeGAS()
		{
			log("validateAccessTokenUsingOauthCodeGAS");
			WWWForm form = new WWWForm();
			string channel_name = SdkU3d.getChannel();
			string uid = SdkU3d.getPropStr ("UIN") != null ? SdkU3d.getPropStr("UIN") : "0";
			if(uid == string.Empty)
			{
				uid = "0";
			}
			string platform = SdkU3d.getPlatform() != null ? SdkU3d.getPlatform() : string.Empty;
			string deviceId = SdkU3d.getPropStr ("DEVICE_ID") != null ? SdkU3d.getPropStr ("DEVICE_ID") : "0";
			string username = uid + "@" + platform+ "."+channel_name+".win.account.example";
			form.AddField("gameid", "g0");
			form.AddField("hostid", "600");
			form.AddField("channel", channel_name);
			form.AddField("platform", platform);
			form.AddField("ip", "127.0.0.1");
			form.AddField("username",username);
			// The real session goes in the form, while the log line below prints "***" in its
			// place.
			form.AddField("sessionid", SdkU3d.getPropStr ("SESSION"));
			form.AddField("deviceid", deviceId);
			form.AddField("channel_gameid", "g0");
			form.AddField("app_channel", channel_name+"_appchannel");
			
			string postUrl = "http://203.0.113.10:9999/sauth";
			log(string.Format("validateAccessTokenUsingOauthCodeGAS:{0}?gameid={1}&hostid={2}&channel={3}&platform={4}&ip={5}&username={6}&sessionid={7}&deviceid={8}&channel_gameid={9}&app_channel={10}"
			                  ,postUrl
			                  ,"g0"
			                  ,"600"
			                  ,channel_name
			                  ,platform
			                  ,"127.0.0.1"
			                  ,username
			                  ,"***"
			                  ,deviceId
			                  ,"g0"
			                  ,channel_name+"_appchannel"));
			WWW www = new WWW(postUrl, form);
			// Suspends the coroutine until the request completes; only then are error and text
			// read.
			yield return www;
			
			string errorRet = string.Empty;
			
			if (!string.IsNullOrEmpty(www.error))
			{
				errorRet =  "WWW error: " + www.error +"content: "+ www.text;
				log(errorRet);
			}
			else
			{
				JsonData jsonNode = JsonMapper.ToObject(www.text);
				log("validateAccessTokenUsingOauthCodeGAS "+www.text);
				// Codes other than those listed below match no case, so only the raw reply text
				// above is logged for them.
				int code = (int)jsonNode["code"];
				switch (code) {
				case 400:
					// Only read for code 400. Subcode 0 and 1 have their own texts, and every
					// other subcode is reported as a bad game id.
					int subCode = (int)jsonNode ["subcode"];
					if (subCode == 0) {
						errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: unknown cmd";
					} else if (subCode == 1) {
						errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: invalid param";
					} else {
						errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: bad gameid";
					}
					log (errorRet);
					break;
				case 401:
					errorRet = "validateAccessTokenUsingOauthCodeGAS code 401: auth fail";
					log(errorRet);
					break;
				case 501:
					errorRet = "validateAccessTokenUsingOauthCodeGAS code 501: internal error";
					log(errorRet);
					break;
				case 502:
					errorRet = "validateAccessTokenUsingOauthCodeGAS code 502: external system error";
					log(errorRet);
					break;
				case 200:
					log ("jfLogin OK!");

					break;
				case -1:
					errorRet = "validateAccessTokenUsingOauthCodeGAS :parse code error";
					log(errorRet);
					break;
				}
			}
		}
		
		/// <summary>
		/// Code 1 only opens the logout view and returns at once. Code 3 is an SDK-triggered
		/// logout. Any other code only acts when the player is in game.
		/// </summary>
		private void OnLogoutDone(int code, string msg){
			log (string.Format("CallbackMessage - OnLogoutDone: code={0}, msg={1}", code, msg));
			if (code == 1) {
				// 登出界面
				return;
			}

			// Runs for every code except 1, before the code 3 branch, so a logout outside game
			// logic always resets the fail flag first.
			if ((int)UniSDKU3DManager.Instance.game_login_state == 0
                  || UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_Acount_Panel
                  ) {
				//非游戏逻辑下登出调用
				LoginManager.Instance.SdkLogoutResetFailFlag();
			}
			
			if (code == 3) {
				// SDK触发登出
				SdkU3d.ntSetFloatBtnVisible (false);
				
				// A forced logout while in game, or during a system logout, refreshes the login
				// with the relogin state. Outside game logic login simply starts over.
				if (UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_In_Game
					|| UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_In_Game_SysLogout) {
					//游戏中登录过期需登出 重新登录
                    LoginManager.Instance.InGameRefreshLogin(DallavikLoginState.Login_At_In_Game_Relogin);
				}else if ((int)UniSDKU3DManager.Instance.game_login_state == 0 
                          || UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_Acount_Panel) {
                    LoginManager.Instance.StartLogin();
                } else {
					Debuger.LogError("current login state error:"+ UniSDKU3DManager.Instance.game_login_state.ToString());
				}
				return;
			} 
			

			
			// The float button is hidden and the state moved to Login_At_In_Game_FloatBtn_Logout.
			// The coroutine runs on the manager, so it keeps running after this handler returns,
			// and OnLoginDone later reads this state.
			if (UniSDKU3DManager.Instance.game_login_state == DallavikLoginState.Login_At_In_Game) {
				// 游戏中 漂浮球登出 启动等待定时器 监控是否为非法调用 同时先隐藏悬浮球
				SdkU3d.ntSetFloatBtnVisible (false);
				UniSDKU3DManager.Instance.game_login_state = DallavikLoginState.Login_At_In_Game_FloatBtn_Logout;
	            UniSDKU3DManager.Instance.StartCoroutine(UniSDKU3DManager.Instance.IngameWaitingLogoutAndLogin());
	            return;
			}
		}
		
		private void OnLeaveSdk(int code, string msg){
			log (string.Format("CallbackMessage - OnLeaveSdk: code={0}, msg={1}", code, msg));
		}

		/// <summary>
		/// The status check only logs, and its message names CHECK_OK for the CHECKING state as
		/// well. The manager receives every order, whatever its status.
		/// </summary>
		private void OnOrderCheck(int code, JsonData jsonOrder){
			NtOrderInfo order = NtOrderInfo.FromJsonData(jsonOrder);
			log (string.Format("CallbackMessage - OnOrderCheck: code={0} order={1} status={2}", code, order.orderId, order.orderStatus));
			
			if (order.orderStatus == OrderStatus.OS_SDK_CHECK_OK
               || order.orderStatus == OrderStatus.OS_SDK_CHECKING) {
                log("order.orderStatus == OrderStatus.OS_SDK_CHECK_OK");
			}
		
			UniSDKU3DManager.Instance.SdkCheckOrderCallback(order);
		}
		
		
		
		/// <summary>
		/// Posts the order details to a payment-result endpoint and logs whether the reply's ret
		/// field equals 1.
		/// </summary>
		private IEnumerator validateMpayResult(NtOrderInfo order)
		{
			log("validateMpayResult");
			WWWForm form = new WWWForm();
			string channel_name = SdkU3d.getChannel();
			// UIN has no fallback here. A null UIN concatenates as an empty string, so the
			// username then starts with "@".
			string username = SdkU3d.getPropStr ("UIN") + "@" + SdkU3d.getPlatform()+ "."+channel_name+".win.account.example";
			// A missing device id is sent as "iphone".
			string deviceId = SdkU3d.getPropStr ("DEVICE_ID")!=null ? SdkU3d.getPropStr ("DEVICE_ID"): "iphone";
			form.AddField("channel", channel_name);
			form.AddField("platform", SdkU3d.getPlatform());
			form.AddField("app_channel", channel_name+"_appchannel");
			form.AddField("gameid", "g0");
			form.AddField("hostnum", "600");
			form.AddField("userip", "127.0.0.1");
			form.AddField("username",username);
			form.AddField("unum", username);
			form.AddField("aid", "123456789");
			form.AddField("sessionid", SdkU3d.getPropStr ("SESSION"));
			form.AddField("devname", deviceId);
			form.AddField("channel_gameid", "g0");
			form.AddField("sn", order.orderId);
			form.AddField("goodsid", order.productId);
			form.AddField("goodsinfo", order.orderDesc);
			form.AddField("goodscount", order.productCount);
			form.AddField("originalmoney", order.productCurrentPrice+"");
			form.AddField("ordermoney", order.productCurrentPrice+"");
			// The amount is the product count times ten, so a count of 3 sends 30.
			form.AddField("amount", order.productCount*10);
			form.AddField("currency", "CNY");
			form.AddField("uinistest", 1);

			string postUrl = "http://203.0.113.11:7660/mp/mpay_result";
			
			WWW www = new WWW(postUrl, form);
			// Waits for the POST to finish before checking for an error or parsing the reply.
			yield return www;
			
			string errorRet = string.Empty;
			if (!string.IsNullOrEmpty(www.error))
			{
				errorRet = "WWW error: " + www.error +"content: "+ www.text;
				log(errorRet);
			}
			else
			{
				JsonData jsonNode = JsonMapper.ToObject(www.text);
				log("validateMpayResult "+www.text);
				int code = (int)jsonNode["ret"];
				switch (code) {
				case 1:
					log ("jfOrder OK!");
					break;
				default:
					log ("jfOrder fail!");
					break;
				}
			}
		}
		
		private void OnContinue(int code, string msg){
			log (string.Format("CallbackMessage - OnContinue: code={0}, msg={1}", code, msg));
		}
		
		/// <summary>
		/// The SDK exit runs before Application.Quit, so the SDK is shut down first. In the Unity
		/// editor Application.Quit does nothing.
		/// </summary>
		private void OnExitView(int code, string msg){
			log (string.Format("CallbackMessage - OnExitView: code={0}, msg={1}", code, msg));
			
			
			SdkU3d.exit ();
			Application.Quit ();
		}
		
		private void OnQueryFriendList(int code, JsonData data){
			// The parsed list is only used to build the log text. The delegate receives the raw
			// JSON.
			List<AccountInfo> friends = AccountInfo.ListFromJsonData (data);
			
			string friends_string = string.Empty;
			
			foreach (AccountInfo friend in friends){
				// Each friend is written as one JSON line. An empty list logs an empty string.
				friends_string += friend.toJsonData().ToJson() + "\n";
			}
			
			log (string.Format ("CallbackMessage - OnQueryFriendList: code={0}, FriendList={1}", code, friends_string));
			
			// The delegate is optional. With none assigned the result is only logged.
			if (UniSDKU3DManager.Instance.OnQueryFriendList != null) {
				UniSDKU3DManager.Instance.OnQueryFriendList(data);
			}
		}
		
		private void OnQueryAvailablesInvitees(int code, JsonData data){
			// Same pattern as OnQueryFriendList: the list is parsed for the log, and the raw data
			// goes to the optional delegate.
			List<AccountInfo> friends = AccountInfo.ListFromJsonData (data);
			
			string friends_string = string.Empty;
			
			foreach (AccountInfo friend in friends){
				friends_string += friend.toJsonData().ToJson() + "\n";
			}
			
			log (string.Format ("CallbackMessage - OnQueryAvailablesInvitees: code={0}, FriendList={1}", code, friends_string));
			
			if (UniSDKU3DManager.Instance.OnQueryAvailablesInvitees != null) {
				UniSDKU3DManager.Instance.OnQueryAvailablesInvitees(data);
			}
		}
		
		private void OnQueryMyAccount(int code, JsonData data){
			// Round-trips the account through AccountInfo only to log it. The data passed on stays
			// unchanged.
			log (string.Format ("CallbackMessage - OnQueryMyAccounts: code={0}, FriendList={1}", code, AccountInfo.fromJsonData (data).toJsonData().ToJson()));
			
			if (UniSDKU3DManager.Instance.OnQueryMyAccount != null) {
				UniSDKU3DManager.Instance.OnQueryMyAccount(data);
			}
		}
		
		private void OnApplyFriend(int code, JsonData jsonResult){
			// The result must be a JSON boolean, or this cast throws before the delegate is
			// called.
			log (string.Format ("CallbackMessage - OnApplyFriend: code={0}, msg={1}", code, (bool)jsonResult));
			if (UniSDKU3DManager.Instance.OnApplyFriend != null) {
				UniSDKU3DManager.Instance.OnApplyFriend(jsonResult);
			}
		}
		
		private void OnIsDarenUpdated( int code,  bool result){
			log (string.Format ("CallbackMessage - OnIsDarenUpdated: code={0}, msg={1}, isZenvalorChannel={2}", code, result,UniSDKU3DManager.IsZenvalorChannel()));
			
			// Only a true result on the Zenvalor channel updates the manager flag. Other results
			// are only logged.
			if(result == true && UniSDKU3DManager.IsZenvalorChannel()) {
				LoginManager.Instance.UpdateZenvalorManagerFlag();
			}
		}
		
		/// <summary>
		/// Same parse, log and forward pattern as the other friend queries.
		/// </summary>
		private void OnQueryRank(int code, JsonData data){
			List<AccountInfo> friends = AccountInfo.ListFromJsonData (data);
			
			string friends_string = string.Empty;
			
			foreach (AccountInfo friend in friends) {
				friends_string += friend.toJsonData().ToJson () + "\n";
			}
			
			log (string.Format ("CallbackMessage - OnQueryRank: code={0}, FriendList={1}", code, friends_string));
			
			if (UniSDKU3DManager.Instance.OnQueryRank != null) {
				UniSDKU3DManager.Instance.OnQueryRank(data);
			}
		}
		
		/// <summary>
		/// Logs how many entries arrived and parses them. No manager delegate is invoked for this
		/// callback.
		/// </summary>
		private void OnQueryFriendListInGame( int code,  JsonData jsonFriends){
			
			log (string.Format ("CallbackMessage - OnQueryFriendListInGame: code={0}, jsonFriends.Count={1}", code, jsonFriends.Count));
			
			List<AccountInfo> friends = AccountInfo.ListFromJsonData (jsonFriends);
		}

		/// <summary>
		/// Every message in this class is logged at warning level through Debuger.
		/// </summary>
		private void log(string msg) {
			Debuger.LogWarning(msg);
		}

		private void NT_NOTIFICATION_REGISTER() {
			string text = "NT_NOTIFICATION_REGISTER\n";
			log(text);
		}

		/// <summary>
		/// Logs the user id and name from SDK properties with the session masked. A null property
		/// concatenates as empty.
		/// </summary>
		private void NT_NOTIFICATION_LOGIN() {
			string text = "NT_NOTIFICATION_LOGIN\nUID:" + SdkU3d.getPropStr("UIN") + "\nUserName:" + SdkU3d.getPropStr("USR_NAME") + "\nSession:***\n";
			log(text);
		}

		private void NT_NOTIFICATION_LOGOUT() {
			string text = "NT_NOTIFICATION_LOGOUT\n";
			log(text);
		}

		private void NT_NOTIFICATION_CLOSE_MANAGERVIEW() {
			string text = "NT_NOTIFICATION_CLOSE_MANAGERVIEW\n";
			log(text);
		}

		private void NT_NOTIFICATION_CLOSE_PAYVIEW() {
			string text = "NT_NOTIFICATION_CLOSE_PAYVIEW\n";
			log(text);
		}

		/// <summary>
		/// Each NT_NOTIFICATION method only logs a fixed text and changes no state.
		/// </summary>
		private void NT_NOTIFICATION_CLOSE_PAUSEVIEW() {
			string text = "NT_NOTIFICATION_CLOSE_PAUSEVIEWR\n";
			log(text);
		}

		private void NT_NOTIFICATION_FINISH_INIT() {
			string text = "NT_NOTIFICATION_FINISH_INIT\n";
			log(text);
		}
	}
}	
