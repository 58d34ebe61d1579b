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
        /// Buy the stamina pack: the buys of the day go down by the number bought, while any are left.
        /// </summary>
        [Reply(2, 44)]
        static void BuyItem(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject stamina = con.State.Json.getJSONObject("stamina");
                int bought = stamina.getInt("packBought") + request.jsonObj.getInt("num");
                if (request.jsonObj.getInt("id") != stamina.getInt("packId") || bought > stamina.getJSONArray("packPrices").Count())
                    return;
                stamina.put("packBought", bought);
            }
            con.Send(request.cmdid, request.module, Pack(con, "nums"));
        }
    }
}
