// Stand-in for the game's servers: the lucky draw (module 5: 3 the draws' free times and cooldowns, 4 draw),
// from the game's draw table (slave/slavePubData.csv: each draw's cooldown, free times, price, kind, goods and
// cost item; the prices in itemPrice.csv) and the draw part of the player state (each draw's free times left
// and when its cooldown ends).
using System;
using System.Linq;

namespace GameServer
{
    static class LuckyDraw
    {
        /// <summary>
        /// The cells of the draw table's row whose index column is index, or null.
        /// </summary>
        static string[] Pub(int index)
        {
            string[] row = PlayerState.Table("Data/Config/slave/slavePubData.csv").Find(r => r[2] == index.ToString());
            return row == null ? null : Roster.Cells(row);
        }

        static readonly Random sRandom = new Random();

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// The draw's state (the caller holds the lock) as the client reads it: a draw without free
        /// times has -1 of them; a cooldown that has run out brings the free times back.
        /// </summary>
        static JSONObject Free(JSONObject state, string[] pub)
        {
            JSONObject entry = new JSONObject();
            long left = Math.Max(0, state.getLong("cdEnd") - Now());
            if (left == 0 && state.getLong("cdEnd") > 0)
            {
                state.put("freeNum", int.Parse(pub[5]));
                state.put("cdEnd", 0);
            }
            entry.put("freeNum", int.Parse(pub[5]) == 0 ? -1 : state.getInt("freeNum"));
            entry.put("cdLeftTime", (int)((left + 999) / 1000));
            return entry;
        }

        [Reply(3, 5)]
        static void Draws(GameTcpServer.Connection con, Packet request)
        {
            JSONArray pubs = new JSONArray();
            lock (con.State)
            {
                JSONArray states = con.State.Json.getJSONObject("draw").getJSONArray("pubsList");
                for (int i = 0; i < states.Count() && Pub(i) != null; i++)
                    pubs.put(Free(states.getJSONObject(i), Pub(i)));
            }
            JSONObject content = new JSONObject();
            content.put("pubsList", pubs);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A draw of the draw asked for (pubsIndex): a free one (costType 0) uses up a free time, while
        /// any are left and its cooldown has run out, and the last one starts the cooldown; a paid one
        /// pays the draw's cost item where the bag holds it, else its price. The goods (ten for a ten
        /// draw) come from the draw's goods ("itemId|count,...", a hero's as its tokens), each once in
        /// a random order before any comes again, into the bag. A draw not free now, or one the money
        /// cannot pay, is refused.
        /// </summary>
        [Reply(4, 5)]
        static void Draw(GameTcpServer.Connection con, Packet request)
        {
            int index = request.jsonObj.getInt("pubsIndex");
            string[] pub = Pub(index);
            JSONArray items = new JSONArray();
            lock (con.State)
            {
                JSONObject draw = con.State.Json.getJSONObject("draw");
                if (pub == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONObject state = draw.getJSONArray("pubsList").getJSONObject(index);
                if (request.jsonObj.getInt("costType") == (int)UIPanelDraw.CostType.FREE)
                {
                    JSONObject free = Free(state, pub);
                    if (free.getInt("freeNum") <= 0 || free.getInt("cdLeftTime") > 0)
                    {
                        con.Refuse(request, GameTcpServer.Refused);
                        return;
                    }
                    state.put("freeNum", state.getInt("freeNum") - 1);
                    if (state.getInt("freeNum") == 0)
                        state.put("cdEnd", Now() + int.Parse(pub[4]) * 1000L);
                }
                else
                {
                    JSONObject costItem = new JSONObject();
                    if (pub.Length > 12 && pub[12].Contains("|"))
                        costItem.put(pub[12].Split('|')[0], int.Parse(pub[12].Split('|')[1]));
                    string[] price = PlayerState.Table("Data/Config/itemPrice.csv").Find(row => row[0] == pub[6]);
                    if ((costItem.Count() == 0 || !Items.Pay(con, costItem))
                        && (price == null || !con.AddMoney(-Amount(price, 2), -Amount(price, 3))))
                    {
                        con.Refuse(request, GameTcpServer.NotEnoughMoney);
                        return;
                    }
                }
                string[] goods = pub[8].Split(','), round = new string[0];
                for (int i = pub[7] == ((int)global::Pub.DrawType.Ten).ToString() ? 10 : 1; i > 0; i--)
                {
                    if (round.Length == 0)
                        round = goods.OrderBy(g => sRandom.Next()).ToArray();
                    string[] good = round[0].Split('|');
                    round = round.Skip(1).ToArray();
                    JSONObject got = new JSONObject();
                    got.put("id", good[0]);
                    got.put("nums", int.Parse(good[1]));
                    items.put(got);
                    Items.Give(con, good[0], int.Parse(good[1]));
                }
            }
            JSONObject content = new JSONObject();
            content.put("pubsIndex", index);
            content.put("drawOffType", int.Parse(pub[7]));
            content.put("itemList", items);
            content.put("itemOtherList", new JSONArray());
            con.Send(request.cmdid, request.module, content);
        }

        static long Amount(string[] price, int column)
        {
            return price.Length > column && price[column].Length > 0 ? long.Parse(price[column]) : 0;
        }
    }
}
