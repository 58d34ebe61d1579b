/*
 * Sends chat requests to the server and routes the chat module's replies to the UI agent. Each
 * Send method builds a JSON body and sends it under a command id. The constructor registers a
 * receive handler for each reply id. The handlers read "code" and "content" and forward the data
 * through the shared chatAgent to the chat panel. The search request also stores a callback, which
 * is consumed by the search handler.
 */
using UnityEngine;
using System;
using NetCore;
using System.Collections.Generic;

/// <summary>
/// 聊天模块
/// </summary>
public class ChatNetMessage : Singleton<ChatNetMessage>
{
    /// <summary>
    /// Every receive handler dereferences this agent, so InitAgent must run before any chat packet
    /// arrives.
    /// </summary>
    public UIChatAgent chatAgent;

    /// <summary>
    /// Handlers are registered against the chat module. Ids 1, 3, 4 and 5 are the same command ids
    /// the send methods below use, so each reply reaches its paired handler. None of the send
    /// methods here use -1 or -3.
    /// </summary>
    public ChatNetMessage()
    {
        RegediterMessage(-1, new NetDispatcher.OnMessage(ReceiveMsg));

        RegediterMessage(5, new NetDispatcher.OnMessage(ReceiveSearchResult));

        RegediterMessage(3, new NetDispatcher.OnMessage(ReceiveShieldListResult));
        RegediterMessage(-3, new NetDispatcher.OnMessage(GetShieldListbByLogin));

        RegediterMessage(4, new NetDispatcher.OnMessage(ReceiveState));

        RegediterMessage(1, new NetDispatcher.OnMessage(ReceMsg));

    }
    public void InitAgent(UIChatAgent chatAgent)
    {
        this.chatAgent = chatAgent;
    }

    private static void RegediterMessage(int cmdid, NetDispatcher.OnMessage fun)
    {
        NetDispatcher.RegisterMessage(cmdid, (int)System.MacroDefine.ModuleDefine.MODULE_CHAT, fun);
    }
    /// <summary>
    /// 给服务器发消息，查询特定的用户是否在线
    /// </summary>
    public void SendPlayerOnlineState(List<long> idList)
    {
        JSONObject jsonObn = new JSONObject();
        // The ids go out as one JSON array under userIdsList, so an empty list sends an empty
        // array.
        JSONArray idArray = new JSONArray();
        foreach (long id in idList)
        {
            idArray.put(id);
        }
        jsonObn.put("userIdsList", idArray);
        MainThread.instance.net.SocketSend(new Packet(4, (int)System.MacroDefine.ModuleDefine.MODULE_CHAT, jsonObn));
    }
    public void ReceiveState(Packet packet)
    {

        JSONObject jsonObj = packet.jsonObj;
        int code = jsonObj.getInt("code");

        // A reply with a nonzero code is dropped without feedback, as in each handler here that
        // checks code.
        if (code == 0)
        {
            JSONObject content = jsonObj.getJSONObject("content");
            chatAgent.chatPanel.chatPrivate.SetPlayerOnlineState(content);
        }
    }
    /// <summary>
    ///  接收消息
    /// </summary>
    public void ReceiveMsg(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        // There is no code check here, and the whole packet body, not just content, goes to the
        // agent.
        chatAgent.ReceiveMessage(jsonObj);

    }

    public void ReceMsg(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        int code = jsonObj.getInt("code");

        if (code == 0)
        {
            // On success, the content of a command 1 reply is an int channel id. Only the private
            // channel triggers a redraw of the private chat text.
            int Id = jsonObj.getInt("content");
            if (Id == (int)ComChatChannelType.Private)
            {
                chatAgent.chatPanel.chatPrivate.chatPrivateContent.ShowTextData();
            }
        }
    }
    /// <summary>
    /// 给服务器发消息
    /// </summary>
    public void SendMsg(string message, int channelId, long target)
    {
        JSONObject jsonObn = new JSONObject();
        jsonObn.put("message", message);
        jsonObn.put("channelId", channelId);
        // UIChatWorld passes -1 as target for world channel messages.
        jsonObn.put("target", target);
        MainThread.instance.net.SocketSend(new Packet(1, (int)System.MacroDefine.ModuleDefine.MODULE_CHAT, jsonObn));
    }
    /// <summary>
    /// 接收服务器发来的搜索请求
    /// </summary>
    public void ReceiveSearchResult(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        int code = jsonObj.getInt("code");

        if (code == 0)
        {
            JSONObject content = jsonObj.getJSONObject("content");

            long id = content.getLong("id");
            bool online = content.getBoolean("online");
            // For an offline result, the stored callback runs and a hint is shown, and no private
            // chat is opened.
            if (!online)
            {
                if (OnReceiveSearchResult != null)
                {
                    OnReceiveSearchResult();
                }
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("该玩家不在线"));
                return;
            }
            // If the chat panel exists and is active, the result goes to its private tab in place.
            // Otherwise the agent is asked to open the private chat with it.
            if (chatAgent.chatPanel != null && (chatAgent.chatPanel.gameObject.activeSelf))
            {
                chatAgent.chatPanel.chatPrivate.ReceiveSearchResult(id, content);
            }
            else
            {
                chatAgent.GoToPrivateChatPanel(content);
            }
        }
    }

    /// <summary>
    /// Set by SendSearchByName and invoked only on the offline branch of ReceiveSearchResult. A
    /// later search replaces it, and a null value skips the call.
    /// </summary>
    private Action OnReceiveSearchResult;
    public void SendSearchByName(long id, string name, Action endFun = null)
    {
        OnReceiveSearchResult = endFun;
        JSONObject jsonObn = new JSONObject();
        jsonObn.put("id", id);
        jsonObn.put("name", name);
        MainThread.instance.net.SocketSend(new Packet(5, (int)System.MacroDefine.ModuleDefine.MODULE_CHAT, jsonObn));
    }

    public void SendUpdateShieldList(long id, int type)
    {
        JSONObject jsonObn = new JSONObject();
        jsonObn.put("refBlackId", id);
        jsonObn.put("type", type);
        MainThread.instance.net.SocketSend(new Packet(3, (int)System.MacroDefine.ModuleDefine.MODULE_CHAT, jsonObn));
    }

    public void ReceiveShieldListResult(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        int code = jsonObj.getInt("code");

        if (code == 0)
        {
            chatAgent.ReceiveUpdateShieldListResult(jsonObj.getJSONObject("content"));
        }
    }

    public void GetShieldListbByLogin(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        int code = jsonObj.getInt("code");

        if (code == 0)
        {
            // The login message carries an array as content, unlike the object in the command 3
            // reply.
            chatAgent.GetShieldListByLogin(jsonObj.getJSONArray("content"));
        }
    }
}
