/*
 * Tracks the sweep count. A server push stores the recovered count, the buy figure and the seconds
 * left to the next recovery, stamped with server time. Num adds the bag count of item
 * SAO_DANG_ITEM_ID to what RecoverUtil derives from those values, the recover interval and the VIP
 * cap. SendSaoDangBuy sends a purchase, and a success reply shows a hint. The constructor
 * registers both handlers.
 */
using System;
using NetCore;
using UnityEngine;

public class UISaoDangAgent
{
    public const string SAO_DANG_ITEM_ID = "30200";
    public int num = 0;
    public DateTime lastPushTime;
    public int buyTime = 0;
    public int leftTime = 0;

    public int leftBuyTime
    {
        // Floored at zero, so a VIP maximum of 5 with buyTime 7 gives 0.
        get { return Mathf.Max(0, VipConfig.GetMyVipType(VipConfig.Type.MaxSaodangBuyCnt) - buyTime); }
    }
    public int RecoverTime {get{ return LevelConfig.saoDangRecoverSecend; } }
    public int RecoverMaxLimit { get { return VipConfig.GetMyVipType(VipConfig.Type.MaxSaodangRestoreCnt); } }

    public bool IsRecovering { get { return RecoverUtil.IsRecovering(lastPushTime, leftTime, num, RecoverTime, RecoverMaxLimit); } }
    public int LeftTime { get { return RecoverUtil.GetLeftTime(lastPushTime, leftTime, num, RecoverTime, RecoverMaxLimit); } }
    public int Num { get { return GameData.instance.summoner.bag.GetItemByID(SAO_DANG_ITEM_ID) + RecoverUtil.GetNum(lastPushTime,leftTime,num, RecoverTime , RecoverMaxLimit); } }

    public UISaoDangAgent()
    {
        NetDispatcher.RegisterMessage(-3, 7, ReceiveSaoDangInfo);
        NetDispatcher.RegisterMessage(15, 7, ReceiveSaoDangBuy);
    }

    private void ReceiveSaoDangInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        // A nonzero code leaves the stored values as they were.
        if (code != 0)
        {
            return;
        }
        var content = packet.jsonObj.getJSONObject("content");
        // The stamp is server time, and RecoverUtil measures elapsed recovery from it.
        lastPushTime = ServerTimeSynch.GetServerTime();
        num = content.getJSONObject("recoveryItem").getInt("nums");
        // buyTime takes the content's leftBuyTime field.
        buyTime = content.getInt("leftBuyTime");
        leftTime = content.getInt("recoverLeftTime");
        UIPanelLevelSelectNew panel = NGUIManager.instance.GetPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW) as UIPanelLevelSelectNew;
        // The level select panel is refreshed only while it is active in the hierarchy.
        if (panel != null && panel.gameObject.activeInHierarchy)
            panel.UpdataSaoDangInfo();
    }

    public void SendSaoDangBuy(int count)
    {
        JSONObject jsonObj = new JSONObject();
        jsonObj.put("time", count);
        MainThread.instance.net.SocketSend(new Packet(15, 7, jsonObj));
    }

    private void ReceiveSaoDangBuy(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0)
        {
            return;
        }

        var content = packet.jsonObj.getJSONObject("content");
        NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("购买成功"), 0);
    }
}
