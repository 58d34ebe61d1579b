// Stand-in for the game's servers: the lucky draw (module 5: 3 the draws' free times, 4 draw one), from
// the draw part of the player state (each draw's free times and cooldown, and the goods it draws from).
namespace GameServer
{
    static class LuckyDraw
    {
        [Reply(3, 5)]
        static void Draws(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content = new JSONObject();
            lock (con.State)
                content.put("pubsList", con.State.Json.getJSONObject("draw").getJSONArray("pubsList"));
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// One draw of the draw asked for (pubsIndex): a free one uses up a free time, while any are
        /// left (else it is refused); the goods come at random from those the draw holds, into the
        /// bag.
        /// </summary>
        [Reply(4, 5)]
        static void Draw(GameTcpServer.Connection con, Packet request)
        {
            int index = request.jsonObj.getInt("pubsIndex");
            JSONObject got = new JSONObject();
            lock (con.State)
            {
                JSONObject draw = con.State.Json.getJSONObject("draw");
                JSONObject pub = draw.getJSONArray("pubsList").getJSONObject(index);
                if (request.jsonObj.getInt("costType") == 0)
                {
                    if (pub.getInt("freeNum") <= 0)
                    {
                        con.Refuse(request, GameTcpServer.Refused);
                        return;
                    }
                    pub.put("freeNum", pub.getInt("freeNum") - 1);
                }
                JSONArray goods = draw.getJSONArray("goods");
                got.put("id", goods.getString(new System.Random().Next(goods.Count())));
                got.put("nums", 1);
                Items.Give(con, got.getString("id"), 1);
            }
            JSONArray items = new JSONArray();
            items.put(got);
            JSONObject content = new JSONObject();
            content.put("pubsIndex", index);
            content.put("drawOffType", 0);
            content.put("itemList", items);
            content.put("itemOtherList", new JSONArray());
            con.Send(request.cmdid, request.module, content);
        }
    }
}
