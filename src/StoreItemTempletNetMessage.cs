/// <summary>
/// Routes shop network traffic between the socket and two UI agents. The constructor registers each
/// Receive handler for its command id under module 44. Each Send method builds a Packet with a
/// command id, sometimes with a JSON body, and sends it through MainThread's net. Replies act only
/// when their JSON code is 0, or, for purchases, on the specific failure codes shown, and their
/// content goes to shopInfoAgent or manualAgent. Those agents must be injected through
/// InitManualAgent and InitShopInfoAgent before replies arrive. Two values set by send calls, a
/// purchase callback and a VIP level, are read later by the purchase-result handlers.
/// </summary>
public class StoreItemTempletNetMessage : Singleton<StoreItemTempletNetMessage>
    {
        public UIManualAgent manualAgent;
        public UIShopInfoAgent shopInfoAgent;
        /// <summary>
        /// Holds the callback from the latest SendBuyOneItemGoods. It is kept after running, so it
        /// stays in place until the next SendBuyOneItemGoods replaces it.
        /// </summary>
        private System.Action funAc = null;
        /// <summary>
        /// Holds the VIP level of the most recent VIP or weekly gift purchase request. The -2702
        /// prompt uses it to name the required level.
        /// </summary>
        private int nowLv;

        /// <summary>
        /// Handlers are registered once, when the singleton is first created. Most reply ids match
        /// the request ids of the Send methods (1, 2, 3, 4, 5, 6, 8, 9). The negative ids have no
        /// sender in this class, and SendGetFirstRecharge sends command 7 while the first-recharge
        /// handler is registered on -2.
        /// </summary>
        public StoreItemTempletNetMessage()
        {
            RegediterMessage(-2, GetFirstRechargeState);
            RegediterMessage(1, ReceiveItemGoodsData);
            RegediterMessage(4, ReceiveRechargeGoodsData);
            RegediterMessage(5, ReceiveVipGiftGoodsData);
            RegediterMessage(8, ReceiveVipWeekGiftGoodsData);
            RegediterMessage(2, ReceiveBuyItemGoodsResult);
            RegediterMessage(6, ReceiveBuyVipGiftGoodsResult);
            RegediterMessage(9, ReceiveBuyVipWeekGiftGoodsResult);
            RegediterMessage(3,  ReceiveOneGoodsData);
            RegediterMessage(-1, ReceiveVipData);
            RegediterMessage(-5, ReceiveIsVipWeekRedPoint);
        }

        public void InitManualAgent(UIManualAgent agent)
        {
            manualAgent = agent;
        }

        public void InitShopInfoAgent(UIShopInfoAgent agent)
        {
            shopInfoAgent = agent;
        }

        /// <summary>
        /// Every shop handler shares module 44 and differs only by cmdid.
        /// </summary>
        private static void RegediterMessage(int cmdid,NetCore.NetDispatcher.OnMessage fun)
        {
            NetCore.NetDispatcher.RegisterMessage(cmdid, 44, fun);
        }

        /// <summary>
        /// A nonzero code is ignored and the previous red-point flag stays. isShow of 1 turns the
        /// flag on, and any other value turns it off.
        /// </summary>
        public void ReceiveIsVipWeekRedPoint(Packet packet)
        {
            JSONObject root = packet.jsonObj;
            int retCode = root.getInt("code");
            if (retCode == 0)
            {
                JSONObject content = root.getJSONObject("content");
                bool isShow = content.getInt("isShow") == 1 ? true : false;
                shopInfoAgent.isShowVipGiftRedPoint = isShow;
            }
        }

        /// <summary>
        /// Passes the state value to shopInfoAgent and sets isChargeYearCard from oneLive, which is
        /// true for any nonzero value.
        /// </summary>
        public void GetFirstRechargeState(Packet packet)
        {
            JSONObject root = packet.jsonObj;
            int retCode = root.getInt("code");
            if (retCode == 0)
            {
                JSONObject content = root.getJSONObject("content");
                shopInfoAgent.GetFirstRechargeState(content.getInt("state"));
                shopInfoAgent.isChargeYearCard = content.getInt("oneLive") == 0 ? false : true;
            }
        }

        /// <summary>
        /// Sends a request on command 7 with no JSON body.
        /// </summary>
        public void SendGetFirstRecharge()
        {
            Packet packet = new Packet(7, (byte) 44);
            MainThread.instance.net.SocketSend(packet);
        }
        public void ReceiveVipData(Packet packet)
        {
            JSONObject root = packet.jsonObj;
            int retCode = root.getInt("code");
            if (retCode == 0)
            {
                JSONObject content = root.getJSONObject("content");
                shopInfoAgent.GetVipShopShowData(content);
            }
        }

        /// <summary>
        /// On success, the returned content refreshes the manual panel when it is open, otherwise
        /// the single shop item; then the stored callback runs and a success hint is shown. Code
        /// -2709 shows a plain hint inside the open manual panel. Elsewhere it branches on
        /// UIShopBuyChooseNum.moneyType. Other nonzero codes do nothing.
        /// </summary>
        public void ReceiveBuyItemGoodsResult(Packet packet)
        {
            JSONObject root = packet.jsonObj;
            int retCode = root.getInt("code");
            if (retCode == 0)
            {
                // The panel reference is checked before its GameObject is read, because it may not
                // be set.
                if (manualAgent.manualPanel != null && manualAgent.manualPanel.gameObject.activeSelf)
                {
                    manualAgent.PanelInitialize(root.getJSONObject("content"));
                }
                else
                {
                    shopInfoAgent.RefreshOneItemData(root.getJSONObject("content"));
                }
                if (funAc != null)
                {
                    funAc();
                }
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("购买成功"),0);
            }
            else if(retCode == -2709)
            {
                if (manualAgent.manualPanel != null && manualAgent.manualPanel.gameObject.activeSelf)
                {
                    MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("钻石不足，无法购买"), 0);
                    return;
                }
                // moneyType is a static on the quantity chooser and is read when the reply
                // arrives. Value 1 leads to the recharge confirm dialog; any other value leads to
                // the coin hint.
                if (UIShopBuyChooseNum.moneyType == 1)
                {
                    MainThread.instance.nguiManager.hintPanel.ShowComfirm(StrUtil.GetStr("钻石不足，请前往充值"),
                    UIPanelHint.ComfirmType.OKAndCancel, () =>
                    {
                        // If the shop panel is already showing, it switches to its recharge page.
                        // Otherwise the payment panel opens and the manual, map and level-select
                        // panels are closed.
                        if (shopInfoAgent.shopInfo != null && shopInfoAgent.shopInfo.gameObject.activeSelf)
                        {
                            shopInfoAgent.shopInfo.ToRechargeData();
                        }
                        else
                        {
                            MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW, null);
                            if (manualAgent.manualPanel != null && manualAgent.manualPanel.gameObject.activeSelf)
                            {
                                manualAgent.manualPanel.ClosePanel();
                            }
                            UIPanelMapNew.Close();
                            UIPanelLevelSelectNew.Close();
                        }
                    });
                }
                else
                {
                    MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("金币不足，无法购买"), 0);
                }
                
            }
            
        }

        /// <summary>
        /// Stores fun before sending so the reply handler can call it. For example,
        /// SendBuyOneItemGoods(12, 1, 3) sends the body {id: 12, type: 1, num: 3}.
        /// </summary>
        public void SendBuyOneItemGoods(int giftId,int type,int buyNum,System.Action fun = null)
        {
            funAc = fun;
           JSONObject root  =new JSONObject();
            root.put("id", giftId);
            root.put("type", type);
            root.put("num", buyNum);
            Packet packet = new Packet(2, (byte) 44, root);
            MainThread.instance.net.SocketSend(packet);

        }

        /// <summary>
        /// Success refreshes one gift in the shop. -2709 offers a recharge and also closes the VIP
        /// power panel if it is showing. -2702 offers a recharge with nowLv in the message. nowLv
        /// is whatever the last VIP or weekly send stored, so it matches this reply only if no
        /// other such purchase was sent in between.
        /// </summary>
        public void ReceiveBuyVipGiftGoodsResult(Packet packet)
        {
            JSONObject root = packet.jsonObj;
            int retCode = root.getInt("code");
            if (retCode == 0)
            {
                shopInfoAgent.RefreshOneGiftData(root.getJSONObject("content"));
            }else if (retCode == -2709)
            {
                MainThread.instance.nguiManager.hintPanel.ShowComfirm(StrUtil.GetStr("钻石不足请前往充值"), UIPanelHint.ComfirmType.OKAndCancel, () =>
                {
                    // As in the item handler, shopInfo may not exist yet, so it is checked
                    // before activeSelf is read.
                    if (shopInfoAgent.shopInfo != null && shopInfoAgent.shopInfo.gameObject.activeSelf)
                    {
                        shopInfoAgent.shopInfo.ToRechargeData();
                    }
                    else
                    {
                        UIPanelBase.Show<UIShopInfo>(0, false);
                    }
                    // The panel is looked up by its type name, and it is closed only when it
                    // exists and is active.
                    UIShopVipPowerShow powerShow = NGUIManager.instance.GetPanel(typeof(UIShopVipPowerShow).Name) as UIShopVipPowerShow;
                    if (powerShow != null && powerShow.gameObject.activeSelf)
                    {
                        NGUIManager.instance.GetPanel(typeof(UIShopVipPowerShow).Name).ClosePanel();
                    }
                });
            }else if (retCode == -2702)
            {
                // For example, after SendBuyOneVipGiftGoods(5) this prompt names VIP 5.
                string content = StrUtil.GetStr("只有达到VIP{0}才能购买此礼包\n是否前往充值", nowLv);
                MainThread.instance.nguiManager.hintPanel.ShowComfirm(content, UIPanelHint.ComfirmType.OKAndCancel, () =>
                {
                    if (shopInfoAgent.shopInfo != null && shopInfoAgent.shopInfo.gameObject.activeSelf)
                    {
                        shopInfoAgent.shopInfo.ToRechargeData();
                    }
                    else
                    {
                        UIPanelBase.Show<UIShopInfo>(0, false);
                    }
                });
            }

        }

        /// <summary>
        /// Handles weekly gifts the same way as VIP gift replies, with the same codes, but its
        /// -2709 branch does not touch the VIP power panel.
        /// </summary>
        public void ReceiveBuyVipWeekGiftGoodsResult(Packet packet)
        {
            JSONObject root = packet.jsonObj;
            int retCode = root.getInt("code");
            if (retCode == 0)
            {
                shopInfoAgent.RefreshOneWeekGiftData(root.getJSONObject("content"));
            }else if (retCode == -2709)
            {
                MainThread.instance.nguiManager.hintPanel.ShowComfirm(StrUtil.GetStr("钻石不足请前往充值"), UIPanelHint.ComfirmType.OKAndCancel, () =>
                {
                    if (shopInfoAgent.shopInfo != null && shopInfoAgent.shopInfo.gameObject.activeSelf)
                    {
                        shopInfoAgent.shopInfo.ToRechargeData();
                    }
                    else
                    {
                        UIPanelBase.Show<UIShopInfo>(0, false);
                    }
                });
            }else if (retCode == -2702)
            {
                string content = StrUtil.GetStr("只有达到VIP{0}才能购买此礼包\n是否前往充值", nowLv);
                MainThread.instance.nguiManager.hintPanel.ShowComfirm(content, UIPanelHint.ComfirmType.OKAndCancel, () =>
                {
                    if (shopInfoAgent.shopInfo != null && shopInfoAgent.shopInfo.gameObject.activeSelf)
                    {
                        shopInfoAgent.shopInfo.ToRechargeData();
                    }
                    else
                    {
                        UIPanelBase.Show<UIShopInfo>(0, false);
                    }
                });
            }

        }

        /// <summary>
        /// Records lv in nowLv before sending, so a -2702 reply can name the level.
        /// </summary>
        public void SendBuyOneVipGiftGoods(int lv)
        {
            JSONObject root = new JSONObject();
            root.put("lv", lv);
            nowLv = lv;
            Packet packet = new Packet(6, (byte)44, root);
            MainThread.instance.net.SocketSend(packet);
        }

        /// <summary>
        /// Works like the VIP gift purchase but uses command 9. Both methods write nowLv, so the
        /// later call wins.
        /// </summary>
        public void SendBuyOneWeekVipGiftGoods(int lv)
        {

            JSONObject root = new JSONObject();
            root.put("lv", lv);
            nowLv = lv;
            Packet packet = new Packet(9, (byte)44, root);
            MainThread.instance.net.SocketSend(packet);
        }

        /// <summary>
        /// The item list sits under content.storeItems. The recharge, VIP gift and weekly gift
        /// replies instead carry their array directly as content.
        /// </summary>
        public void ReceiveItemGoodsData(Packet packet)
        {
            JSONObject root = packet.jsonObj;
            int retCode = root.getInt("code");
            if (retCode == 0)
            {
                JSONObject content = root.getJSONObject("content");
                JSONArray arr = content.getJSONArray("storeItems");
                shopInfoAgent.GetShopItemData(arr);
            }
        }

        public void SendGetItemGoodsData()
        {
            Packet packet = new Packet(1, (byte) 44);
            MainThread.instance.net.SocketSend(packet);
        }

        public void ReceiveRechargeGoodsData(Packet packet)
        {
            JSONObject root = packet.jsonObj;
            int retCode = root.getInt("code");
            if (retCode == 0)
            {
                JSONArray arr = root.getJSONArray("content");
                shopInfoAgent.GetShopRechargeData(arr);
            }
        }

        public void SendGetRechargeGoodsData()
        {
            Packet packet = new Packet(4, (byte) 44);
            MainThread.instance.net.SocketSend(packet);
        }
        
        public void ReceiveVipGiftGoodsData(Packet packet)
        {
            JSONObject root = packet.jsonObj;
            int retCode = root.getInt("code");
            if (retCode == 0)
            {
                JSONArray arr = root.getJSONArray("content");
                shopInfoAgent.GetShopGiftData(arr);
            }
        }

        public void SendGetVipGiftGoodsData()
        {
            Packet packet = new Packet(5, (byte)44);
            MainThread.instance.net.SocketSend(packet);
        }

        public void ReceiveVipWeekGiftGoodsData(Packet packet)
        {
            JSONObject root = packet.jsonObj;
            int retCode = root.getInt("code");
            if (retCode == 0)
            {
                JSONArray arr = root.getJSONArray("content");
                shopInfoAgent.GetShopWeekGiftData(arr);
            }
        }

        public void SendGetVipWeekGiftGoodsData()
        {
            Packet packet = new Packet(8, (byte)44);
            MainThread.instance.net.SocketSend(packet);
        }

        /// <summary>
        /// Passes id, num and price to manualAgent. Then, if the level-select panel is active in
        /// the hierarchy, it calls SelectLevel again with the panel's static current level info.
        /// Last, it clears shopInfoAgent.isGetNewItemData.
        /// </summary>
        public void ReceiveOneGoodsData(Packet packet)
        {
            JSONObject root = packet.jsonObj;
            int retCode = root.getInt("code");
            if (retCode == 0)
            {
                JSONObject content = root.getJSONObject("content");
                int id = content.getInt("id");
                int num = content.getInt("num");
                int price = content.getInt("price");
                manualAgent.GetManualData(id, num, price);
                UIPanelLevelSelectNew panelLevelSelectNew = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW) as UIPanelLevelSelectNew;
                if (panelLevelSelectNew != null && panelLevelSelectNew.gameObject.activeInHierarchy)
                {
                    panelLevelSelectNew.SelectLevel(UIPanelLevelSelectNew.m_curLevelInfo);
                }
                shopInfoAgent.isGetNewItemData = false;
            }
        }

        /// <summary>
        /// The index argument is sent as the id field.
        /// </summary>
        public void SendGetOneGoodsData(int index)
        {
            JSONObject root  = new JSONObject();
            root.put("id",index);

            Packet packet = new Packet(3, (byte)44, root);
            MainThread.instance.net.SocketSend(packet);
        }
    }
