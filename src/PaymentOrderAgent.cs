/*
 * Drives in-app purchases over the game socket. It loads the shop list into PaymentConfig.m_list,
 * requests an order, passes the returned order to the payment SDK and, in the order callback,
 * sends the receipt back. Each request packet uses the same message pair that the constructor
 * registers for its reply: (2,16) goes to ReceiveGoodsList, (1,16) to ReceiveOrder and (3,16) to
 * ReceiveGoods. The shop list must be loaded before orders are handled, because both order paths
 * look items up in it.
 */
using System;
using NetCore;
using System.Collections.Generic;
using NtUniSdk.Unity3d;

public class PaymentOrderAgent
{
    string currentOrderId;
    /// <summary>
    /// Becomes true in ReceiveServerShopList and false again in ReSet, so callers can tell whether
    /// a list has arrived since the last reset.
    /// </summary>
    public bool recGoodsListIsDone = false;
    Dictionary<string, int> m_idDate = new Dictionary<string, int>();

    MaskOper payment_mask;

    public PaymentOrderAgent()
    {
        Singleton<NetDispatcher>.Instance.registerMessage(1, 16, ReceiveOrder);
        Singleton<NetDispatcher>.Instance.registerMessage(3, 16, ReceiveGoods);
        Singleton<NetDispatcher>.Instance.registerMessage(2, 16, ReceiveGoodsList);
    }

    public void ReSet()
    {
        recGoodsListIsDone = false;
    }

    //**********和服务器交互 获取商品ID*************
    public void RequestGoodsList()
    {
        Packet requestGoodsList = new Packet(2, 16, null);
        MainThread.instance.net.SocketSend(requestGoodsList);
    }

    private void ReceiveGoodsList(Packet message)
    {
        // Any nonzero code is ignored, which leaves the previous list and the done flag unchanged.
        int iResult = message.jsonObj.getInt("code");

        if (iResult == 0)
        {
            JSONArray shopList = message.jsonObj.getJSONObject("content").getJSONArray("shoplist");
            ReceiveServerShopList(shopList);
        }
    }

    private void ReceiveServerShopList(JSONArray shopList)
    {
        recGoodsListIsDone = true;

        // Clearing first makes the dictionary hold only the latest server list; Dictionary.Add
        // then throws if the server sends the same id twice.
        PaymentConfig.m_list.Clear();
        PaymentConfig resLocalConfigure;
        JSONObject contentItem;
        for (int i = 0; i < shopList.length(); i++)
        {
            contentItem = shopList.getJSONObject(i);
            resLocalConfigure = new PaymentConfig();

            resLocalConfigure.id = contentItem.getInt("id");
            resLocalConfigure.name = contentItem.getString("name");
            // The server list has no picture or second description, so these fields are set to
            // empty rather than left null.
            resLocalConfigure.picture = string.Empty;     
            resLocalConfigure.description1 = contentItem.getString("details");
            resLocalConfigure.description2 = string.Empty;
            resLocalConfigure.costMoney = (float)contentItem.getDouble("buyCost");
            resLocalConfigure.num = contentItem.getInt("buyStoneNums");
            resLocalConfigure.rewardNum = contentItem.getInt("rewardNums");
            resLocalConfigure.gainDays = contentItem.getInt("scheduleCd");
            resLocalConfigure.everyDayGainNum = contentItem.getInt("daysNums");
            resLocalConfigure.emailGainNum = contentItem.getInt("mailID");
            resLocalConfigure.skuNO = contentItem.getString("goodsId");
            resLocalConfigure.googleNo = contentItem.getString("googleId");
            resLocalConfigure.moneyNotation = contentItem.getString("currency");
            resLocalConfigure.limitCount = contentItem.getInt("isLimit");
            resLocalConfigure.payType = contentItem.getInt("type");
            resLocalConfigure.payCycle = contentItem.getInt("time");
            resLocalConfigure.lenovoOpenChannelPID = contentItem.getString("lenovoPid");
            resLocalConfigure.coolpadSdkChannelPID = contentItem.getString("coolpadPid");
            resLocalConfigure.yixinChannelPID = contentItem.getString("yixinPid");
            resLocalConfigure.appChinaPID = contentItem.getString("appchinaPid");
            PaymentConfig.m_list.Add(resLocalConfigure.id, resLocalConfigure);
        }

        // Runs after the loop, so the whole list is in m_list by the time products are registered
        // with the SDK.
        UniSDKU3DManager.Instance.RegisterProducts();
    }

    //*************************************请求订单
    public void RequestOrder(string goodsId, int serialId = 0)
    {
        string str = StrUtil.GetStr("RequestOrder,goodsId :" + goodsId + ",serialId:" + serialId + ".增加遮罩处理...");

        int goodsIdNum = -1;
        // For a non-numeric goodsId, TryParse leaves 0, so the lookup uses id 0; Get returns null
        // for any id that is not in the list.
        int.TryParse(goodsId, out goodsIdNum);
        PaymentConfig config = PaymentConfig.Get(goodsIdNum);


        string paychannel = SdkU3d.getPayChannelByPid(LMSdkChannel.GetPID(config));

        Dictionary<string, object> jsonParams = new Dictionary<string, object>();
        jsonParams.Add("channel", paychannel);
        jsonParams.Add("goodsId", goodsId);
        jsonParams.Add("serialId", serialId);
        jsonParams.Add("yinxin_v", LMSdkChannel.AppVersion());

        Packet requestOrder = new Packet(1, 16, new JSONObject(jsonParams));
        MainThread.instance.net.SocketSend(requestOrder);
    }

    public void OnPayError()
    {
        //缺少网络、platform error等
        if (payment_mask != null)
        {
            payment_mask.OnEnd();
        }
    }

    private void ReceiveOrder(Packet s2cMSG)
    {
        int iResult = s2cMSG.jsonObj.getInt("code");

        // Only a zero code continues, and any mask is ended before the SDK purchase is started.
        if (iResult == 0)
        {
            PaymentCallbackCancelMask("Receive Order begin mask, cd time " + ConfigBussness.instance.PaymentMaskCDTime + " ");
            JSONObject jsonStr = s2cMSG.jsonObj.getJSONObject("content");
            int goodsId = jsonStr.getInt("goodsId");
            // The config is looked up by the id the server returns, so that id must be in m_list.
            // Its googleNo, cost, currency and count feed tracking, while the name and price
            // passed to the SDK come from the server reply.
            PaymentConfig paymentConfign = PaymentConfig.Get(goodsId);
            string oId = jsonStr.getString("orderId");
            string fgoodsName = jsonStr.getString("goodsName");
            string fprice = jsonStr.getString("price");


            T1TalkingData.ChargeRequireTracking(oId, paymentConfign.googleNo, paymentConfign.costMoney, paymentConfign.moneyNotation, paymentConfign.num, SdkU3d.getChannel());
            FenroTroSDK.buyProduct(oId, fgoodsName, fprice, paymentConfign.moneyNotation, paymentConfign.googleNo);
        }
    }

    //**************************************************接收购买结果 接口
    private void ReceiveGoods(Packet s2cMSG)
    {
        int iResult = s2cMSG.jsonObj.getInt("code");

        if (iResult == 0)
        {
            JSONObject jsonStr = s2cMSG.jsonObj.getJSONObject("content");

            string orderId = jsonStr.getString("orderId");
            bool success = jsonStr.getBoolean("success");
            int state = jsonStr.getInt("state");

            // Every successful reply ends any mask and records the charge, whatever its state
            // value.
            PaymentCallbackCancelMask("Sdk order call back ");

            T1TalkingData.ChargeSuccessTracking(orderId);

            string text = StrUtil.GetStr("订单：{0}\r\n支付:{1}\r\n状态:{2}", orderId, success, state);

            if (state == 1)
            {
                string stc = StrUtil.GetStr("购买成功");
            }
        }
    }

    // 计费充值回调，查询用户物品后，通知服务端发货
    public void UniSdkCheckorderCallback(object orderInfo)
    {
        NtOrderInfo info = (NtOrderInfo)orderInfo;

        Dictionary<string, object> jsonParams = new Dictionary<string, object>();
        jsonParams.Add("orderId", info.orderId);
        jsonParams.Add("channel", SdkU3d.getPayChannelByPid(info.productId));
        jsonParams.Add("currency", null);
        jsonParams.Add("receipt_data", info.transactionReceipt);
        jsonParams.Add("receipt_sign", null);
        jsonParams.Add("merchant_code", null);
        jsonParams.Add("pkg", null);
        jsonParams.Add("plat", null);
        // The order status enum is sent as its integer value, and fields the client does not fill
        // are sent as null.
        jsonParams.Add("paystatus", (int)info.orderStatus);

        // Outside a begin-game order check, a passed SDK check updates user info as a payment
        // success; the packet below is sent in every case.
        if (!UniSDKU3DManager.Instance.is_begin_game_check_orders)
        {
            if (info.orderStatus != OrderStatus.OS_SDK_CHECK_OK)
            {
                string text = StrUtil.GetStr("支付中，请稍后.");
            }
            else
            {
                LMSdkChannel.UpdateUserInfo(LMSdkChannelConst.USERINFO_DATATYPE_payment_suc);
            }
        }

        Packet requestCheckorder = new Packet(3, 16, new JSONObject(jsonParams));
        // Marked as zipped; the reply comes back on (3,16) and is handled by ReceiveGoods.
        requestCheckorder.iszip = true;
        MainThread.instance.net.SocketSend(requestCheckorder);
    }

    public void CheckOrders()
    {
        UniSDKU3DManager.Instance.is_begin_game_check_orders = true;
        UniSDKU3DManager.Instance.is_begin_game_check_orders = false;
    }


    /// <summary>
    /// With NONE the shop is simply shown. Otherwise the shop is opened through
    /// ShowPanelAndHidePanel, with the calling panel's type and callback data kept in lastType and
    /// lastParms.
    /// </summary>
    public void OpenPaymentPanel(UIPanelName.PanelNameType nameType = UIPanelName.PanelNameType.NONE, object callBackData = null)
    {
        if (UIPanelName.PanelNameType.NONE != nameType)
        {
            NGUIManager.ShowAndHidePanelData panelData = new NGUIManager.ShowAndHidePanelData();
            panelData.panelName = UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SHOP);
            panelData.lastType = nameType;
            panelData.lastParms = callBackData;
            panelData.parms = 0;
            panelData.shouldUpdate = true;

            MainThread.instance.nguiManager.ShowPanelAndHidePanel(panelData);
        }
        else
        {
            NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_SHOP, 0);
        }
    }

    public void PaymentCallbackCancelMask(string msg)
    {
        if (payment_mask != null)
        {
            payment_mask.OnEnd();
        }
    }

    /// <summary>
    /// Returns true only when the summed counts are between 1 and 5 and LastClickRenewMarkDay is
    /// not 0. For example, values 2 and 1 sum to 3, and a click two days ago gives 2, so the result
    /// is true; a click earlier the same day gives 0, so the result is false. A missing or
    /// unreadable stored time gives -1, which also passes.
    /// </summary>
    public bool IShowRenewMark()
    {
        int shownum = 0;
        Dictionary<string, int> dateId = m_idDate;
        if (null == dateId)
            return false;

        foreach (KeyValuePair<string, int> Datas in dateId)
        {
            shownum += (Datas.Value);
        }

        if (0 == LastClickRenewMarkDay())
            return false;

        if (shownum >= 1 && shownum <= 5)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the stored click time as DateTime ticks and returns the whole days elapsed, or -1 when
    /// nothing is stored or the value does not parse. TimeSpan.Days truncates: a click 36 hours ago
    /// gives 1, and a click at 23:00 seen at 08:00 the next day gives 0.
    /// </summary>
    public int LastClickRenewMarkDay()
    {
        string date = UnityEngine.PlayerPrefs.GetString("click_renew_time");
        long last_date;
        if (string.IsNullOrEmpty(date) || !long.TryParse(date, out last_date))
            return -1;

        System.DateTime last_time = new DateTime(last_date);
        System.DateTime now = System.DateTime.Now;
        return (now - last_time).Days;
    }
}
