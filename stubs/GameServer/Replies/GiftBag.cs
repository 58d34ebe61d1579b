// Stand-in for the game's servers: the event gift bag (module GIFT_BAG: -2 its push, 2 the gift
// now, 3 buy it), from the eventGift part of the player state (isShow, its end time, the gift's
// id, isFirst) and the game's BussinessQiYuReward.csv (id, name, four unread, cost in diamonds,
// reward id).
namespace GameServer
{
    static class GiftBag
    {
        const int Module = (int)NetMesType.NetModule.GIFT_BAG;

        /// <summary>
        /// The event gift as the client reads it: not shown once its end time has passed.
        /// </summary>
        static JSONObject EventGift(GameTcpServer.Connection con)
        {
            JSONObject gift = (JSONObject)con.State.Part("eventGift");
            if (gift.getLong("time") <= Clock.Millis(Clock.Now))
                gift.put("isShow", 0);
            return gift;
        }

        /// <summary>
        /// At login: the event gift (-2).
        /// </summary>
        public static void PushAtLogin(GameTcpServer.Connection con)
        {
            con.Send((int)NetMesType.NetCmd.SMSG_EVENT_GIFT_BEGIN_PUSH, Module, EventGift(con));
        }

        /// <summary>
        /// The event gift now (asked when the one shown ends).
        /// </summary>
        [Reply((int)NetMesType.NetCmd.CMSG_EVENT_GIFT_BEGIN_REQUEST, Module)]
        static void Now(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, EventGift(con));
        }

        /// <summary>
        /// Buy the gift shown ({giftId}) for its cost in diamonds: its reward goes to the bag, the
        /// answer is true, and the next gift of the table is pushed (-2), or the event ends after
        /// the last. Another gift than the one shown is refused, and a cost the diamonds cannot pay.
        /// </summary>
        [Reply((int)NetMesType.NetCmd.CMSG_EVENT_GIFT_BUY, Module)]
        static void Buy(GameTcpServer.Connection con, Packet request)
        {
            int id = request.jsonObj.getInt("giftId");
            lock (con.State)
            {
                JSONObject gift = EventGift(con);
                string[] row = PlayerState.Table("Data/Config/BussinessQiYuReward.csv").Find(r => r[0] == id.ToString());
                if (row == null || gift.getInt("isShow") != 1 || gift.getInt("id") != id)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (!con.AddMoney(0, -int.Parse(row[6])))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                Rewards.Give(con, row[7]);
                gift = con.State.Json.getJSONObject("eventGift");
                if (PlayerState.Table("Data/Config/BussinessQiYuReward.csv").Exists(r => r[0] == (id + 1).ToString()))
                    gift.put("id", id + 1);
                else
                    gift.put("isShow", 0);
            }
            con.Send(request.cmdid, request.module, true);
            con.Send((int)NetMesType.NetCmd.SMSG_EVENT_GIFT_BEGIN_PUSH, Module, EventGift(con));
        }
    }
}
