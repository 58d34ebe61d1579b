/*
 * Routes 探险寻宝 server traffic. The constructor registers four handlers under
 * MegType.AdvertureDataEx, and the Send methods write packets with command ids 9, 10 and 11. Each
 * reply with code 0 has its content passed to the UIAdventureAgent given to InitAgent. Flags set
 * when a request is sent are read back when its reply arrives, so InitAgent must have been called
 * before any reply is handled.
 */
using UnityEngine;
public class AdventureNetMessage : Singleton<AdventureNetMessage>
{
    public UIAdventureAgent adventureAgent;
    bool isOpen;
    bool isRefreshAni;
    public AdventureNetMessage()
    {
        // Ids 9, 10 and 11 match the commands the three Send methods use, so each reply arrives at
        // the handler for its own request.
        RegediterMessage(9, GetAdventureData);
        RegediterMessage(10, RefreshAdventureData);
        RegediterMessage(11, ReceiveAdeventureGetRewardResult);
        RegediterMessage(-2, ReceiveAdventureChangeData);               //推送vip变化
    }

    public void InitAgent(UIAdventureAgent agent)
    {
        adventureAgent = agent;
    }
    /// <summary>
    /// All handlers of this class share one message type, so the command id alone tells them apart.
    /// </summary>
    static void RegediterMessage(int cmdid, NetCore.NetDispatcher.OnMessage fun)
    {
        NetCore.NetDispatcher.RegisterMessage(cmdid, (byte)MegType.AdvertureDataEx, fun);
    }
    public void GetAdventureData(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;

        int code = jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject endContent = jsonObj.getJSONObject("content");
            if (endContent != null)
            {
                // isOpen holds the argument of the latest SendGetAdventureDataRequest; with two
                // requests in flight, both replies see the later value.
                adventureAgent.OpenAdventurePanel(endContent, isOpen);
            }
        }
    }
    public void RefreshAdventureData(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        int code = jsonObj.getInt("code");
        if (code == 0)
        {
            adventureAgent.RefreshAdventurePanel(jsonObj.getJSONObject("content"), isRefreshAni);
        }
    }
    public void ReceiveAdeventureGetRewardResult(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        int code = jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject endContent = jsonObj.getJSONObject("content");
            adventureAgent.RefreshDataByGetReward(endContent);
        }
    }
    public void ReceiveAdventureChangeData(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        int code = jsonObj.getInt("code");
        if (code == 0)
        {
            // Unlike the other replies, content here is read as a string and passed on unparsed.
            string content = jsonObj.getString("content");
            adventureAgent.GetChangeDataByPush(content);
        }
    }
    /// <summary>
    /// 发送获取探险寻宝数据的请求
    /// </summary>
    public void SendGetAdventureDataRequest(bool isOpen = false)
    {
        // The flag is stored rather than sent; GetAdventureData hands it to OpenAdventurePanel
        // when the reply comes back.
        this.isOpen = isOpen;
        MainThread.instance.net.SocketSend(new Packet(9, (byte)MegType.AdvertureDataEx, null));
    }
    /// <summary>
    /// 发送请求去刷新探险寻宝的数据
    /// </summary>
    public void SendRefreshAdventureDataRequest(bool isAni = true)
    {
        isRefreshAni = isAni;
        MainThread.instance.net.SocketSend(new Packet(10, (byte)MegType.AdvertureDataEx, null));
    }
    /// <summary>
    /// 发送领取探险寻宝的奖励
    /// </summary>
    public void SendGetAdventureRewardRequest(string levelId)
    {
        JSONObject closeContent = new JSONObject();
        closeContent.put("barrierId", levelId);
        MainThread.instance.net.SocketSend(new Packet(11, (byte)MegType.AdvertureDataEx, closeContent));
    }
}
