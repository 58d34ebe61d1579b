/*
 * Defines the SDK facade that the game calls. The base class has virtual methods that do nothing
 * or return fixed placeholder values, so callers can use any member whichever SDK is active. One
 * subclass overrides nearly all of them to forward to SdkU3d, and AbroadSdkApi overrides a few
 * with empty bodies. The GM support flow is split between two classes: GMAgent asks the login
 * server for a token over the socket, and its registered handler passes a usable token to
 * GMAdapter, which opens the support site.
 */
using System.Collections.Generic;
using UnityEngine;
using NtUniSdk.Unity3d;

/// <summary>
/// 抽象SDK调用接口
/// </summary>
public class AbstractSDKApi
{
    /// <summary>
    /// 初始化 SDK
    /// </summary>	
	public virtual void InitSdk(){}
	/// <summary>
    /// 登陆 SDK
    /// </summary>	
	public virtual void LoginSDK(){}
	/// <summary>
    /// 退出 SDK
    /// </summary>	
	public virtual void LogoutSDK(){}
	/// <summary>
    /// 打开 SDK 管理界面
    /// </summary>	
	public virtual void OpenSDKMananger(){}
	/// <summary>
	/// 设置接收游戏内回调的脚本
	/// </summary>
	public virtual void SetCallbackModule(string module){}
    /// <summary>
    /// 设置渠道
    /// </summary>
    public virtual void SetSdk(string sdk) { }

    /// <summary>
    /// 游戏退出
    /// </summary>
    public virtual void Exit() { }

	/// <summary>
    /// GM SDK 初始化
    /// </summary>	
	public virtual void InitGM(){}
	/// <summary>
    /// 打开 GM 客服界面
    /// </summary>	
	public virtual void OpenGMSite(string appCode, string serverToken) { }
	/// <summary>
	/// 设置 DEBUG 模式
	/// </summary>
	public virtual void SetDebugMode(bool v){}
	/// <summary>
    /// 注册商品数据
    /// </summary>	
	public virtual void RegProduct(string pId, string pName, float pPrice, int eRatio){}
	/// <summary>
    /// 注册商品数据（新版）
    /// </summary>	
    public virtual void RegProduct(string pId, string pName, float pPrice, int eRatio, Dictionary<string, string> sdkPids) { }
	/// <summary>
	/// 订单查询
	/// </summary>
	public virtual void CheckOrder(string pid, string orderId, string orderEtc, string userData) { }
	/// <summary>
	/// 订单查询
	/// </summary>
	public virtual void CheckOrder(object order){}
	/// <summary>
	/// 获取异常订单
	/// </summary>
	public virtual object[] GetCheckedOrders(){ return new List<object>().ToArray(); }
	/// <summary>
	/// 删除异常订单
	/// </summary>
	public virtual void RemoveCheckedOrders(string OrderID){}
	/// <summary>
	/// 设置浮动按钮是否可见，仅限单机游戏、需要登录才能玩的游戏
	/// </summary>
	public virtual void SetFloatBtnVisible(bool v){}
	/// <summary>
	/// 暂停按钮界面
	/// </summary>
	public virtual void OpenPauseView(){}
    /// <summary>
    /// 游戏退出界面
    /// </summary>
    public virtual void OpenExitView(){}
	/// <summary>
	/// 获取指定属性的交易属性
	/// </summary>
	public virtual string GetPropStr(string prop){ return "propStr"; }
	/// <summary>
	/// 设置交易属性
	/// </summary>
	public virtual void SetPropStr(string prop, string val){}
	/// <summary>
	/// 获取交易属性
	/// </summary>
	public virtual int GetPropInt(string prop, int defaultVal){ return defaultVal; }
	/// <summary>
	/// 设置交易属性
	/// </summary>
	public virtual void SetPropInt(string prop, int val){}
	/// <summary>
	/// 重置交易属性
	/// </summary>
	public virtual void ResetCommonProp(){}
	/// <summary>
	/// 获取渠道号
	/// </summary>
	public virtual string GetChannel(){ return "channel"; }
	/// <summary>
	/// 获取平台
	/// </summary>
	public virtual string GetPlatform(){ return "other"; }
	/// <summary>
	/// 获取应用渠道
	/// </summary>
	public virtual string GetAppChannel(){ return "appchannel"; }
	/// <summary>
	/// 获取设备 ID
	/// </summary>
	public virtual string GetUdid(){ return "udid"; }
	/// <summary>
	/// 获取SDK版本
	/// </summary> 
	public virtual string GetSDKVersion(string channel){ return "sdkVersion"; }
    /// <summary>
    /// 获取充值渠道
    /// </summary>
    public virtual string GetPayChannel() { return string.Empty; }
    /// <summary>
    /// 获取充值渠道by pid
    /// </summary>
    public virtual string GetPayChannelByPid(string pid) { return string.Empty; }
    /// <summary>
    /// 获取stype by imsi
    /// </summary>
    public virtual string GetChannelByImsi() { return string.Empty; }
	/// <summary>
	/// 上传用户数据
	/// </summary>
	public virtual void UpLoadUserInfo(){}
    /// <summary>
    /// 通知 SDK 用户信息，帐号注册界面使用
    /// </summary>
    public virtual void SetUserInfo(string prop, string val) { }
    /// <summary>
    /// 查询信息
    /// </summary>
    public virtual string GetUserInfo(string prop) { return string.Empty; }
    /// <summary>
    /// 判断 sdk 是否有某功能
    /// </summary>
    public virtual bool HasFeature(string feature) { return false; }
	/// <summary>
	/// 判断是否登录
	/// </summary>
	public virtual bool HasLogin(){ return false; }
	/// <summary>
	/// 防沉迷 sdk 能力
	/// </summary>
	public virtual void AntiAddiction(string accessToken) { }
	/// <summary>
	/// 实名注册
	/// </summary>
	public virtual void DoSdkRealNameRegister() { }
	/// <summary>
	/// 创建游客账户
	/// </summary>
	public virtual void GuestBind() { }
	/// <summary>
	/// 添加好友
	/// </summary>
	public virtual void ApplyFriend(string accountId) { }
	/// <summary>
	/// 查询好友列表
	/// </summary>
	public virtual void QueryFriendList() { }
	/// <summary>
	/// 查询可邀请好友列表
	/// </summary>
	public virtual void QueryAvailablesInvitees() { }
	/// <summary>
	/// 查询我的账户
	/// </summary>
	public virtual void QueryMyAccount() { }
	/// <summary>
	/// 查询排行榜
	/// </summary>
	public virtual void QueryRank(object queryRank) { }
	/// <summary>
	/// 更新排行榜
	/// </summary>
	public virtual void UpdateRank(string rankType, double score){}
	/// <summary>
	/// 分享
	/// </summary>
	public virtual void Share(object shareInfo){}
	/// <summary>
	/// 通知游戏登录成功
	/// </summary>
	public virtual void GameLoginSuccess() { }
	/// <summary>
	/// 消耗型商品
	/// </summary>
	public virtual void Consume(object order) { }
    /// <summary>
    /// 显示达人界面
    /// </summary>
    public virtual void ShowDaren() { }
    /// <summary>
    /// 检查达人信息是否有更新
    /// </summary>
    public virtual void IsDarenUpdated() { }
    /// <summary>
    /// 获取认证类型
    /// </summary>
    public virtual int GetAuthType() { return -1; }
}

/// <summary>
/// 海外 SDK
/// </summary>
public class AbroadSdkApi: AbstractSDKApi
{
	public AbroadSdkApi()
	{}

	/// <summary>
	/// These overrides have empty bodies, so init, login, logout, the manager view and callback
	/// registration all do nothing. Every other member keeps the base placeholder behaviour; for
	/// example, GetPlatform returns "other".
	/// </summary>
	public override void InitSdk()
	{}
	public override void LoginSDK()
	{}
	public override void LogoutSDK()
	{}
	public override void OpenSDKMananger()
	{}
	public override void SetCallbackModule(string module)
	{}
}

/// <summary>
/// GM SDK 调用接口
/// </summary>
public class GMAdapter
{
    /// <summary>
    /// GMAdapter's methods call SdkU3d directly and do not go through any AbstractSDKApi subclass.
    /// </summary>
    public static void initGM()
    {
        SdkU3d.initGM();
    }

    public static string gmSiteUrlFormat = "http://gm-support.example/cgi-bin/csa/guide_csa.py?act=do_login_with_token&token={0}&refer=/sprite.html?{1}";
    public static void ntOpenGMSite(string appCode, string serverToken)
    {
        SdkU3d.ntOpenGMSite(appCode, serverToken);
    }
}

/// <summary>
/// GM SDK 调用代理类
/// </summary>
public class GMAgent
{
    public GMAgent()
    {
        // Registering the handler in the constructor means token replies are routed to
        // ReceiveToken before this instance can send any request.
        AddSocketListener((int)ECmdType.CMD_CLIENT_GET_GM_TOKEN, ReceiveToken);
    }

    /// <summary>
    /// The listener and outgoing packets both use the login server type, so a request and its reply
    /// travel on the same server channel.
    /// </summary>
    public void AddSocketListener(int cmdId, NetCore.NetDispatcher.OnMessage msgCallback)
    {
        NetCore.NetDispatcher.RegisterMessage(cmdId, (byte)EServerType.TYPE_LOGIN_SERVER, msgCallback);
    }

    public void SendSocketMsg(int cmdId, JSONObject json)
    {
        MainThread.instance.net.SocketSend(new Packet(cmdId, (byte)EServerType.TYPE_LOGIN_SERVER, json));
    }

    /// <summary>
    /// 接收到 gm token
    /// </summary>
    private void ReceiveToken(Packet msg)
    {
        // The reply is acted on only when code equals SUCCESS; any other code drops it with no
        // feedback to the caller.
        int code = msg.jsonObj.getInt("code");
        if (code == (int)EErrorCode.SUCCESS)
        {
            JSONObject content = msg.jsonObj.getJSONObject("content");
            string token = content.getString("token");
            // Null and empty tokens are ignored, and so are two-character tokens, so the site
            // opens only for a token of length 1 or of length 3 and above.
            if (!string.IsNullOrEmpty(token))
            {
                if (token.Length == 2)
                {// 获取到 token 为空
                    return;
                }
                string app_code = "lm";
                GMAdapter.ntOpenGMSite(app_code, token);
            }
        }
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    public void OpenGMSite()
    {
        // The request body is an empty JSON object. The result arrives later in ReceiveToken, so
        // this method returns before anything opens.
        JSONObject json = new JSONObject();
        SendSocketMsg((int)ECmdType.CMD_CLIENT_GET_GM_TOKEN, json);
    }
}

/// <summary>
/// Nt SDK 调用接口
/// </summary>
public class ZenvalorUniSdkApi : AbstractSDKApi
{
    public ZenvalorUniSdkApi()
    {}

    /// <summary>
    /// Each override passes its arguments unchanged to the matching SdkU3d call and returns that
    /// call's result, so behaviour and errors come from SdkU3d rather than from this class.
    /// </summary>
    public override void InitSdk()
    {
        SdkU3d.init();
    }
    public override void LoginSDK()
    {
        SdkU3d.ntLogin();
    }
    public override void LogoutSDK()
    {
        SdkU3d.ntLogout();
    }
	public override void OpenSDKMananger()
	{
        SdkU3d.ntOpenManager();
    }
    public override void SetCallbackModule(string module)
    {
        SdkU3d.setCallbackModule(module);
    }
    public override void SetSdk(string sdk)
    {
        SdkU3d.setSdk(sdk);
    }

	/// <summary>
	/// InitGM and OpenGMSite call the same SdkU3d entry points as GMAdapter, so these calls can be
	/// reached both through the facade and through the static adapter.
	/// </summary>
	public override void InitGM()
	{
		SdkU3d.initGM();
	}
	public override void OpenGMSite(string appCode, string serverToken)
	{
		SdkU3d.ntOpenGMSite(appCode, serverToken);
	}
	public override void SetDebugMode(bool v)
	{
		SdkU3d.setDebugMode(v);
	}
	/// <summary>
	/// Only the four-argument RegProduct is forwarded; the overload that takes sdkPids is not
	/// overridden, so calls to it still do nothing.
	/// </summary>
	public override void RegProduct(string pId, string pName, float pPrice, int eRatio)
	{
		SdkU3d.regProduct(pId, pName, pPrice, eRatio);
	}
	/// <summary>
	/// The order is cast with as, so an object of another type reaches ntCheckOrder as null instead
	/// of throwing here. The four-string CheckOrder overload is not overridden and stays empty.
	/// </summary>
	public override void CheckOrder(object order)
	{
		SdkU3d.ntCheckOrder(order as NtOrderInfo);
	}
	public override void SetFloatBtnVisible(bool v)
	{
		SdkU3d.ntSetFloatBtnVisible(v);
	}
	public override void OpenPauseView()
	{
		SdkU3d.ntOpenPauseView();
	}
    public override void OpenExitView()
    {
        SdkU3d.ntOpenExitView();
    }
	public override string GetPropStr(string prop)
	{
		return SdkU3d.getPropStr(prop);
	}
	public override void SetPropStr(string prop, string val)
	{
		SdkU3d.setPropStr(prop, val);
	}
	/// <summary>
	/// The base version returns defaultVal unchanged; here the value comes from SdkU3d, with
	/// defaultVal passed along to it.
	/// </summary>
	public override int GetPropInt(string prop, int defaultVal)
	{
		return SdkU3d.getPropInt(prop, defaultVal);
	}
	public override void SetPropInt(string prop, int val)
	{
		SdkU3d.setPropInt(prop, val);
	}
    /// <summary>
    /// In the base class every feature is reported as absent and the user as not logged in; these
    /// overrides let SdkU3d give the answer.
    /// </summary>
    public override bool HasFeature(string feature)
    {
        return SdkU3d.hasFeature(feature);
    }
	public override bool HasLogin()
	{
		return SdkU3d.hasLogin();
	}
	/// <summary>
	/// The base getters return fixed literals such as "channel" and "udid"; these overrides replace
	/// them with the values SdkU3d reports.
	/// </summary>
	public override string GetChannel()
	{
		return SdkU3d.getChannel();
	}
	public override string GetPlatform()
	{
		return SdkU3d.getPlatform();
	}
	public override string GetAppChannel()
	{
		return SdkU3d.getAppChannel();
	}
	public override string GetUdid()
	{
		return SdkU3d.getUdid();
	}
	public override string GetSDKVersion(string channel)
	{
		return SdkU3d.getSDKVersion(channel);
	}
	public override void Exit()
	{
		SdkU3d.exit();
	}

	public override void ResetCommonProp()
	{
		SdkU3d.resetCommonProp();
	}
	/// <summary>
	/// The base version builds a new empty array on every call; here the array comes straight from
	/// SdkU3d.
	/// </summary>
	public override object[] GetCheckedOrders()
	{
		return SdkU3d.getCheckedOrders();
	}
	public override void RemoveCheckedOrders(string OrderID)
	{
		SdkU3d.removeCheckedOrders(OrderID);
	}
    public override void UpLoadUserInfo()
    {
        SdkU3d.ntUpLoadUserInfo();
    }
    /// <summary>
    /// The property name passes through unchanged; for any property, the base GetUserInfo returns
    /// an empty string.
    /// </summary>
    public override void SetUserInfo(string prop, string val)
    {
        SdkU3d.setUserInfo(prop, val);
    }
    public override string GetUserInfo(string prop)
    {
        return SdkU3d.getUserInfo(prop);
    }
	public override void AntiAddiction(string accessToken)
	{
		SdkU3d.ntAntiAddiction(accessToken);
	}
	public override void DoSdkRealNameRegister()
	{
		SdkU3d.ntDoSdkRealNameRegister();
	}
	public override void GuestBind()
	{
		SdkU3d.ntGuestBind();
	}
	public override void ApplyFriend(string accountId)
	{
		SdkU3d.ntApplyFriend(accountId);
	}
	/// <summary>
	/// These queries return void, so their outcome is not available from the call itself.
	/// </summary>
	public override void QueryFriendList()
	{
		SdkU3d.ntQueryFriendList();
	}
	public override void QueryAvailablesInvitees()
	{
		SdkU3d.ntQueryAvailablesInvitees();
	}
	public override void QueryMyAccount()
	{
		SdkU3d.ntQueryMyAccount();
	}
	/// <summary>
	/// Uses the same as-cast pattern as CheckOrder: an argument that is not a QueryRankInfo is
	/// passed on as null.
	/// </summary>
	public override void QueryRank(object queryRank)
	{
		SdkU3d.ntQueryRank(queryRank as QueryRankInfo);
	}
	public override void UpdateRank(string rankType, double score)
	{
		SdkU3d.ntUpdateRank(rankType, score);
	}
	/// <summary>
	/// An argument that is not a ShareInfo reaches ntShare as null.
	/// </summary>
	public override void Share(object shareInfo)
	{
		SdkU3d.ntShare(shareInfo as ShareInfo);
	}
	public override void GameLoginSuccess()
	{
		SdkU3d.ntGameLoginSuccess();
	}
	/// <summary>
	/// Like CheckOrder, Consume passes anything that is not an NtOrderInfo on as null.
	/// </summary>
	public override void Consume(object order)
	{
		SdkU3d.ntConsume(order as NtOrderInfo);
    }
    /// <summary>
    /// In the base class the pay channel lookups and GetChannelByImsi return empty strings; here
    /// they return the values SdkU3d gives.
    /// </summary>
    public override string GetPayChannel()
    {
        return SdkU3d.getPayChannel();
    }
    public override string GetPayChannelByPid(string pid)
    {
        return SdkU3d.getPayChannelByPid(pid);
    }
    public override void ShowDaren()
    {
        SdkU3d.ntShowDaren();
    }
    /// <summary>
    /// IsDarenUpdated returns void despite its name, so the result of the check is not handed back
    /// to the caller here.
    /// </summary>
    public override void IsDarenUpdated()
    {
        SdkU3d.ntIsDarenUpdated();
    }
    /// <summary>
    /// The base returns -1; this override returns SdkU3d.getAuthType directly, with no mapping.
    /// </summary>
    public override int GetAuthType()
    {
        return SdkU3d.getAuthType();
    }
    public override string GetChannelByImsi()
    {
        return SdkU3d.getChannelByImsi();
    }

}
