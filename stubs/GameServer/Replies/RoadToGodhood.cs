// Stand-in for the game's servers: the road to godhood (module 34, MODULE_CSZL), from the cszl part
// of the player state (each difficulty's wave, room, souls and whether it is over, won and ever
// passed) and the game's tables under chaoshenzhilu/ (the waves' room groups, the rooms and the
// small waves' rewards).
namespace GameServer
{
    static class RoadToGodhood
    {
        const byte Module = 34;
        const int Waves = 3;

        /// <summary>
        /// Every difficulty's state.
        /// </summary>
        [Reply(1, Module)]
        static void Info(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("cszl"));
        }

        /// <summary>
        /// A run of a difficulty begins at its first wave, in a room of that wave's group. A
        /// difficulty whose previous one was never passed, or that is over today, is refused.
        /// </summary>
        [Reply(3, Module)]
        static void Start(GameTcpServer.Connection con, Packet request)
        {
            int hard = request.jsonObj.getInt("difficulty");
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject level = Level(con, hard);
                JSONObject previous = Level(con, hard - 1);
                if (level == null || level.getBoolean("over") || (previous != null && !previous.getBoolean("passed")))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                level.put("wave", 1);
                level.put("roomId", Room(hard, 1));
                content.put("difficulty", hard);
                content.put("roomId", level.getInt("roomId"));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The end of a wave: won, its small waves' rewards go into the bag and the run goes on to
        /// the next wave (the last one won passes the difficulty); lost, the run is over.
        /// </summary>
        [Reply(4, Module)]
        static void WaveEnd(GameTcpServer.Connection con, Packet request)
        {
            int hard = request.jsonObj.getInt("difficulty");
            bool won = request.jsonObj.getBoolean("isWin");
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject level = Level(con, hard);
                if (level == null || level.getInt("wave") < 1 || level.getBoolean("over"))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                int wave = level.getInt("wave");
                JSONArray rewards = won ? Give(con, hard, wave, request.jsonObj.getInt("smallWave")) : new JSONArray();
                level.put("soulVal", request.jsonObj.getInt("soulVal"));
                level.put("over", !won || wave == Waves);
                level.put("win", won && wave == Waves);
                level.put("passed", level.getBoolean("passed") || (won && wave == Waves));
                if (!level.getBoolean("over"))
                {
                    level.put("wave", wave + 1);
                    level.put("roomId", Room(hard, wave + 1));
                }
                content.put("difficulty", hard);
                content.put("over", level.getBoolean("over"));
                content.put("win", level.getBoolean("win"));
                content.put("roomId", level.getInt("roomId"));
                content.put("rewards", rewards);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A sweep of a difficulty passed before: every wave's rewards go into the bag and the
        /// difficulty is over for today. One never passed, or over already, is refused.
        /// </summary>
        [Reply(6, Module)]
        static void Sweep(GameTcpServer.Connection con, Packet request)
        {
            int hard = request.jsonObj.getInt("difficulty");
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject level = Level(con, hard);
                if (level == null || !level.getBoolean("passed") || level.getBoolean("over"))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONArray rewards = new JSONArray();
                for (int wave = 1; wave <= Waves; wave++)
                {
                    JSONArray given = Give(con, hard, wave, int.MaxValue);
                    for (int i = 0; i < given.Count(); i++)
                        rewards.put(given.getJSONObject(i));
                }
                level.put("over", true);
                level.put("win", true);
                content.put("difficulty", hard);
                content.put("rewards", rewards);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Gives the rewards of the wave's small waves up to the one reached (chaoshenreward.csv),
        /// as the answer lists them (the caller holds the lock).
        /// </summary>
        static JSONArray Give(GameTcpServer.Connection con, int hard, int wave, int smallWave)
        {
            JSONArray rewards = new JSONArray();
            foreach (string[] row in PlayerState.Table("Data/Config/chaoshenzhilu/chaoshenreward.csv"))
            {
                if (row[0] != hard.ToString() || row[1] != wave.ToString() || int.Parse(row[2]) > smallWave)
                    continue;
                Rewards.Give(con, row[3]);
                JSONArray items = new JSONArray();
                foreach (string[] reward in PlayerState.Table("Data/Config/reward.csv").FindAll(r => r[0] == row[3]))
                {
                    JSONObject item = new JSONObject();
                    item.put("id", reward[2].Split('|')[0]);
                    item.put("nums", int.Parse(reward[2].Split('|')[1]));
                    items.put(item);
                }
                JSONObject small = new JSONObject();
                small.put("wave", wave);
                small.put("smallWave", int.Parse(row[2]));
                small.put("itemList", items);
                rewards.put(small);
            }
            return rewards;
        }

        static JSONObject Level(GameTcpServer.Connection con, int hard)
        {
            JSONArray levels = con.State.Json.getJSONObject("cszl").getJSONArray("levels");
            for (int i = 0; i < levels.Count(); i++)
                if (levels.getJSONObject(i).getInt("difficulty") == hard)
                    return levels.getJSONObject(i);
            return null;
        }

        /// <summary>
        /// The first room of the wave's group (chaoshenzhilu.csv: -, hard, wave, isBoss,
        /// levelGroupId; chaoshenzhiluRoom.csv: id, groupId, roomId).
        /// </summary>
        static int Room(int hard, int wave)
        {
            string[] row = PlayerState.Table("Data/Config/chaoshenzhilu/chaoshenzhilu.csv").Find(r => r[1] == hard.ToString() && r[2] == wave.ToString());
            return int.Parse(PlayerState.Table("Data/Config/chaoshenzhilu/chaoshenzhiluRoom.csv").Find(r => r[1] == row[4])[0]);
        }
    }
}
