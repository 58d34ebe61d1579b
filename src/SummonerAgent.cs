/*
 * Keeps the local summoner record in step with the server and sends the summoner's own requests.
 * The constructor binds six server message codes to handlers on the shared dispatcher. Push
 * handlers copy honour, rmb, exp and level into GameData.instance.summoner. InitSummonerData
 * handles the login reply: it parses the summoner, passes account info to the SDKs, then selects
 * the role and sends a ping. Head and name changes each pair a request with a result handler, and
 * the request side stores state (the head UI and id, or a callback) that the handler reads when
 * the reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Timers;

public class SummonerAgent
{
    /// <summary>
    /// The last head-change request, recorded by RequestSetSummonerImg and read by
    /// ReceiveSetSummonerImgResult. A second request sent before the first reply overwrites both
    /// fields, so that reply is applied with the newer head id.
    /// </summary>
    private UISummonerHead lastHeadUI;
    private string headId;
    /// <summary>
    /// Set by SetResetNameCallback and invoked only after a successful rename. Only one callback is
    /// held, so a later call replaces an earlier one.
    /// </summary>
    private Action ResetNameEvent = null;

	/// <summary>
	/// Packets with these codes reach this agent only after this constructor has registered the
	/// handlers.
	/// </summary>
	public SummonerAgent()
	{
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)ServerMessageCode.SUMMONER, (byte)ProtocolCode.REQUEST, InitSummonerData);
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)ServerMessageCode.SUMMONER_RMB_VALUE_PUSH, (byte)ProtocolCode.REQUEST, PushRmbValue);
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)ServerMessageCode.ROLE_PUSH_EXP_UPDANTE, (byte)ProtocolCode.REQUEST, PushUpdateExp);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)ServerMessageCode.SUMMONER_CHANGE_HEAD_RET, (byte)ProtocolCode.REQUEST, ReceiveSetSummonerImgResult);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)ServerMessageCode.ARENA_HONOR_PUSH, (byte)ProtocolCode.REQUEST, ReceiveHonorPush);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)ServerMessageCode.CHANGE_NAME_RESULT, (byte)ProtocolCode.REQUEST, ReceiveSetSummonerNameResult);
    }

    public void ReceiveHonorPush(Packet packet)
    {
        int result = packet.jsonObj.getInt("code");
        if (result == 0)
        {
            int honour = packet.jsonObj.getInt("content");
            // The numeric value and its string form are written together so the two stay in step.
            GameData.instance.summoner.arenaHonour = honour;
            GameData.instance.summoner.arenaHonourStrValue = honour.ToString();
        }
    }

    public void PushRmbValue(Packet packet)
    {
        int result = packet.jsonObj.getInt("code");
        if (result == 0)
        {
            int rmb = packet.jsonObj.getInt("content");
            GameData.instance.summoner.rmb = rmb;
        }
    }

    /// <summary>
    /// Handles the login reply. On code 0 it builds the summoner and selects the role; on any other
    /// code it shows a confirm dialog whose OK button runs LoginFailRelogin.
    /// </summary>
    public void InitSummonerData(Packet packet)
    {
        int result = packet.jsonObj.getInt("code");
        
        if (result == 0)
        {
            SummonerDataMe mySummoner = null;
      
            // Parsing and SDK setup share one try block, so an exception is logged and role
            // selection below still runs. If ParseSummonerMe throws, mySummoner is still null when
            // it reaches SelectRole.
            try
            {
                JSONObject data = packet.jsonObj.getJSONObject("content");
                mySummoner = SummonerDataParse.ParseSummonerMe(data);
                string userid = data.getString("userid");
                string token = data.getString("token1");
                
                DallavikSdkAccountInfo info = new DallavikSdkAccountInfo();
                info.user_info_name = mySummoner.name;              //用户的昵称
                info.user_info_id = mySummoner.id.dbid.ToString();  //被玩家SDK的用户ID
                info.user_info_level = mySummoner.level.ToString(); //用户的等级
				UniSDKU3DManager.Instance.InGameInitSDK(info);
                FenroTroSDK.SetPayLinster(info.user_info_id);
                // The level is passed as an int and the server id as a string, alongside the same
                // user id that is given to the pay listener.
                T1TalkingData.SetPlayerAccount(info.user_info_id, 1, mySummoner.name, (int)mySummoner.level, mySummoner.id.serverId.ToString());
                
                // Pending payment orders are checked only after the SDKs above have received the
                // account info.
                MainThread.instance.nguiManager.paymentOrderAgent.CheckOrders();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }

            MainThread.instance.sceneChange.SelectRole(mySummoner);
            // The ping carries an empty JSON body and is sent after SelectRole has been called.
            Packet pingPacket = new Packet((int)ServerMessageCode.PING, (byte)ProtocolCode.REQUEST, new JSONObject());
            MainThread.instance.net.SocketSend(pingPacket);
        }
        else
        {
            // The failure code is looked up as a string key to find the text shown in the dialog.
            CodeMessage message = ServerCodeMessage.Get(result.ToString());
            MainThread.instance.nguiManager.hintPanel.ShowComfirm(message.message, UIPanelHint.ComfirmType.OK, LoginManager.Instance.LoginFailRelogin, StrUtil.GetStr("确认"));
        }
    }

    /// <summary>
    /// Takes exp and level from "content" and stores both through UpdateLevel. It then refreshes
    /// the activity level progress and level conditions and calls crossFightAgent.boolsHong, so
    /// those read the new level.
    /// </summary>
    private void PushUpdateExp(Packet message)
    {
        int result = message.jsonObj.getInt("code");
        if (result == 0)
        {
            JSONObject content = message.jsonObj.getJSONObject("content");

            int exp = content.getInt("exp");
            int level = content.getInt("level");
            
            GameData.instance.summoner.UpdateLevel(exp, level);
            UIActivityManager.Instance.SetLevelProgress();
            UIActivityManager.Instance.CheckLevelCondition();
            MainThread.instance.nguiManager.crossFightAgent.boolsHong();
        }
    }

    /// <summary>
    /// 替换头像相关协议
    /// </summary>
    public void RequestSetSummonerImg(UISummonerHead ui, string headId)
    {
        // The UI and head id are stored before sending so the reply handler knows which UI to
        // notify and which id to save.
        this.lastHeadUI = ui;
        this.headId = headId;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("imageId", headId);
        Packet packet = new Packet((int)ServerMessageCode.SUMMONER_CHANGE_HEAD, (byte)ProtocolCode.REQUEST, new JSONObject(dic));
        MainThread.instance.net.SocketSend(packet);
    }

    /// <summary>
    /// On success, iconId changes only when a requesting UI was recorded. On failure, that UI is
    /// told false and iconId is left as it was.
    /// </summary>
    private void ReceiveSetSummonerImgResult(Packet message)
    {
        int result = message.jsonObj.getInt("code");
        if (result == 0)
        {
            //头像设置成功
            if (this.lastHeadUI != null)
            {
                GameData.instance.summoner.iconId = this.headId;
                this.lastHeadUI.ReceiveChangeHeadResult(true);
            }
        }
        else
        {
            //头像设置失败
            if (this.lastHeadUI != null)
            {
                this.lastHeadUI.ReceiveChangeHeadResult(false);
            }
        }
    }
    /// <summary>
    /// 设置修改玩家昵称事件
    /// </summary>
    /// <param name="callback"></param>
    public void SetResetNameCallback(Action callback)
    {
        ResetNameEvent = callback;
    }
    /// <summary>
    /// 请求修改玩家昵称
    /// </summary>
    /// <param name="name"></param>
    public void SendSetSummonerName(string name)
    {
        // The name is sent exactly as given; UISummonerName trims and checks it before calling
        // this.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("name", name);
        Packet packet = new Packet((int)ServerMessageCode.SUMMONER_RESET_NAME, (byte)ProtocolCode.REQUEST, new JSONObject(dic));
        MainThread.instance.net.SocketSend(packet);
    }
    /// <summary>
    /// 修改玩家昵称返回
    /// </summary>
    /// <param name="message"></param>
    private void ReceiveSetSummonerNameResult(Packet message)
    {
        // The callback and the success hint both need code 0 and "success" true. Any other outcome
        // does nothing here.
        int result = message.jsonObj.getInt("code");      
        if (result == 0)
        {
            JSONObject content = message.jsonObj.getJSONObject("content");
            bool success = content.getBoolean("success");
            if (success)
            {
                if (ResetNameEvent != null)
                    ResetNameEvent();
                ClientCodeMessage.DefaultHint("PlayerName_ResetSuccess");
            }

        }

    }

    public void SetArenaLevel(int level)
    {
        GameData.instance.summoner.arenaLevel = level;
    }
}
