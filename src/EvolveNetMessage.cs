/*
 * Sends equipment evolve requests and handles their replies. The constructor registers
 * ReceiveComposeResult for command 5 in module 6. SendComposeRequest sends the target config id
 * and the ids of the equipment to consume under that same command. A successful reply refreshes
 * whichever related panels are open.
 */
using System.Collections.Generic;
using UnityEngine;

public class EvolveNetMessage : Singleton<EvolveNetMessage>{

    public EvolveNetMessage()
    {
        //进化
        RegediterMessage(5, ReceiveComposeResult);
    }

    private static void RegediterMessage(int cmdid, NetCore.NetDispatcher.OnMessage fun)
    {
        NetCore.NetDispatcher.RegisterMessage(cmdid, 6, fun);
    }

    /// <summary>
    /// 发送进化请求
    /// </summary>
    public void SendComposeRequest(string itemId, List<Equip> consumeEquip)
    {
        JSONObject msgDat = new JSONObject();
        msgDat.put("configId", itemId);
        JSONArray array = new JSONArray();
        foreach (Equip eq in consumeEquip)
        {
            // Only the equipment ids go to the server; an empty list sends an empty equipIds
            // array.
            array.put(eq.equipid);
        }
        msgDat.put("equipIds", array);
        MainThread.instance.net.SocketSend(new Packet(5, 6, msgDat));
    }

    /// <summary>
    /// 合成结果
    /// </summary>
    public void ReceiveComposeResult(Packet packet)
    {
        int corde = packet.jsonObj.getInt("code");
        // Any non-zero code is ignored, and no panel is touched.
        if (corde == 0)
        {
            // Stays true only when neither the compose-way panel nor the item info panel is
            // active; it then tells the compose detail panel to refresh its bag equipment as well.
            bool isRefreshPackBagEquip = true;

            if (UIEquipComposeWayData.instance != null && UIEquipComposeWayData.instance.gameObject.activeSelf)
            {
                if (UIEquipComposeWayData.instance.gameObject.activeSelf == true)
                {
                    UIEquipComposeWayData.instance.nowMaterialItem.RefreshTips();
                }
                isRefreshPackBagEquip = false;
            }

            if (UIWuPingInfmsPanel.instance != null && UIWuPingInfmsPanel.instance.gameObject.activeSelf)
            {
                UIWuPingInfmsPanel.instance.Refresh();
                isRefreshPackBagEquip = false;
            }

            if (UIEquipInfoComposeDetail.instance != null && UIEquipInfoComposeDetail.instance.gameObject.activeSelf)
            {
                UIEquipInfoComposeDetail.instance.Refresh(isRefreshPackBagEquip);
            }

            MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
        }
    }
}
