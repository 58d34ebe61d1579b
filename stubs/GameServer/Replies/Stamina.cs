// Stand-in for the game's servers: the stamina pack of the shop (module 44: one goods, buy one
// item), which the main city's energy "+" opens, from the stamina part of the player state.
namespace GameServer
{
    static class Stamina
    {
        /// <summary>
        /// The stamina pack as it stands today: its id, the buys left (under the name the reply's
        /// reader takes) and the price of the next buy.
        /// </summary>
        static JSONObject Pack(GameTcpServer.Connection con, string leftKey)
        {
            lock (con.State)
            {
                JSONObject stamina = con.State.Json.getJSONObject("stamina");
                JSONArray prices = stamina.getJSONArray("packPrices");
                int bought = stamina.getInt("packBought");
                JSONObject pack = new JSONObject();
                pack.put("id", stamina.getInt("packId"));
                pack.put(leftKey, prices.Count() - bought);
                pack.put("price", prices.getInt(System.Math.Min(bought, prices.Count() - 1)));
                pack.put("type", stamina.getInt("packPriceType"));
                return pack;
            }
        }

        [Reply(3, 44)]
        static void OneGoods(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, Pack(con, "num"));
        }

        /// <summary>
        /// Buy the stamina pack: each buy pays the day's next price, in gold or diamonds by the
        /// pack's price type (StoreItemTempletConfig.PriceType), and gives the pack's item; the buys
        /// of the day go down by the number bought. Another pack, or more buys than are left, is
        /// refused, and a price the money cannot pay is refused as the shop refuses it.
        /// </summary>
        [Reply(2, 44)]
        static void BuyItem(GameTcpServer.Connection con, Packet request)
        {
            int num = request.jsonObj.getInt("num");
            lock (con.State)
            {
                JSONObject stamina = con.State.Json.getJSONObject("stamina");
                JSONArray prices = stamina.getJSONArray("packPrices");
                int bought = stamina.getInt("packBought");
                if (request.jsonObj.getInt("id") != stamina.getInt("packId") || num < 1 || bought + num > prices.Count())
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                long price = 0;
                for (int i = bought; i < bought + num; i++)
                    price += prices.getInt(i);
                bool gold = stamina.getInt("packPriceType") == (int)StoreItemTempletConfig.PriceType.JinBi;
                if (!con.AddMoney(gold ? -price : 0, gold ? 0 : -price))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                stamina.put("packBought", bought + num);
                Items.Give(con, stamina.getString("packItem"), num);
            }
            con.Send(request.cmdid, request.module, Pack(con, "nums"));
        }
    }
}
