/*
 * Products live in one static table keyed by id, where a later registration replaces an earlier
 * one; an order goes to and from JSON under the same field names, with null strings written as
 * empty.
 */
using System.Collections.Generic;
using LitJson;

// Stand-in for the UniSDK sign-in and billing SDK: an order as the SDK reports it to the game (read
// from the callback JSON), and the products the game registered for sale.
namespace NtUniSdk.Unity3d
{
    public class NtOrderInfo
    {
        private static readonly Dictionary<string, NtProduct> products = new Dictionary<string, NtProduct>();

        public string orderId = string.Empty;
        public string productId = string.Empty;
        public int productCount = 1;
        public float productCurrentPrice;
        public string orderDesc = string.Empty;
        public string transactionReceipt = string.Empty;
        public OrderStatus orderStatus = OrderStatus.OS_PREPARING;

        public static void clearProducts()
        {
            products.Clear();
        }

        internal static void regProduct(NtProduct product)
        {
            products[product.id] = product;
        }

        internal static NtProduct getProduct(string productId)
        {
            NtProduct product;
            products.TryGetValue(productId ?? string.Empty, out product);
            return product;
        }

        public static NtOrderInfo FromJsonData(JsonData json)
        {
            NtOrderInfo order = new NtOrderInfo();
            order.orderId = (string)json["orderId"];
            order.productId = (string)json["productId"];
            order.productCount = (int)json["productCount"];
            order.productCurrentPrice = (float)(double)json["productCurrentPrice"];
            order.orderDesc = (string)json["orderDesc"];
            order.transactionReceipt = (string)json["transactionReceipt"];
            order.orderStatus = (OrderStatus)(int)json["orderStatus"];
            return order;
        }

        public JsonData ToJsonData()
        {
            JsonData json = new JsonData();
            json["orderId"] = orderId ?? string.Empty;
            json["productId"] = productId ?? string.Empty;
            json["productCount"] = productCount;
            json["productCurrentPrice"] = (double)productCurrentPrice;
            json["orderDesc"] = orderDesc ?? string.Empty;
            json["transactionReceipt"] = transactionReceipt ?? string.Empty;
            json["orderStatus"] = (int)orderStatus;
            return json;
        }
    }
}
