// Stand-in for the game's servers: the item replies (module 6; the use, module 55), from the bag part
// of the player state and the game's compose and use tables.
using System;

namespace GameServer
{
    static class Items
    {
        const byte Module = 6;

        /// <summary>
        /// The bag entry of the item (the caller holds the lock), or null.
        /// </summary>
        static JSONObject Find(JSONArray bag, string id)
        {
            for (int i = 0; i < bag.Count(); i++)
                if (bag.getJSONObject(i).getString("id") == id)
                    return bag.getJSONObject(i);
            return null;
        }

        static JSONObject Entry(string id, int nums)
        {
            JSONObject item = new JSONObject();
            item.put("id", int.Parse(id));
            item.put("nums", nums);
            return item;
        }

        /// <summary>
        /// How many of the item the bag holds.
        /// </summary>
        public static int Count(GameTcpServer.Connection con, string id)
        {
            lock (con.State)
            {
                JSONObject have = Find(con.State.Json.getJSONArray("bag"), id);
                return have == null ? 0 : have.getInt("nums");
            }
        }

        /// <summary>
        /// Takes materials ({id: count}) out of the bag (pushes -3); false, and no change, when the
        /// bag cannot pay.
        /// </summary>
        public static bool Pay(GameTcpServer.Connection con, JSONObject materials)
        {
            lock (con.State)
            {
                JSONArray bag = con.State.Json.getJSONArray("bag");
                foreach (string id in JSONObject.getNames(materials))
                {
                    JSONObject have = Find(bag, id);
                    if (have == null || have.getInt("nums") < materials.getInt(id))
                        return false;
                }
                foreach (string id in JSONObject.getNames(materials))
                {
                    JSONObject have = Find(bag, id);
                    have.put("nums", have.getInt("nums") - materials.getInt(id));
                    con.Send(-3, Module, Entry(id, materials.getInt(id)));
                }
                return true;
            }
        }

        /// <summary>
        /// The ladder's honour, counted as this item (UIGetItemNum) but kept apart from the bag.
        /// </summary>
        public const string Honour = "30019";

        /// <summary>
        /// Adds honour (negative to pay) to the summoner's arenaHonour and pushes it (-5 of module 2,
        /// as SummonerAgent reads it); false, and no change, when the honour cannot pay.
        /// </summary>
        public static bool AddHonour(GameTcpServer.Connection con, int honour)
        {
            lock (con.State)
            {
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                honour += summoner.getInt("arenaHonour");
                if (honour < 0)
                    return false;
                summoner.put("arenaHonour", honour);
                con.Send(-5, 2, honour);
                return true;
            }
        }

        /// <summary>
        /// Puts nums of the item into the bag (push -2); honour goes to the summoner's honour.
        /// </summary>
        public static void Give(GameTcpServer.Connection con, string id, int nums)
        {
            if (id == Honour)
            {
                AddHonour(con, nums);
                return;
            }
            lock (con.State)
            {
                JSONArray bag = con.State.Json.getJSONArray("bag");
                JSONObject have = Find(bag, id);
                if (have == null)
                    bag.put(have = Entry(id, 0));
                have.put("nums", have.getInt("nums") + nums);
                con.Send(-2, Module, Entry(id, nums));
            }
        }

        /// <summary>
        /// Compose: the recipe of the game's table (ItemCompose.csv: id, type, typeName, target,
        /// targetNum, material "itemId|count", rate in hundredths of a percent, remarks) takes its
        /// material for its target, which comes at the recipe's rate; the answer says whether it
        /// succeeded. An unknown recipe, or one the bag cannot pay for, is refused.
        /// </summary>
        [Reply(20, Module)]
        static void Compose(GameTcpServer.Connection con, Packet request)
        {
            string[] recipe = PlayerState.Table("Data/Config/ItemCompose.csv").Find(row => row[0] == request.jsonObj.getInt("composeId").ToString());
            JSONObject materials = new JSONObject();
            if (recipe != null)
                materials.put(recipe[5].Split('|')[0], int.Parse(recipe[5].Split('|')[1]));
            if (recipe == null || !Pay(con, materials))
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            bool success = new Random().Next(10000) < int.Parse(recipe[6]);
            if (success)
                Give(con, recipe[3], int.Parse(recipe[4]));
            con.Send(request.cmdid, request.module, success);
        }
    }
}
