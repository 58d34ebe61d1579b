// Stand-in for the game's servers: the little dragon event (module 25, MODULE_LITTLE_DRAGON), from
// the littleDragon part of the player state (boosts bought for the next fight, fights left, the
// rankings of each level band and the player's place in them) and the game's dragon tables (FlyDragonDiff.csv, FlyDragonConfig.csv,
// FlyDragonStage.csv, FlyDragonReward.csv).
namespace GameServer
{
    static class LittleDragon
    {
        const byte Module = 25;

        /// <summary>
        /// The event as the entry shows it: the boosts bought, the fights left and whether it runs.
        /// </summary>
        [Reply(5, Module)]
        static void Entry(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject dragon = con.State.Json.getJSONObject("littleDragon");
                JSONObject content = new JSONObject();
                foreach (string key in new[] { "goldAddRate", "stoneAddRate" })
                    content.put(key, dragon.getDouble(key));
                foreach (string key in new[] { "fightState", "fightCount", "maxFightCount" })
                    content.put(key, dragon.getInt(key));
                content.put("activityTime", dragon.getBoolean("activityTime"));
                con.Send(request.cmdid, request.module, content);
            }
        }

        /// <summary>
        /// A fight: one of today's is spent and the answer names the level of the player's level
        /// band. Outside the event, or with none left, it is refused.
        /// </summary>
        [Reply(1, Module)]
        static void Fight(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject dragon = con.State.Json.getJSONObject("littleDragon");
                if (!dragon.getBoolean("activityTime") || dragon.getInt("fightCount") <= 0)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                dragon.put("fightCount", dragon.getInt("fightCount") - 1);
                string[] band = Band(con);
                content.put("difficulty", int.Parse(band[0]));
                content.put("sceneId", band[3]);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The end of a fight: the stage reached by the dragon's blood left (FlyDragonStage.csv)
        /// gives the rewards of the band's stages up to it (FlyDragonReward.csv), into the bag. The
        /// run takes the player's place in the band's ranking when it is better than his record
        /// (the dragon killed sooner, or more damage done without the kill), and the boosts bought
        /// for it are spent. The answer has the player's place and the band's best run.
        /// </summary>
        [Reply(2, Module)]
        static void Over(GameTcpServer.Connection con, Packet request)
        {
            double blood = request.jsonObj.getDouble("bloodRate");
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject dragon = con.State.Json.getJSONObject("littleDragon");
                string difficulty = Band(con)[0];
                int stage = 0;
                foreach (string[] row in PlayerState.Table("Data/Config/FlyDragonStage.csv"))
                    if (blood <= double.Parse(row[3]))
                        stage = System.Math.Max(stage, int.Parse(row[0]));
                JSONArray rewards = new JSONArray();
                foreach (string[] row in PlayerState.Table("Data/Config/FlyDragonReward.csv"))
                {
                    if (row[1] != difficulty || int.Parse(row[2]) > stage)
                        continue;
                    Rewards.Give(con, row[3]);
                    rewards.put(row[3]);
                }
                JSONObject run = new JSONObject();
                run.put("name", con.State.Json.getJSONObject("summoner").getString("name"));
                run.put("bossDead", blood <= 0);
                run.put("costTime", request.jsonObj.getInt("costTime"));
                run.put("damage", request.jsonObj.getInt("damage"));
                run.put("goldRate", dragon.getDouble("goldAddRate"));
                run.put("stoneRate", dragon.getDouble("stoneAddRate"));
                run.put("heroInfo", request.jsonObj.getString("heroInfo"));
                JSONArray ranks = Ranking(dragon, difficulty);
                var ranked = new System.Collections.Generic.List<JSONObject>();
                JSONObject record = null;
                for (int i = 0; i < ranks.Count(); i++)
                    if (ranks.getJSONObject(i).getString("name") == run.getString("name"))
                        record = ranks.getJSONObject(i);
                    else
                        ranked.Add(ranks.getJSONObject(i));
                ranked.Add(record == null || Better(run, record) < 0 ? run : record);
                ranked.Sort(Better);
                dragon.getJSONObject("ranks").put(difficulty, JSONArray.Create(ranked));
                dragon.getJSONObject("myRank").put(difficulty, ranked.FindIndex(r => r.getString("name") == run.getString("name")) + 1);
                dragon.put("goldAddRate", 0);
                dragon.put("stoneAddRate", 0);
                content.put("rewardId", rewards);
                content.put("rank", dragon.getJSONObject("myRank").getInt(difficulty));
                content.put("maxDamage", ranked[0].getInt("damage"));
                content.put("maxCostTime", ranked[0].getInt("costTime"));
                content.put("stage", stage);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The order of two runs in a ranking (negative: a before b): the dragon killed first, the
        /// sooner the better; else the more damage the better.
        /// </summary>
        static int Better(JSONObject a, JSONObject b)
        {
            if (a.getBoolean("bossDead") != b.getBoolean("bossDead"))
                return a.getBoolean("bossDead") ? -1 : 1;
            return a.getBoolean("bossDead") ? a.getInt("costTime").CompareTo(b.getInt("costTime")) : b.getInt("damage").CompareTo(a.getInt("damage"));
        }

        /// <summary>
        /// The ranking of a level band (made empty where the state has none).
        /// </summary>
        static JSONArray Ranking(JSONObject dragon, string difficulty)
        {
            if (!dragon.getJSONObject("ranks").has(difficulty))
                dragon.getJSONObject("ranks").put(difficulty, new JSONArray());
            return dragon.getJSONObject("ranks").getJSONArray(difficulty);
        }

        /// <summary>
        /// A boost for the next fight (type 0 gold, 1 gems), kept until that fight's end, paid in gold or diamonds as
        /// FlyDragonConfig.csv prices it; refused without the money.
        /// </summary>
        [Reply(3, Module)]
        static void Boost(GameTcpServer.Connection con, Packet request)
        {
            bool gold = request.jsonObj.getInt("type") == 0;
            int cost = int.Parse(PlayerState.Table("Data/Config/FlyDragonConfig.csv").Find(row => row[2] == (gold ? "FlyDragon:buffCostGold" : "FlyDragon:buffCostStone"))[3]);
            lock (con.State)
            {
                if (!con.AddMoney(gold ? -cost : 0, gold ? 0 : -cost))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                con.State.Json.getJSONObject("littleDragon").put(gold ? "goldAddRate" : "stoneAddRate", request.jsonObj.getDouble("rate"));
            }
            con.Send(request.cmdid, request.module, true);
        }

        /// <summary>
        /// The ranking of a level band, and the player's own place in it.
        /// </summary>
        [Reply(4, Module)]
        static void Rank(GameTcpServer.Connection con, Packet request)
        {
            string difficulty = request.jsonObj.getInt("difficulty").ToString();
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject dragon = con.State.Json.getJSONObject("littleDragon");
                JSONObject mine = new JSONObject();
                if (dragon.getJSONObject("myRank").has(difficulty))
                {
                    mine.put("difficulty", int.Parse(difficulty));
                    mine.put("rank", dragon.getJSONObject("myRank").getInt(difficulty));
                }
                JSONArray items = new JSONArray();
                JSONArray ranks = dragon.getJSONObject("ranks").has(difficulty) ? dragon.getJSONObject("ranks").getJSONArray(difficulty) : new JSONArray();
                for (int i = 0; i < ranks.Count(); i++)
                {
                    JSONObject item = new JSONObject(ranks.getJSONObject(i).ToString());
                    item.put("rank", i + 1);
                    item.put("difficulty", int.Parse(difficulty));
                    items.put(item);
                }
                content.put("rankInfo", mine);
                content.put("rankItems", items);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The player's level band (FlyDragonDiff.csv: id, minLevel, maxLevel, sceneId).
        /// </summary>
        static string[] Band(GameTcpServer.Connection con)
        {
            int level = con.State.Json.getJSONObject("summoner").getInt("level");
            return PlayerState.Table("Data/Config/FlyDragonDiff.csv").Find(row => int.Parse(row[1]) <= level && level <= int.Parse(row[2]));
        }
    }
}
