// Stand-in for the game's servers: the payment replies (module 16, MODULE_PAYMENTORDER). The
// stand-in has no payment platform behind it: an order is recorded unpaid, and a delivery check
// finds it unpaid, so nothing is ever granted.
namespace GameServer
{
    static class Payment
    {
        /// <summary>
        /// Order: a new order id for goods of the shop list, recorded unpaid in the payment part.
        /// </summary>
        [Reply(1, 16)]
        static void Order(GameTcpServer.Connection con, Packet request)
        {
            string goodsId = request.jsonObj.getString("goodsId");
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject payment = con.State.Json.getJSONObject("payment");
                JSONArray shoplist = con.State.Json.getJSONObject("goods").getJSONArray("shoplist");
                JSONObject goods = null;
                for (int i = 0; i < shoplist.Count(); i++)
                    if (shoplist.getJSONObject(i).getInt("id").ToString() == goodsId)
                        goods = shoplist.getJSONObject(i);
                if (goods == null)
                    return;
                JSONObject orders = payment.getJSONObject("orders");
                string orderId = "order-" + (orders.Count() + 1);
                orders.put(orderId, new JSONObject().put("goodsId", goodsId).put("paid", false));
                content.put("goodsId", int.Parse(goodsId));
                content.put("orderId", orderId);
                content.put("goodsName", goods.getString("name"));
                content.put("price", goods.getDouble("buyCost").ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Delivery check: the order as the payment platform knows it; with none here, it is unpaid
        /// (success false, state 0) whatever the client reports, and no goods are delivered.
        /// </summary>
        [Reply(3, 16)]
        static void CheckOrder(GameTcpServer.Connection con, Packet request)
        {
            string orderId = request.jsonObj.getString("orderId");
            bool paid;
            lock (con.State)
            {
                JSONObject order = con.State.Json.getJSONObject("payment").getJSONObject("orders").optJSONObject(orderId);
                paid = order != null && order.getBoolean("paid");
            }
            var content = new JSONObject();
            content.put("orderId", orderId);
            content.put("success", paid);
            content.put("state", paid ? 1 : 0);
            con.Send(request.cmdid, request.module, content);
        }
    }
}
