/*
 * Defines the string keys, integer codes and callback names shared with the native SDK layer, and
 * a product record used for purchases. Most string keys come with a block of integer codes listed
 * just after them, and those codes are what the key's property holds. UniSDKU3DManager passes
 * several of these values as literals rather than through the constants: "UIN", "SESSION",
 * "FULL_UIN", "LOGIN_STAT", "USR_NAME", "not_login", "FEATURE_NEED_UNITED_LOGIN" and
 * "FEATURE_EXIT_VIEW". If a value changes here, those literals must change with it. NtProduct only
 * stores the fields its constructors are given.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace NtUniSdk.Unity3d
{
	/// <summary>
	/// Holds constants only, so every member is compiled into its caller as a value. Renaming a
	/// constant is therefore safe, but changing its string changes what is sent to the SDK.
	/// </summary>
	public class ConstProp
	{
		public const string SDK_NAME = "SDK_NAME";
		public const string CPID = "CPID";
		public const string MERUHANT_ID = "MERUHANT_ID";
		public const string APP_URL_SCHEME = "APP_URL_SCHEME";
		public const string APP_NAME = "APP_NAME";
		public const string APPID = "APPID";
		public const string APP_KEY = "APP_KEY";
		public const string APP_SECRET = "APP_SECRET";
		public const string APP_VERSION = "APP_VERSION";
		public const string SERVER_ID = "SERVER_ID";
		
		/// <summary>
		/// Orientation codes are 1, 2 and 4 rather than 0, 1, 2. Compare against these constants
		/// instead of assuming the values are consecutive.
		/// </summary>
		public const string SCR_ORIENTATION = "SCR_ORIENTATION";
		public const int E_SO_PORTRAIT = 1;
		public const int E_SO_LANDSCAPE = 2;
		public const int E_SO_AUTO = 4;
		public const string PAY_CB_URL = "PAY_CB_URL";
		public const string PAY_CB_URL_DEBUG = "PAY_CB_URL_DEBUG";
		public const string SDK_UPDATE_CHECK_STRICT = "SDK_UPDATE_CHECK_STRICT";
		public const string APP_CHANNEL = "APP_CHANNEL";
		/// <summary>
		/// LOGIN_STAT holds E_LS_NOT_LOGIN (0) or E_LS_LOGIN_OK (1). ClearAndRelogin writes 0 under
		/// this key together with the S_NOT_LOGIN_SESSION session value.
		/// </summary>
		public const string LOGIN_STAT = "LOGIN_STAT";
		public const int E_LS_NOT_LOGIN = 0;
		public const int E_LS_LOGIN_OK = 1;
		public const string S_NOT_LOGIN_SESSION = "not_login";
		public const string INVALID_DEVICE_ID = "unknown_device";
		public const float C_MAX_PRICE = 10000.0f;
		/// <summary>
		/// An empty UID marks a missing user and "0" a placeholder one. SDKUid returns "0" whenever
		/// the SDK's UIN is empty.
		/// </summary>
		public const string INVALID_UID = "";
		public const string PSEUDO_UID = "0";
		/// <summary>
		/// The constant is named UID but its value is "UIN", and "UIN" is the key the manager
		/// reads. FULL_UID likewise maps to "FULL_UIN".
		/// </summary>
		public const string UID = "UIN";
		public const string FULL_UID = "FULL_UIN";
		public const string DEVICE_ID = "DEVICE_ID";
		public const string DEVICE_IP = "DEVICE_IP";
		public const string USR_NAME = "USR_NAME";
		public const string USER_ID = "USER_ID";
		public const string SESSION = "SESSION";
		public const string GAME_UID = "GAME_UID";
		public const string GAME_NAME = "GAME_NAME";
		/// <summary>
		/// These MODE_ constants hold FEATURE_ values. hasFeature is queried with these values, not
		/// with the constant names.
		/// </summary>
		public const string MODE_HAS_LOGOUT = "FEATURE_HAS_LOGOUT";
		public const string MODE_HAS_MANAGER = "FEATURE_HAS_MANAGER";
		public const string MODE_HAS_PAUSE_VIEW = "FEATURE_HAS_PAUSE_VIEW";
		public const string MODE_NEED_UNITED_LOGIN = "FEATURE_NEED_UNITED_LOGIN";
		public const string MODE_EXIT_VIEW = "FEATURE_EXIT_VIEW";
		
		/// <summary>
		/// Unlike the five constants above, these two keep the MODE_ prefix in their values.
		/// </summary>
		public const string MODE_HAS_GUEST = "MODE_HAS_GUEST";
		public const string MODE_USE_IAP = "MODE_USE_IAP";
		
		/// <summary>
		/// GAME_ENGINE takes one of the three engine codes, 0 to 2.
		/// </summary>
		public const string GAME_ENGINE = "GAME_ENGINE";
		public const int ENGINE_COCOS = 0;
		public const int ENGINE_UNITY3D = 1;
		
		public const int ENGINE_NEOX = 2;
		public const string ENABLE_EXLOGIN_GUEST = "ENABLE_EXLOGIN_GUEST";
		public const string ENABLE_EXLOGIN_WEIBO = "ENABLE_EXLOGIN_WEIBO";
		public const string USERINFO_UID = "USERINFO_UID";
		public const string USERINFO_NAME = "USERINFO_NAME";
		public const string USERINFO_GRADE = "USERINFO_GRADE";
		public const string USERINFO_HOSTID = "USERINFO_HOSTID";
		public const string USERINFO_HOSTNAME = "USERINFO_HOSTNAME";
		public const string USERINFO_BALANCE = "USERINFO_BALANCE";
		public const string USERINFO_VIP = "USERINFO_VIP";
		public const string USERINFO_ORG = "USERINFO_ORG";
		public const string USERINFO_GANG_ID = "USERINFO_GANG_ID";
		/// <summary>
		/// The region keys, and later currency, rate, app_data and splash_color, are lowercase. Any
		/// lookup must use exactly that case.
		/// </summary>
		public const string USERINFO_REGION_ID = "region_id";
		public const string USERINFO_REGION_NAME = "region_name";
		public const string USERINFO_CAPABILITY = "USERINFO_CAPABILITY";
		public const string USERINFO_MENPAI_NAME = "USERINFO_MENPAI_NAME";
		public const string USERINFO_MENPAI_ID = "USERINFO_MENPAI_ID";
		public const string USERINFO_ROLE_TYPE_NAME = "USERINFO_ROLE_TYPE_NAME";
		public const string USERINFO_ROLE_TYPE_ID = "USERINFO_ROLE_TYPE_ID";
		/// <summary>
		/// USERINFO_STAGE takes one of the six stage strings that follow it as its value.
		/// </summary>
		public const string USERINFO_STAGE = "USERINFO_STAGE";
		public const string USERINFO_STAGE_CREATE_ROLE = "USERINFO_STAGE_CREATE_ROLE";
		public const string USERINFO_STAGE_ENTER_SERVER = "USERINFO_STAGE_ENTER_SERVER";
		public const string USERINFO_STAGE_LEVEL_UP = "USERINFO_STAGE_LEVEL_UP";
		public const string USERINFO_STAGE_PAY = "USERINFO_STAGE_PAY";
		public const string USERINFO_STAGE_PAY_SUCESS = "USERINFO_STAGE_PAY_SUCESS";
		public const string USERINFO_STAGE_LEAVE_SERVER = "USERINFO_STAGE_LEAVE_SERVER";
		public const string USERINFO_DATATYPE = "USERINFO_DATATYPE";
		
		public const string IS_ANTI_ADDICTION = "IS_ANTI_ADDICTION";
		
		public const string FORUM_URL = "FORUM_URL";
		public const string FORUM_TITLE = "FORUM_TITLE";
		public const string ORIGIN_GUEST_UID = "ORIGIN_GUEST_UID";
		public const string CURRENCY = "currency";
		public const string RATE = "rate";
		
		public const string APP_DATA = "app_data";
		public const string SPLASH_COLOR = "splash_color";
		
		/// <summary>
		/// FLOAT_BTN_POS takes a position code from 1 to 8. Codes 1–3 are the left edge, 4–6 the
		/// right edge, and 7–8 the centre top and bottom.
		/// </summary>
		public const string FLOAT_BTN_POS = "FLOAT_BTN_POS";
		public const int FLOAT_BTN_POS_LEFT_TOP = 1;
		public const int FLOAT_BTN_POS_LEFT_CENTER = 2;
		public const int FLOAT_BTN_POS_LEFT_BOTTOM = 3;
		public const int FLOAT_BTN_POS_RIGHT_TOP = 4;
		public const int FLOAT_BTN_POS_RIGHT_CENTER = 5;
		public const int FLOAT_BTN_POS_RIGHT_BOTTOM = 6;
		public const int FLOAT_BTN_POS_CENTER_TOP = 7;
		public const int FLOAT_BTN_POS_CENTER_BOTTOM = 8;
		
		public const string QUERY_RANK_LIMIT = "QUERY_RANK_LIMIT";
		
		
		public const string PAYTYPE = "PAYTYPE";

		public const string PAYCODE = "PAYCODE";
		public const string GAME_INNER_SWITCH_USER = "GAME_INNER_SWITCH_USER";
		public const string CPCODE = "CPCODE";
		public const string CREATE_ROLE = "CREATE_ROLE";
		
		/// <summary>
		/// Authorisation codes run from 0 (not logged in) to 3.
		/// </summary>
		public const int AUTH_UNLOGIN = 0;
		public const int AUTH_NATIVE = 1;
		public const int AUTH_GUEST = 2;
        public const int AUTH_WEIBO = 3;
		
		/// <summary>
		/// These are the callback type names, matched by exact string.
		/// </summary>
		public const string CALLBACKTYPE_OnFinishInit = "OnFinishInit";
		public const string CALLBACKTYPE_OnLoginDone = "OnLoginDone";
		/// <summary>
		/// The logout name starts with a lowercase "on", unlike the others. Code that compares
		/// against it must use this exact spelling.
		/// </summary>
		public const string CALLBACKTYPE_OnLogoutDone = "onLogoutDone";
		public const string CALLBACKTYPE_OnLeaveSdk = "OnLeaveSdk";
		public const string CALLBACKTYPE_OnOrderCheck = "OnOrderCheck";
		public const string CALLBACKTYPE_OnContinue = "OnContinue";
		public const string CALLBACKTYPE_OnExitView = "OnExitView";
		
		public const string CALLBACKTYPE_OnQueryFriendList = "OnQueryFriendList";
		public const string CALLBACKTYPE_OnQueryAvailablesInvitees = "OnQueryAvailablesInvitees";
		public const string CALLBACKTYPE_OnQueryMyAccount = "OnQueryMyAccount";
		public const string CALLBACKTYPE_OnApplyFriend = "OnApplyFriend";
		public const string CALLBACKTYPE_OnIsDarenUpdated = "OnIsDarenUpdated";
		public const string CALLBACKTYPE_OnQueryRank = "OnQueryRank";
		public const string CALLBACKTYPE_OnQueryFriendListInGame = "OnQueryFriendListInGame";
		
		public const string CALLBACKTYPE_OnShare = "OnShare";
		
		public const string CALLBACKTYPE_OnReceivedNotification = "OnReceivedNotification";
		/// <summary>
		/// Status codes 0 to 6 come in two checking/ok/error triples, one for the SDK (1–3) and one
		/// for the game-server check (4–6).
		/// </summary>
		public const int S_PREPARING = 0;
		public const int S_SDK_CHECKING = 1;
		public const int S_SDK_CHECK_OK = 2;
		public const int S_SDK_CHECK_ERR = 3;
		public const int S_GS_CHECKING = 4;
		public const int S_GS_CHECK_OK = 5;
		public const int S_GS_CHECK_ERR = 6;
		/// <summary>
		/// IsZenvalorChannel and SdkOpenManager search channel strings for the same text as
		/// SDK_ZENVALOR, but they use their own literals.
		/// </summary>
		public const string SDK_ZENVALOR="zenvalor";
		public const string SDK_YIXIN="yixin";
		
	}	
	
	/// <summary>
	/// A purchasable item with a display name, a float price and a ratio. It has no behaviour
	/// beyond storing what the constructors receive.
	/// </summary>
	public class NtProduct
	{
		public string id;
		public string name;
		public float price;
		public int eRatio;
		/// <summary>
		/// Only the five-argument constructor sets this. The caller's dictionary reference is
		/// stored as is, so later changes the caller makes to it show up here.
		/// </summary>
		public Dictionary<string,string> sdkPids;
		/// <summary>
		/// Neither constructor sets payChannel, so it stays null until assigned directly.
		/// </summary>
		public string payChannel;
		
		/// <summary>
		/// Leaves sdkPids null. Code that reads sdkPids must handle products built through this
		/// overload.
		/// </summary>
		public NtProduct (string pId, string pName, float pPrice,int _eRatio)
		{
			id = pId;
			name = pName;
			price = pPrice;
			eRatio = _eRatio;
		}
		
		/// <summary>
		/// Same as the four-argument form, plus the per-SDK id map.
		/// </summary>
		public NtProduct (string pId, string pName, float pPrice, int _eRatio, Dictionary<string,string> _sdkPids)
		{
			id = pId;
			name = pName;
			price = pPrice;
			eRatio = _eRatio;
			sdkPids = _sdkPids;
		}
	}
	
}
