/*
 * Sends item compose requests under command 20 in module 6 and passes the server's boolean outcome
 * to the UIItemComposeAgent set through InitItemComposeAgent.
 */
using UnityEngine;

/// <summary>
/// 道具合成NetMessage
/// </summary>
public class ItemComposeNetMessage : Singleton<ItemComposeNetMessage> 
{
    public UIItemComposeAgent itemComposeAgent;

    public ItemComposeNetMessage()
    {
        //合成
        RegediterMessage(20, ComposeResult);
    }
        
    private static void RegediterMessage(int cmdid, NetCore.NetDispatcher.OnMessage fun)
    {
        NetCore.NetDispatcher.RegisterMessage(cmdid, 6, fun);
    }

    /// <summary>
    /// 初始化代理
    /// </summary>
    /// <param name="itemComposeAgent"></param>
    public void InitItemComposeAgent(UIItemComposeAgent itemComposeAgent)
    {
        this.itemComposeAgent = itemComposeAgent;
    }

    /// <summary>
    /// 道具合成
    /// </summary>
    /// <param name="packet"></param>
    public void ComposeResult(Packet packet)
    {
        JSONObject data = packet.jsonObj;
        int code = data.getInt("code");

        if (code == 0)
        {
            // The agent must have been set before a successful reply arrives; a non-zero code is
            // dropped without calling it.
            itemComposeAgent.ComposeResult(data.getBoolean("content"));
        }
    }

    /// <summary>
    /// 道具合成请求
    /// </summary>
    /// <param name="id"></param>
    public void ComposeRequest(int id)
    {
        JSONObject jsonObj = new JSONObject();

        // Only the compose table id is sent; no material list goes with it.
        jsonObj.put("composeId", id);

        MainThread.instance.net.SocketSend(new Packet(20, 6, jsonObj));
    }
}
