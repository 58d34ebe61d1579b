/*
 * Sends put-on and take-off equipment requests and applies the server's replies locally. The
 * constructor registers ReceivePutOn and ReceivePutOff under the same command ids, 8 and 9, that
 * the send methods use. The replies are read only for their code. Each send therefore stores the
 * slot, item and hero in fields, and the handler takes everything else from them. A second send
 * before a reply overwrites those fields, so a reply is applied to whichever request was sent
 * last.
 */
using UnityEngine;

public class PutNetMessge : Singleton<PutNetMessge>
{
    public PutNetMessge()
    {
        RegediterMessage(8, ReceivePutOn);
        RegediterMessage(9, ReceivePutOff);
    }

    static void RegediterMessage(int cmdid, NetCore.NetDispatcher.OnMessage fun)
    {
        NetCore.NetDispatcher.RegisterMessage(cmdid, 6 , fun);
    }

    int nowSlotId;
    Equip nowEquip;
    RoleData nowRoleData;

    //穿戴装备
    public void SendPutOnRequest(int slotId, Equip equip , RoleData roleData)
    {
        nowSlotId = slotId;
        nowEquip = equip;
        nowRoleData = roleData;
        JSONObject json = new JSONObject();
        json.put("equipId", equip.equipid);
        json.put("posIndex", slotId);
        json.put("heroId", roleData.roleid);
        MainThread.instance.net.SocketSend(new Packet(8, 6, json));
    }

    //脱装备
    public void SendPutOffRequest(int slotId, Equip equip , RoleData roleData)
    {
        nowSlotId = slotId;
        nowEquip = equip;
        nowRoleData = roleData;
        JSONObject json = new JSONObject();
        // Only the item id is sent; nowSlotId stays local so ReceivePutOff knows which slot to
        // clear.
        json.put("equipId", equip.equipid);
        MainThread.instance.net.SocketSend(new Packet(9, 6, json));
    }

    public void ReceivePutOn(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            RoleData oldRole = nowEquip.roleData;
            int slotKey = 0;//装备所在原槽位(装备原为英雄未穿戴装备就是0)
            // oldRole is the hero wearing the item now. Its slot is found by matching equipid
            // among the item's possible slots; e.g. with slots {3,4} and the item held in 4,
            // slotKey becomes 4. If no slot matches, PutOff is called with 0. This path also
            // handles moving an item between slots of the same hero.
            if (oldRole != null)
            {
                foreach (int slot in nowEquip.slots)
                {
                    if (oldRole.equipAgent.GetSlotEquips().ContainsKey(slot) && oldRole.equipAgent.GetSlotEquips()[slot].equipid == nowEquip.equipid)
                    {
                        slotKey = slot;
                        break;
                    }
                }
                oldRole.equipAgent.PutOff(slotKey);
            }
            nowRoleData.equipAgent.PutOn(nowSlotId, nowEquip);
            UIHeroInfoEquip.instance.RefreshData(true,true);
            MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
            MainThread.instance.nguiManager.strengthTipAgent.CheckIsOpenTip(nowRoleData);
        }
    }

    public void ReceivePutOff(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            nowRoleData.equipAgent.PutOff(nowSlotId);
            UIHeroInfoEquip.instance.RefreshData(true,true);
            MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
        }
    }

}
