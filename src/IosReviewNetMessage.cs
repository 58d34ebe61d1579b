/*
 * Registers ReceiveIosReviewPush for command -3 under 46 when the singleton is constructed. The
 * handler reads the packet's integer code field.
 */
using UnityEngine;

public class IosReviewNetMessage : Singleton<IosReviewNetMessage>
{
    public IosReviewNetMessage()
    {
        RegediterMessage(-3, ReceiveIosReviewPush);
    }

    private static void RegediterMessage(int cmdId, NetCore.NetDispatcher.OnMessage fun)
    {
        NetCore.NetDispatcher.RegisterMessage(cmdId, 46, fun);
    }

    public void ReceiveIosReviewPush(Packet packet)
    {
        JSONObject jObj = packet.jsonObj;
        jObj.getInt("code");
    }
}
