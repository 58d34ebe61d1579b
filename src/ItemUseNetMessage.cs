/*
 * Sends item-use requests on command 13 and handles the reply to that command. The singleton
 * constructor registers ReceiveItemUseResult for command 13. SendItemUseRequest records the item
 * id and callback before sending, and the reply handler reads them. Only one pending request is
 * tracked, so a second send overwrites the first's id and callback.
 */
using UnityEngine;
/// <summary>
//功能：道具使用接口
/// </summary>
public class ItemUseNetMessage:Singleton<ItemUseNetMessage>
{
    public System.Action<JSONObject> fun;
    private string nowItemId;
    int nowEnergy;
    public ItemUseNetMessage()
    {
        RegediterMessage(13, ReceiveItemUseResult);
    }

    static void RegediterMessage(int cmdid, NetCore.NetDispatcher.OnMessage fun)
    {
        NetCore.NetDispatcher.RegisterMessage(cmdid, (byte)ProtoType.proto3, fun);
    }
    public void ReceiveItemUseResult(Packet packet)
    {
        JSONObject json = packet.jsonObj;
        int code = json.getInt("code");

        if(code == 0)
        {
            if(fun != null){
                // The callback is given null, not the reply JSON.
                fun(null);
            }
            int tempEnergy = 0;
            // With no item-use config for the item, the hint shows +0.
            if(ItemUseConfigLoad.GetItemUseConfig(nowItemId) != null){
                tempEnergy = ItemUseConfigLoad.GetItemUseConfig(nowItemId).getItemData.itemNum;
            }
            
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("使用成功,体力+{0}",tempEnergy));
        }
    }

    /// <summary>
    /// 发送使用道具的网络消息
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="num"></param>
    public void SendItemUseRequest(string itemId,int num, System.Action<JSONObject> fun = null)
    {
        JSONObject obj = new JSONObject();
        obj.put("itemId",itemId);
        obj.put("num",num);
        nowItemId = itemId;
        this.fun = fun;
        nowEnergy = RoleEnergyAgent.CurValue;
        MainThread.instance.net.SocketSend(new Packet(13, (byte)ProtoType.proto3, obj));
    }
}
