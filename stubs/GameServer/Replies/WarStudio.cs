// Stand-in for the game's servers: the war studio replies (module 35, MODULE_WARSTUDIO), from the
// war studio part of the player state and the game's boss difficulty table (BossDiffCfg.csv: id,
// type, desc, difficulty, max_fight_count, roomId, limitLvl, limitTime, openDate).
using System.Collections.Generic;

namespace GameServer
{
    static class WarStudio
    {
        /// <summary>
        /// Open: the challenge modes of the hub (WarStudioBossType) and whether each is open today.
        /// </summary>
        [Reply(5, 35)]
        static void Open(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("warStudio"));
        }

        /// <summary>
        /// The difficulties of a boss (its rows of BossDiffCfg.csv, in order), with the fights left
        /// today (warStudio.fought counts them by "type-difficulty").
        /// </summary>
        [Reply(6, 35)]
        static void Difficulties(GameTcpServer.Connection con, Packet request)
        {
            int type = request.jsonObj.getInt("activityType");
            JSONArray items = new JSONArray();
            lock (con.State)
            {
                foreach (string[] row in Rows(type))
                {
                    JSONObject item = new JSONObject();
                    item.put("difficulty", int.Parse(row[3]));
                    item.put("maxFightCount", int.Parse(row[4]));
                    item.put("leftFightCount", int.Parse(row[4]) - Fought(con, type, row[3]));
                    item.put("level", int.Parse(row[6]));
                    item.put("openDate", string.Join(",", row, 8, row.Length - 8).Trim('"'));
                    items.put(item);
                }
            }
            JSONObject content = new JSONObject();
            content.put("activityType", type);
            content.put("items", items);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Enter a difficulty (its place in the boss's list, from 1): one fight of today is spent and
        /// the answer names the level. Below the difficulty's level, or with no fight left, it is
        /// refused.
        /// </summary>
        [Reply(7, 35)]
        static void Enter(GameTcpServer.Connection con, Packet request)
        {
            int type = request.jsonObj.getInt("activityType");
            int difficulty = request.jsonObj.getInt("difficulty");
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                string[] row = difficulty >= 1 && difficulty <= Rows(type).Count ? Rows(type)[difficulty - 1] : null;
                int level = con.State.Json.getJSONObject("summoner").getInt("level");
                if (row == null || level < int.Parse(row[6]) || Fought(con, type, row[3]) >= int.Parse(row[4]))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONObject fought = con.State.Json.getJSONObject("warStudio").getJSONObject("fought");
                fought.put(type + "-" + row[3], Fought(con, type, row[3]) + 1);
                content.put("leftTime", int.Parse(row[7]));
                content.put("sceneId", row[5]);
                content.put("activityType", type);
                content.put("difficulty", difficulty);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A boss stage won: the level's gold (Room.csv's rewardMoney, pushed as the new currency)
        /// and the items picked up in it (pushed into the bag); the answer is the level's result.
        /// </summary>
        [Reply(8, 35)]
        static void Win(GameTcpServer.Connection con, Packet request)
        {
            string level = request.jsonObj.getString("barrierId");
            int gold = 0;
            foreach (string[] row in PlayerState.Table("Data/Config/Room.csv"))
                if (row[0] == level)
                    gold = int.Parse(row[26]);
            con.AddMoney(gold, 0);
            JSONArray drops = request.jsonObj.getJSONArray("drops");
            for (int i = 0; i < drops.Count(); i++)
                Items.Give(con, drops.getJSONObject(i).getString("id"), drops.getJSONObject(i).getInt("nums"));
            JSONObject result = new JSONObject();
            result.put("barrierId", level);
            result.put("star", 3);
            result.put("gold", gold);
            result.put("exp", 0);
            result.put("dropItems", drops);
            JSONObject content = new JSONObject();
            content.put("barrierResult", result);
            con.Send(request.cmdid, request.module, content);
        }

        static List<string[]> Rows(int type)
        {
            return PlayerState.Table("Data/Config/BossDiffCfg.csv").FindAll(row => row[1] == type.ToString());
        }

        static int Fought(GameTcpServer.Connection con, int type, string difficulty)
        {
            JSONObject fought = con.State.Json.getJSONObject("warStudio").getJSONObject("fought");
            return fought.has(type + "-" + difficulty) ? fought.getInt(type + "-" + difficulty) : 0;
        }
    }
}
