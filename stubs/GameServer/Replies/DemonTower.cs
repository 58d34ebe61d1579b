// Stand-in for the game's servers: the demon tower (module 7 commands 18 and 19), from the suoYaoTa
// part of the player state (the floor reached, the souls kept and today's fatigue) and the game's
// tower tables (EvilBossConfig.csv: id, nextId, roomId, ...; SuoYaoTaConfig.csv's fatigue limit).
namespace GameServer
{
    static class DemonTower
    {
        /// <summary>
        /// The tower's state: the floor, its level, the souls and the fatigue.
        /// </summary>
        [Reply(18, GameTcpServer.BarrierModule)]
        static void Info(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
                con.Send(request.cmdid, request.module, State(con));
        }

        /// <summary>
        /// A floor won: the pickups go into the bag, the souls left are kept, the player goes up to
        /// the next floor and the floor's fatigue is added. With the fatigue full it is refused.
        /// </summary>
        [Reply(19, GameTcpServer.BarrierModule)]
        static void Won(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject tower = con.State.Json.getJSONObject("suoYaoTa");
                int limit = int.Parse(Setting("lockEvil:tiredLimit"));
                if (tower.getInt("tirNum") >= limit)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONArray drops = request.jsonObj.getJSONArray("drops");
                for (int i = 0; i < drops.Count(); i++)
                    Items.Give(con, drops.getJSONObject(i).getString("id"), drops.getJSONObject(i).getInt("nums"));
                tower.put("soulNum", request.jsonObj.getInt("soulNum"));
                tower.put("cengId", int.Parse(Floor(tower.getInt("cengId"))[1]));
                tower.put("tirNum", System.Math.Min(limit, tower.getInt("tirNum") + tower.getInt("tiredPerFloor")));
                con.Send(request.cmdid, request.module, State(con));
            }
        }

        static JSONObject State(GameTcpServer.Connection con)
        {
            JSONObject tower = con.State.Json.getJSONObject("suoYaoTa");
            JSONObject state = new JSONObject();
            state.put("barrierId", Floor(tower.getInt("cengId"))[2]);
            state.put("cengId", tower.getInt("cengId"));
            state.put("soulNum", tower.getInt("soulNum"));
            state.put("tirNum", tower.getInt("tirNum"));
            return state;
        }

        static string[] Floor(int id)
        {
            return PlayerState.Table("Data/Config/EvilBossConfig.csv").Find(row => row[0] == id.ToString());
        }

        static string Setting(string key)
        {
            return PlayerState.Table("Data/Config/SuoYaoTaConfig.csv").Find(row => row[2] == key)[3];
        }
    }
}
