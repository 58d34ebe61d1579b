// Stand-in for the game's servers: the soul replies (module 43), from the bag and the summoner's soul
// chains (soulInfo) in the player state and the game's soul tables (SoulOdd.csv: a soul's shards and
// what disposing it gives; SoulChain.csv and SoulToHero.csv: the chains a hero may activate).
namespace GameServer
{
    static class Souls
    {
        /// <summary>
        /// The soul's row of SoulOdd.csv (id, shard, shards to compose, dispose item, dispose count),
        /// or null.
        /// </summary>
        static string[] Odd(string soul)
        {
            return PlayerState.Table("Data/Config/SoulOdd.csv").Find(row => row[0] == soul);
        }

        /// <summary>
        /// Disposes the souls ({soul: count}): the cards leave the bag and each gives its dispose
        /// items; false, and no change, for a soul without a row or more cards than the bag holds.
        /// </summary>
        static bool Dispose(GameTcpServer.Connection con, JSONObject souls)
        {
            foreach (string soul in JSONObject.getNames(souls))
                if (Odd(soul) == null)
                    return false;
            lock (con.State)
            {
                if (!Items.Pay(con, souls))
                    return false;
                foreach (string soul in JSONObject.getNames(souls))
                    Items.Give(con, Odd(soul)[3], int.Parse(Odd(soul)[4]) * souls.getInt(soul));
            }
            return true;
        }

        /// <summary>
        /// Compose a soul card from its shards ({soulId}); the answer is true. A soul the bag cannot
        /// pay for is refused.
        /// </summary>
        [Reply(5, 43)]
        static void Compose(GameTcpServer.Connection con, Packet request)
        {
            string[] odd = Odd(request.jsonObj.getString("soulId"));
            JSONObject shards = new JSONObject();
            if (odd != null)
                shards.put(odd[1], int.Parse(odd[2]));
            if (odd == null || !Items.Pay(con, shards))
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            Items.Give(con, odd[0], 1);
            con.Send(request.cmdid, request.module, true);
        }

        /// <summary>
        /// Dispose of one soul's cards ({soulId, num}); the answer is true.
        /// </summary>
        [Reply(2, 43)]
        static void DisposeOne(GameTcpServer.Connection con, Packet request)
        {
            JSONObject souls = new JSONObject();
            souls.put(request.jsonObj.getString("soulId"), request.jsonObj.getInt("num"));
            if (request.jsonObj.getInt("num") > 0 && Dispose(con, souls))
                con.Send(request.cmdid, request.module, true);
            else
                con.Refuse(request, GameTcpServer.Refused);
        }

        /// <summary>
        /// Dispose of the cards of several souls at once ({disposeSoulMap: {soul: count}}); the
        /// answer is true.
        /// </summary>
        [Reply(4, 43)]
        static void DisposeAll(GameTcpServer.Connection con, Packet request)
        {
            if (Dispose(con, request.jsonObj.getJSONObject("disposeSoulMap")))
                con.Send(request.cmdid, request.module, true);
            else
                con.Refuse(request, GameTcpServer.Refused);
        }

        /// <summary>
        /// Activate a soul chain of a hero ({heroId, soulChainId}): a chain SoulToHero.csv gives the
        /// hero, not yet active, whose souls (SoulChain.csv) are all in the bag, joins the hero's
        /// chains; the answer is the summoner's soulInfo. Any other is refused.
        /// </summary>
        [Reply(3, 43)]
        static void Activate(GameTcpServer.Connection con, Packet request)
        {
            string hero = request.jsonObj.getString("heroId"), chain = request.jsonObj.getInt("soulChainId").ToString();
            string[] row = PlayerState.Table("Data/Config/SoulChain.csv").Find(r => r[0] == chain);
            bool known = PlayerState.Table("Data/Config/SoulToHero.csv").Exists(r => r[1] == hero && r[2] == chain);
            JSONObject soulInfo;
            lock (con.State)
            {
                soulInfo = con.State.Json.getJSONObject("summoner").getJSONObject("soulInfo");
                JSONObject heroes = soulInfo.getJSONObject("heroSoulMap");
                JSONArray chains = heroes.has(hero) ? heroes.getJSONArray(hero) : new JSONArray();
                bool held = row != null, active = false;
                for (int i = 2; held && i < 6; i++)
                    held = row[i].Length == 0 || Items.Count(con, row[i]) > 0;
                for (int i = 0; i < chains.Count(); i++)
                    active |= chains.getInt(i).ToString() == chain;
                if (!known || !held || active)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                chains.put(int.Parse(chain));
                heroes.put(hero, chains);
                soulInfo = new JSONObject(soulInfo.toString());
            }
            con.Send(request.cmdid, request.module, soulInfo);
        }
    }
}
