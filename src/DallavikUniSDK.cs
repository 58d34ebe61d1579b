/*
 * Holds the numeric result codes and string keys for an SDK wrapper, and a per-channel feature
 * table read from a CSV file. Init must run before GetSdkCfgData, because lookups only scan the
 * static list that Init fills. Each CSV row becomes one DallavikSdkChannelCfgData, with its
 * columns read in fixed order. A login channel string is matched to the first row whose channel_id
 * it contains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//==============================================================================
// 常量
//==============================================================================

public class DallavikConstProp
{
    // Login Results
    public const int Login_done_OK = 0;
    /// <summary>
    /// Login codes run 0 to 6, then jump to 10, 11 and 12, so a range check such as "code &lt;= 6"
    /// would miss the last three.
    /// </summary>
    public const int Login_done_CANCEL = 1;
    public const int Login_done_WRONG_PASSWD = 2;
    public const int Login_done_NET_UNAVAILABLE = 3;
    public const int Login_done_SDK_SERV_ERR = 4;
    public const int Login_done_NET_TIME_OUT = 5;
    public const int Login_done_SDK_NOT_INIT = 6;
    public const int Login_done_UNKNOWN_ERR = 10;
    public const int Login_done_NEED_GS_CONFIRM = 11;	//需要进去游戏确认
    public const int Login_done_NEED_RELOGIN = 12;	// 需要重登陆


    //Init Reaults
    public const int Sdk_Init_OK = 0;
    public const int Sdk_Init_FAILED = 1;
    public const int Sdk_Init_MISSED = 2;
    public const int Sdk_Init_NEED_UPDATE_PACKAGE = 3;// 需要强制更新包 

    //Logout Results
    public const int Logout_OK = 0;
    public const int Logout_FAILED = 1;
    public const int Logout_NOLOGIN = 2;
    public const int Logout_NEED_RELOGIN = 3;

    //Pay Results
    public const int PAY_STATE_SUCCESS = 1;             // 购买成功
    /// <summary>
    /// Pay states start at 1, while login, init and logout codes use 0 for success, so one integer
    /// means different things depending on which callback reports it.
    /// </summary>
    public const int PAY_STATE_FAILED = 2;              // 购买失败
    public const int PAY_STATE_NO_NOTICE = 3;			// 有消息但不弹框
    public const int PAY_STATE_OTHER_ERROR = 4;         // 其他错误
    public const int PAY_STATE_NULL_RECEIPT = 5;        // 获取收据为空

    public const string kPAY_SUCCESS_INFO = "pay_success_info";

    // Share const
    // Android
    public const int NT_SHARE_TYPE_WEIBO = 100;	// weibo
    public const int NT_SHARE_TYPE_WEIXIN_FRIEND = 101;	// weixin_friend
    public const int NT_SHARE_TYPE_WEIXIN_TIMELINE = 102;	// weixin_timeline
    public const int NT_SHARE_TYPE_YIXIN_FRIEND = 103;	// yixin_friend
    public const int NT_SHARE_TYPE_YIXIN_TIMELINE = 104;	// yixin_timeline
    public const int NT_SHARE_TYPE_QQ = 105;	// qq
    public const int NT_SHARE_TYPE_QZONE = 106;	// qzone
    public const int NT_SHARE_TYPE_PLUS = 107; // google+

    public const string SHARE_SCOPE_TOUSER		= "SCOPE_TOUSER";		// 分享时使用
    public const string SHARE_SCOPE_CIRCLE		= "SCOPE_CIRCLE";		// 气泡圈子分享时使用
    public const string SHARE_SCOPE_MULTIUSER	= "SCOPE_MULTIUSER";	// 气泡多人分享时使用

    /// <summary>
    /// The iOS scope and type values are digit strings that sit alongside the Android names above,
    /// so code that builds share requests must pick the set for its platform.
    /// </summary>
    public const string iOS_SHARE_SCOPE_TOUSER		= "0";		// 分享时使用
    public const string iOS_SHARE_SCOPE_CIRCLE     	= "1";  	// 气泡圈子分享时使用
    public const string iOS_SHARE_SCOPE_MULTIUSER  	= "2";  	// 气泡多人分享时使用

    public const string SHARE_TYPE_INVITE		= "TYPE_INVITE";		// 邀请（只有邀请功能有该字段）
    public const string SHARE_TYPE_IMAGE		= "TYPE_IMAGE";		// 分享带图片
    public const string SHARE_TYPE_IMAGE_ONLY	= "TYPE_IMAGE_ONLY";		// 只分享图片
    public const string SHARE_TYPE_TEXT_ONLY	= "TYPE_TEXT_ONLY";		// 只分享文字
    public const string SHARE_TYPE_LINK 		= "TYPE_LINK";		// 分享连接
    public const string iOS_SHARE_TYPE_INVITE		= "0";		// 邀请（只有邀请功能有该字段）
    public const string iOS_SHARE_TYPE_IMAGE		= "1";		// 分享带图片
    public const string iOS_SHARE_TYPE_LINK 		= "2";		// 分享连接
    public const string iOS_SHARE_TYPE_OPENGRAPH 	= "3";		// 根据分享类型调用不同的 shareContext类， 后续添加自定义时在类型3里实现， native不需增加新的类型

    public const string iOS_SHARE_COMMUNITY_Yixin 	= "Yixin";			// 易信的NSStirng 定义
    public const string iOS_SHARE_COMMUNITY_Weixin 	= "Weixin";			// 微信的NSStirng 定义
    public const string iOS_SHARE_COMMUNITY_Weibo 	= "Weibo";			// 微博的NSStirng 定义
    
    //android 渠道号的定义
    public const string ADRROID_CHANNEL_VIVO = "nearme_vivo";
    public const string ADRROID_CHANNEL_GIONEE = "gionee";

}

//==============================================================================
// UniSDK的配置文件
//==============================================================================
public class DallavikUniSDKConfig
{
	public static readonly string SDK_CB_MODULE_NAME = "dallavik_unisdk_cb";	//UniSDK的回调对象ID
	/// <summary>
	/// Shared static list that every caller reads. Its order is the CSV row order, and lookups
	/// depend on that order.
	/// </summary>
	public static List<DallavikSdkChannelCfgData> sdk_cofigs = new List<DallavikSdkChannelCfgData>();
		
	/// <summary>
	/// Rebuilds the channel table from Data/SdkChannelCfg.csv. Call it before any lookup, because
	/// GetSdkCfgData only searches what this method has loaded.
	/// </summary>
	public static void Init()
	{
		// Clearing first lets Init be called again without adding duplicate rows.
		sdk_cofigs.Clear();
		Csv.CsvReader csv = new Csv.CsvReader();
		csv.LoadURLDirect("Data/SdkChannelCfg.csv", ',');
		DallavikSdkChannelCfgData cur_one = null;
		int index = 0;
		// Each row is read into a new object, so no entry shares fields with another.
		for(int row = 0; row < csv.getYCount(); row++)
		{
			cur_one = new DallavikSdkChannelCfgData();
			// The column index resets for each row, and index++ then walks 18 columns left to
			// right. A column added to or removed from the CSV must also be added or removed here
			// in the same place, or every later field reads the wrong column.
			index = 0;
			cur_one.channel_id = csv.getStr(row, index++);
			cur_one.has_manager_center = csv.getBool(row, index++, false);
			cur_one.has_logout = csv.getBool(row, index++, false);
			// The fourth column (index 3) is cast straight to the enum. A C# cast does not check
			// the value, so a number with no named member still gets stored.
			cur_one.change_account_type = (SdkChangeAccountType)csv.getInt(row, index++, 0);
			cur_one.can_change_in_game = csv.getBool(row, index++, false);
			cur_one.is_init_in_game = csv.getBool(row, index++, false);
			cur_one.is_share_Facebook = csv.getBool(row, index++, false);
			cur_one.is_share_Wechat = csv.getBool(row, index++, false);
			cur_one.is_share_WechatTimeLine = csv.getBool(row, index++, false);
			cur_one.is_share_Twitter = csv.getBool(row, index++, false);
			cur_one.is_share_Instagram= csv.getBool(row, index++, false);
			cur_one.can_share = csv.getBool(row, index++, false);
			cur_one.has_forum = csv.getBool(row, index++, false);
			cur_one.has_gmSDK = csv.getBool(row, index++, false);
            cur_one.has_guest = csv.getBool(row, index++, false);
            cur_one.has_friends = csv.getBool(row, index++, false);
            cur_one.has_rankList = csv.getBool(row, index++, false);
            cur_one.has_bindingPhone = csv.getBool(row, index++, false);
						
						
						//添加到列表
			sdk_cofigs.Add(cur_one);
		}
	}
	
	//根据channel_ID 获得配置文件中对应的一行数据,如果找不到则返回null
	public static DallavikSdkChannelCfgData GetSdkCfgData(string login_channel)
	{
		// Rows are checked in load order and the first hit is returned, so a short channel_id
		// listed early can win over a longer, more specific one further down.
		foreach(DallavikSdkChannelCfgData item in sdk_cofigs)
		{
			// This is a substring test, not an equality test. For example, the channel
			// "nearme_vivo_x" would match a row whose channel_id is "nearme_vivo". A null
			// login_channel throws a NullReferenceException here.
			if(login_channel.Contains(item.channel_id))
			{
				return item;
			}
		}
		// Callers must handle null, which is returned when no row matches or when Init has not
		// filled the list.
		return null;
	}
}

//==============================================================================
// 每个SDK渠道相关的配置信息数据
//==============================================================================
public class DallavikSdkChannelCfgData
{
	/// <summary>
	/// Each field maps to one CSV column in the order that Init reads them, so field order and
	/// column order are kept in step.
	/// </summary>
	public string channel_id;
	public bool has_manager_center;
	public bool has_logout;
	public SdkChangeAccountType change_account_type;
	public bool can_change_in_game;
	public bool is_init_in_game;
	public bool is_share_Facebook;
	public bool is_share_Wechat;
	public bool is_share_WechatTimeLine;
	public bool is_share_Twitter;
	public bool is_share_Instagram;
	public bool can_share;
	public bool has_forum;
	public bool has_gmSDK;
    public bool has_guest;
    public bool has_friends;
    public bool has_rankList;
    public bool has_bindingPhone;
}
