/*
 * Tracks in-app purchase orders from the game server and the store callbacks, and asks the server
 * to deliver the goods for each paid receipt. AddCheckedOrder records the current order and saves
 * the pending list to PlayerPrefs under a per-account, per-server key. onProductBought parses the
 * store's transaction text and sends the receipt for that current order. CheckedOrders reloads the
 * saved list and resends every entry with both an order id and a receipt, and RemoveCheckedOrder
 * drops a finished order and rewrites the saved text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IOSInAppPurchaseManager : SingletonMonoBehaviour<IOSInAppPurchaseManager>
{
    /// <summary>
    /// Receipt data sent to the server by SendGetGoods; m_isSandbox is set to true on both paths
    /// that fill it.
    /// </summary>
    public class TransactionData {
        public string m_productID;
        public bool m_isRestored;
        public bool m_isSandbox;
        public string m_appUserName;
        public string m_receipt;
        public string m_transactionID;

        /// <summary>
        /// Used when resending saved orders, where only the receipt is known.
        /// </summary>
        public void InitData(OrderInfo info) {
            m_receipt = info.m_transactionReceipt;
            m_isSandbox = true;
        }
    }

    public class OrderInfo {
        public string m_orderId;
        public string m_transactionReceipt;
        public string m_uid;
        public int m_goodId;
        public string m_goodName;
        public string m_price;

        public void ParseData(JSONObject json) {
            m_orderId = json.getString("orderId");
            m_uid = json.getString("uid");
            m_goodId = json.getInt("goodsId");
            m_goodName = json.getString("goodsName");
            m_price = json.getString("price");
        }

        /// <summary>
        /// Reads one saved entry of the form "orderId|receipt". Any other number of parts leaves
        /// both fields null, and CheckedOrders then removes the entry.
        /// </summary>
        public void InitData(string data) {
            string[] dataStr = data.Split('|');
            if (dataStr.Length == 2) {
                m_orderId = dataStr[0];
                m_transactionReceipt = dataStr[1];
            }
        }

        /// <summary>
        /// Entries are joined with ',' and fields with '|', so the text reads back as saved only
        /// when neither character appears in an order id or receipt.
        /// </summary>
        public string GetPrefsText() {
            string text = string.Format("{0}|{1}", m_orderId, m_transactionReceipt);
            return text;
        }
    }

    /// <summary>
    /// The order most recently passed to AddCheckedOrder; onProductBought and PurchaseTracking read
    /// it, and PurchaseTracking needs it to be set.
    /// </summary>
    OrderInfo m_curOrderData;
    List<OrderInfo> m_ordersList = new List<OrderInfo>();

    void onStoreKitStart(string text) {
    }

    void OnStoreKitInitFailed(string text) {
    }

    void onStoreDataReceived(string text) {
    }

    void onTransactionFailed(string text) {
        NGUIManager.instance.paymentOrderAgent.OnPayError();
    }

    void OnProductViewLoaded(string text) {
    }

    void OnProductViewLoadedFailed(string text) {
    }

    void OnProductViewDismissed(string text) {
    }

    void onVerificationResult(string text) {
    }

    void onProductStateDeferred(string text) {
    }

    void onProductBought(string text) {
        // Expects five '|' fields: product id, restored flag ("1" means restored), app user name,
        // receipt and transaction id. Text with any other field count is ignored.
        string[] data = text.Split('|');
        if (data.Length == 5) {
            TransactionData transaction = new TransactionData();
            transaction.m_productID = data[0];
            transaction.m_isRestored = data[1] == "1" ? true : false;
            transaction.m_appUserName = data[2];
            transaction.m_receipt = data[3];
            transaction.m_transactionID = data[4];
            transaction.m_isSandbox = true;
            if (m_curOrderData == null) {
                Debuger.LogError("向游戏服请求发货失败，m_curOrderData==null");
                return;
            }
            // The receipt is also copied into the matching list entry in memory; the saved text
            // changes only when SaveCheckedOrders runs again.
            SendGetGoods(transaction, m_curOrderData.m_orderId);
            SetTransactionReceipt(m_curOrderData.m_orderId, transaction.m_receipt);
        }
    }

    void SendGetGoods(TransactionData data, string orderId) {
        // Outside the startup order check, the payment mask is taken down first.
        if (UniSDKU3DManager.Instance.is_begin_game_check_orders == false)
            NGUIManager.instance.paymentOrderAgent.PaymentCallbackCancelMask("Sdk order call back ");

        // The server request carries the order id, the receipt and the sandbox flag as JSON.
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("orderId", orderId);
        dict.Add("receipt_data", data.m_receipt);
        dict.Add("isSandBox", data.m_isSandbox);
        Packet packet = new Packet(3, (byte)16, new JSONObject(dict));
        MainThread.instance.net.SocketSend(packet);
    }

    public void PurchaseTracking() {
        // 统计付支出
        PaymentConfig goodConfig = PaymentConfig.Get(m_curOrderData.m_goodId);
        if (goodConfig != null) {
            string currentServerId = LoginManager.Instance.lastServerId.ToString();
            FenroTroSDK.iOSPurchaseTracking(goodConfig.costMoney, currentServerId);
            T1TalkingData.ChargeSuccessTracking(m_curOrderData.m_orderId);
        }
        else
            Debuger.LogError("没有找到商品：" + m_curOrderData.m_goodId);
    }

    void onRestoreTransactionComplete(string text) {
    }

    void onRestoreTransactionFailed(string text) {
    }

    /// <summary>
    /// The key is the SDK UIN followed by the server id with no separator; e.g. UIN "12" and server
    /// 34 give "1234".
    /// </summary>
    string OrdersListKey() {
        string sdkUIN = NtUniSdk.Unity3d.SdkU3d.getPropStr("UIN");
        string serverId = LoginManager.Instance.lastServerId.ToString();
        string listKey = sdkUIN + serverId;
        return listKey;
    }

    List<OrderInfo> GetCheckedOrders() {
        // Replaces the in-memory list with what is saved for the current key; callers get
        // m_ordersList itself, not a copy.
        m_ordersList.Clear();
        string listKey = OrdersListKey();
        string ordersText = PlayerPrefs.GetString(listKey, string.Empty);
        if (!string.IsNullOrEmpty(ordersText)) {
            string[] ordersInfo = ordersText.Split(',');
            for (int i = 0; i < ordersInfo.Length; i++) {
                OrderInfo info = new OrderInfo();
                info.InitData(ordersInfo[i]);
                m_ordersList.Add(info);
            }
        }
        return m_ordersList;
    }

    void SaveCheckedOrders() {
        string listKey = OrdersListKey();

        string ordersText = string.Empty;
        // An empty list writes an empty string, which GetCheckedOrders reads back as no orders.
        if (m_ordersList.Count > 0) {
            ordersText = m_ordersList[0].GetPrefsText();
            for (int i = 1; i < m_ordersList.Count; i++) {
                ordersText += ",";
                ordersText += m_ordersList[i].GetPrefsText();
            }
        }
        PlayerPrefs.SetString(listKey, ordersText);
    }

    void SetTransactionReceipt(string orderId, string receipt) {
        for (int i = 0; i < m_ordersList.Count; i++) {
            if (m_ordersList[i].m_orderId == orderId) {
                m_ordersList[i].m_transactionReceipt = receipt;
            }
        }
    }

    public void CheckedOrders() {
        List<OrderInfo> checkedOrders = GetCheckedOrders();
        if (checkedOrders.Count > 0) {
            for (int i = 0; i < checkedOrders.Count; i++) {
                // Entries without an id or receipt are removed. Because checkedOrders is
                // m_ordersList, a removal shifts later entries down, and i is stepped back to
                // revisit the same index.
                if (string.IsNullOrEmpty(checkedOrders[i].m_orderId) ||
                    string.IsNullOrEmpty(checkedOrders[i].m_transactionReceipt)) {
                    int countBefore = checkedOrders.Count;
                    RemoveCheckedOrder(checkedOrders[i].m_orderId);
                    if (checkedOrders.Count < countBefore)
                        i--;
                    continue;
                }
                TransactionData transaction = new TransactionData();
                transaction.InitData(checkedOrders[i]);
                SendGetGoods(transaction, checkedOrders[i].m_orderId);
            }
        }
    }

    public void AddCheckedOrder(JSONObject json) {
        OrderInfo info = new OrderInfo();
        info.ParseData(json);
        // An order without an id is dropped, and the current order stays unchanged.
        if (string.IsNullOrEmpty(info.m_orderId))
            return;
        m_curOrderData = info;
        m_ordersList.Add(info);
        SaveCheckedOrders();
    }

    public void RemoveCheckedOrder(string orderId) {
        // Only the first entry with that id is removed, and the list is saved whether or not one
        // matched.
        for (int i = 0; i < m_ordersList.Count; i++) {
            if (m_ordersList[i].m_orderId == orderId) {
                m_ordersList.RemoveAt(i);
                break;
            }
        }
        SaveCheckedOrders();
    }
}
