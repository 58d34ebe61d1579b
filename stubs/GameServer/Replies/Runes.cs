// Stand-in for the game's servers: the rune replies (module 31), from the runes part of the player state
// ([{id, star}], pushed on the way in), the summoner's holes (runeList: [{id, star}], id "0" an empty
// hole) and rune chains (runeChain), and the game's rune tables (a rune's quality in item.csv;
// FuWenQuaStar.csv: what a quality and star costs to strengthen and gives when dismissed;
// FuWenOpenConfig.csv: each hole's price; FuWenChain.csv and FuWenChainActiv.csv: the chains).
using System.Collections.Generic;

namespace GameServer
{
    static class Runes
    {
        const byte Module = NetCore.NetCommand.ENTITY_PROPERTY_EXTEND;

        /// <summary>
        /// The held rune's entry (the caller holds the lock), or null.
        /// </summary>
        static JSONObject Held(GameTcpServer.Connection con, string id)
        {
            JSONArray runes = con.State.Json.getJSONArray("runes");
            for (int i = 0; i < runes.Count(); i++)
                if (runes.getJSONObject(i).getString("id") == id)
                    return runes.getJSONObject(i);
            return null;
        }

        static JSONArray Holes(GameTcpServer.Connection con)
        {
            return con.State.Json.getJSONObject("summoner").getJSONArray("runeList");
        }

        /// <summary>
        /// The index of the hole the rune is set in (the caller holds the lock), or -1.
        /// </summary>
        static int HoleOf(GameTcpServer.Connection con, string id)
        {
            JSONArray holes = Holes(con);
            for (int i = 0; i < holes.Count(); i++)
                if (holes.getJSONObject(i).getString("id") == id)
                    return i;
            return -1;
        }

        static string Quality(string rune)
        {
            string[] item = PlayerState.Table("Data/Config/item.csv").Find(row => row[0] == rune);
            return item == null ? null : item[3];
        }

        /// <summary>
        /// The "itemId|count" cell as materials for Items.Pay (empty for an empty cell).
        /// </summary>
        static JSONObject Materials(string cell)
        {
            JSONObject materials = new JSONObject();
            if (cell.Contains("|"))
                materials.put(cell.Split('|')[0], int.Parse(cell.Split('|')[1]));
            return materials;
        }

        /// <summary>
        /// The rune's row of FuWenQuaStar.csv (id, quality, star, dismiss gives, strengthen costs) at
        /// its star, or null.
        /// </summary>
        static string[] StarRow(string rune, int star)
        {
            string quality = Quality(rune);
            return PlayerState.Table("Data/Config/FuWenQuaStar.csv").Find(row => row[1] == quality && row[2] == star.ToString());
        }

        /// <summary>
        /// Strengthen a held rune ({fuwenId}), paying what its quality and star cost: its star goes
        /// one up; the answer is {star, runeChain}. A rune the player does not hold is refused, one at
        /// the top star or whose cost the bag cannot pay is refused as too little material.
        /// </summary>
        [Reply(2, Module)]
        static void Strengthen(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getString("fuwenId");
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject rune = Held(con, id);
                string[] row = rune == null ? null : StarRow(id, rune.getInt("star"));
                if (rune == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (row == null || row.Length < 5 || row[4].Length == 0 || !Items.Pay(con, Materials(row[4])))
                {
                    con.Refuse(request, NotEnough);
                    return;
                }
                rune.put("star", rune.getInt("star") + 1);
                JSONArray holes = Holes(con);
                for (int i = 0; i < holes.Count(); i++)
                    if (holes.getJSONObject(i).getString("id") == id)
                        holes.getJSONObject(i).put("star", rune.getInt("star"));
                content.put("star", rune.getInt("star"));
                content.put("runeChain", con.State.Json.getJSONObject("summoner").getJSONArray("runeChain"));
            }
            con.Send(request.cmdid, request.module, content);
        }

        const int NotEnough = -2;

        /// <summary>
        /// Open the next hole, at the price FuWenOpenConfig.csv gives it (itemPrice.csv); no hole is
        /// left past the table's, and a price the money cannot pay is refused.
        /// </summary>
        [Reply(3, Module)]
        static void OpenHole(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONArray holes = Holes(con);
                string[] open = PlayerState.Table("Data/Config/FuWenOpenConfig.csv").Find(row => row[0] == (holes.Count() + 1).ToString());
                string[] price = open == null ? null : PlayerState.Table("Data/Config/itemPrice.csv").Find(row => row[0] == open[2]);
                if (price == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (!con.AddMoney(-Amount(price, 2), -Amount(price, 3)))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                JSONObject hole = new JSONObject();
                hole.put("id", "0");
                hole.put("star", 0);
                holes.put(hole);
            }
            con.Send(request.cmdid, request.module, null);
        }

        static long Amount(string[] price, int column)
        {
            return price.Length > column && price[column].Length > 0 ? long.Parse(price[column]) : 0;
        }

        /// <summary>
        /// Set a held rune, not set in yet, into an open hole ({map: {hole: runeId}}, holes from 1);
        /// the answer is the holes.
        /// </summary>
        [Reply(4, Module)]
        static void SetIn(GameTcpServer.Connection con, Packet request)
        {
            JSONObject map = request.jsonObj.getJSONObject("map");
            lock (con.State)
            {
                JSONArray holes = Holes(con);
                foreach (string pos in JSONObject.getNames(map))
                {
                    string id = map.getInt(pos).ToString();
                    int at = int.Parse(pos) - 1;
                    JSONObject rune = Held(con, id);
                    if (rune == null || at < 0 || at >= holes.Count() || HoleOf(con, id) >= 0)
                    {
                        con.Refuse(request, GameTcpServer.Refused);
                        return;
                    }
                    holes.getJSONObject(at).put("id", id);
                    holes.getJSONObject(at).put("star", rune.getInt("star"));
                }
                con.Send(request.cmdid, request.module, holes);
            }
        }

        /// <summary>
        /// Take the rune out of its hole ({holeIndexId}, from 1); the answer is the holes. An empty
        /// hole is refused.
        /// </summary>
        [Reply(5, Module)]
        static void TakeOff(GameTcpServer.Connection con, Packet request)
        {
            int at = request.jsonObj.getInt("holeIndexId") - 1;
            lock (con.State)
            {
                JSONArray holes = Holes(con);
                if (at < 0 || at >= holes.Count() || holes.getJSONObject(at).getString("id") == "0")
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                holes.getJSONObject(at).put("id", "0");
                holes.getJSONObject(at).put("star", 0);
                con.Send(request.cmdid, request.module, holes);
            }
        }

        /// <summary>
        /// Dismiss held runes not set in a hole ({runeIds}): they leave the runes and each gives what
        /// its quality and star give (FuWenQuaStar.csv) into the bag; the answer is {reward,
        /// dismissRuneIds}.
        /// </summary>
        [Reply(11, Module)]
        static void Dismiss(GameTcpServer.Connection con, Packet request)
        {
            JSONArray ids = request.jsonObj.getJSONArray("runeIds");
            Dictionary<string, int> reward = new Dictionary<string, int>();
            List<string> dismissed = new List<string>();
            lock (con.State)
            {
                JSONArray runes = con.State.Json.getJSONArray("runes"), kept = new JSONArray();
                for (int i = 0; i < ids.Count(); i++)
                {
                    string id = ids.getInt(i).ToString();
                    JSONObject rune = Held(con, id);
                    if (rune == null || HoleOf(con, id) >= 0 || dismissed.Contains(id))
                    {
                        con.Refuse(request, GameTcpServer.Refused);
                        return;
                    }
                    JSONObject gives = Materials(StarRow(id, rune.getInt("star"))[3]);
                    foreach (string item in JSONObject.getNames(gives))
                        reward[item] = (reward.ContainsKey(item) ? reward[item] : 0) + gives.getInt(item);
                    dismissed.Add(id);
                }
                for (int i = 0; i < runes.Count(); i++)
                    if (!dismissed.Contains(runes.getJSONObject(i).getString("id")))
                        kept.put(runes.getJSONObject(i));
                con.State.Json.put("runes", kept);
                foreach (KeyValuePair<string, int> item in reward)
                    Items.Give(con, item.Key, item.Value);
            }
            JSONArray rewardList = new JSONArray();
            foreach (KeyValuePair<string, int> item in reward)
            {
                JSONObject entry = new JSONObject();
                entry.put("id", item.Key);
                entry.put("nums", item.Value);
                rewardList.put(entry);
            }
            JSONObject content = new JSONObject();
            content.put("reward", rewardList);
            JSONArray dismissedIds = new JSONArray();
            foreach (string id in dismissed)
                dismissedIds.put(id);
            content.put("dismissRuneIds", dismissedIds);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Activate a rune chain ({id} of FuWenChain.csv: id, runes, star, quality): the player holds
        /// that many runes of its quality at its star or above, and pays its cost (FuWenChainActiv.csv,
        /// by runes and quality); it takes the place of the chain of as many runes. The answer is true.
        /// </summary>
        [Reply(12, Module)]
        static void ActivateChain(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getString("id");
            string[] chain = PlayerState.Table("Data/Config/FuWenChain.csv").Find(row => row[0] == id);
            string[] cost = chain == null ? null : PlayerState.Table("Data/Config/FuWenChainActiv.csv").Find(row => row[1] == chain[1] && row[2] == chain[3]);
            lock (con.State)
            {
                JSONArray runes = con.State.Json.getJSONArray("runes");
                int held = 0;
                for (int i = 0; chain != null && i < runes.Count(); i++)
                    if (Quality(runes.getJSONObject(i).getString("id")) == chain[3] && runes.getJSONObject(i).getInt("star") >= int.Parse(chain[2]))
                        held++;
                if (cost == null || held < int.Parse(chain[1]) || !Items.Pay(con, Materials(cost[3])))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                JSONArray chains = summoner.getJSONArray("runeChain"), now = new JSONArray();
                List<string[]> table = PlayerState.Table("Data/Config/FuWenChain.csv");
                for (int i = 0; i < chains.Count(); i++)
                    if (table.Find(row => row[0] == chains.getString(i))[1] != chain[1])
                        now.put(chains.getString(i));
                now.put(id);
                summoner.put("runeChain", now);
            }
            con.Send(request.cmdid, request.module, true);
        }
    }
}
