/*
 * Sends tavern requests to the server and routes the replies. The panel passed to
 * RequestDrawPanelData is remembered and receives the later panel data and draw results. A panel
 * reply with code 0 becomes one DrawItemDate per pub, in reply order, and also sets the recruit
 * flag on the main city. A draw reply updates the panel only on code 0, while the guide event
 * fires for every reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//前往酒馆
public class SlaveLuckyDrawAgent
{
    /// <summary>
    /// Set when panel data is requested, because the receive handlers get only the packet. While it
    /// is null, a panel reply still updates the main-city flag.
    /// </summary>
    UIPanelDraw lastDrawPanel;

    //	1	请求当前酒馆信息
    public void RequestDrawPanelData(UIPanelDraw ui)
    {
        lastDrawPanel = ui;

        Packet cmd = new Packet(3, 5, null);
        MainThread.instance.net.SocketSend(cmd);
    }

    public void ReceiveDrawPanelData(Packet cmd)
    {
        int code = cmd.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject obj = cmd.jsonObj.getJSONObject("content");

            JSONArray array = obj.getJSONArray("pubsList");

			List<DrawItemDate> listDatas = new List<DrawItemDate>();
            for (int i = 0; i < array.length(); i++)
            {
                JSONObject info = array.getJSONObject(i);
                // index is the entry's position in pubsList, not an id read from the reply.
                listDatas.Add(new DrawItemDate(i, info.getInt("freeNum"), info.getInt("cdLeftTime")));
            }

            if (lastDrawPanel != null)
            {
                lastDrawPanel.UpdateDrawPanelData(listDatas);
            }
            CheckMainCityFlag(listDatas);
        }
    }

    /// <summary>
    /// The flag shows when at least one pub has a free draw and no cooldown left. For example, with
    /// (free 1, cd 30) and (free 2, cd 0), the second entry qualifies and the loop stops.
    /// </summary>
    void CheckMainCityFlag(List<DrawItemDate> datas)
    {
        bool hasFree = false;
        int index = 0;
        foreach (DrawItemDate date in datas)
        {
            if (date.freeNum > 0 && date.cdTime <= 0)
            {
                hasFree = true;
                break;
            }
            ++index;
        }

        if (hasFree)
        {
			MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.recruit);
        }
        else
        {
            MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.recruit);
        }
    }

    //	2	请求抽取创建召唤师
    public void RequestLuckyDraw(int index, UIPanelDraw.CostType costType)
    {
        Dictionary<string, object> obj = new Dictionary<string, object>();
        // The CostType value is sent as its int value under costType.
        obj.Add("pubsIndex", index); //抽取哪一项
        obj.Add("costType", (int)costType);

        Packet cmd = new Packet(4, 5, new JSONObject(obj));
        MainThread.instance.net.SocketSend(cmd);
    }

    public void ReceiveLuckyDrawResult(Packet cmd)
    {
        if (lastDrawPanel != null)
        {
            int code = cmd.jsonObj.getInt("code");
            if (code == 0)
            {
                lastDrawPanel.UpdateLuckyDrawResult(cmd.jsonObj.getJSONObject("content"));
            }
        }

		CE.EventArgs arg = new CE.EventArgs();
        // Fires even when the code is nonzero or no panel has been set.
        CE.GlobalEventSet.FireEvent(CE.eEventType.guide_constraintEvent, arg);
    }

    public class DrawItemDate
    {
        public int freeNum;
        public int cdTime;
        public int index;

        public DrawItemDate(int index, int freeNum, int cd)
        {
            this.index = index;
            cdTime = cd;
            this.freeNum = freeNum;
        }
    }
}
