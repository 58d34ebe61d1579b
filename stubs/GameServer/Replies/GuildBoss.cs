// Stand-in for the game's servers: the guild boss (module 41, ProtocalType.Union: 29 info, 24 set,
// 25 enter, 26 end, 27 kill reward), from the boss of the player's guild (boss: today's and
// tomorrow's boss level, the life it has left) and the player's own fights (guild.bossFight), and
// the game's union/UnionBarrierConfig.csv (level, guild level, life, prosperity for the kill, the
// last shot's reward "itemId|count", challenges a day, boss, its rewards, a challenge's
// contribution "itemId|count"). Both keep the day of the servers' clock they stand for: when it
// passes 04:00, where the client's boss day turns, tomorrow's boss becomes today's with its whole
// life, and the player's fights start again. The boss is fought in the hours of GameGuild.csv
// (union:barrierPKStart to union:barrierPKEnd).
using System;
using System.Globalization;

namespace GameServer
{
    static class GuildBoss
    {
        const byte Module = (byte)NetCore.ProtocalType.Union;

        /// <summary>
        /// Refusal of a challenge outside the boss's hours.
        /// </summary>
        const int Closed = -2;

        /// <summary>
        /// The boss level's row of UnionBarrierConfig.csv, its rewards (the quoted list before the
        /// last column) as one column, or null.
        /// </summary>
        static string[] Row(string level)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/union/UnionBarrierConfig.csv"))
                if (row[0] == level)
                {
                    string[] plain = new string[9];
                    Array.Copy(row, plain, 7);
                    plain[7] = string.Join(",", row, 7, row.Length - 8).Trim('"');
                    plain[8] = row[row.Length - 1];
                    return plain;
                }
            return null;
        }

        static JSONObject Guild(GameTcpServer.Connection con)
        {
            return con.State.Json.getJSONObject("guild");
        }

        /// <summary>
        /// Whether the servers' clock has passed 04:00 since the part's day (a part without one
        /// stands for today); the part stands for today from now on.
        /// </summary>
        static bool NewDay(JSONObject part)
        {
            string today = Clock.Now.AddHours(-4).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            bool passed = part.has("day") && string.CompareOrdinal(part.getString("day"), today) < 0;
            part.put("day", today);
            return passed;
        }

        /// <summary>
        /// Whether the servers' clock is in the boss's hours.
        /// </summary>
        static bool InHours()
        {
            int hour = Clock.Now.Hour;
            return hour >= int.Parse(GameServer.Guild.Setting("union:barrierPKStart")) && hour < int.Parse(GameServer.Guild.Setting("union:barrierPKEnd"));
        }

        /// <summary>
        /// The boss of the player's guild (made where the guild has none: no boss set; on a new day
        /// tomorrow's), or null without a guild.
        /// </summary>
        static JSONObject Boss(GameTcpServer.Connection con)
        {
            JSONObject mine = GameServer.Guild.Find(Guild(con), Guild(con).getLong("inUnionId"));
            if (mine == null)
                return null;
            if (!mine.has("boss"))
                mine.put("boss", new JSONObject("{\"today\":\"\",\"tomorrow\":\"\",\"hp\":0}"));
            JSONObject boss = mine.getJSONObject("boss");
            if (NewDay(boss))
            {
                string[] row = Row(boss.getString("tomorrow"));
                boss.put("today", boss.getString("tomorrow"));
                boss.put("hp", row == null ? 0 : int.Parse(row[2]));
            }
            return boss;
        }

        /// <summary>
        /// The player's own fights with the boss today (none on a new day).
        /// </summary>
        static JSONObject Fights(GameTcpServer.Connection con)
        {
            if (!Guild(con).has("bossFight") || NewDay(Guild(con).getJSONObject("bossFight")))
            {
                Guild(con).put("bossFight", new JSONObject("{\"pkTime\":0,\"pkHurt\":0,\"lastShoot\":false,\"statusRewForWin\":-1}"));
                NewDay(Guild(con).getJSONObject("bossFight"));
            }
            return Guild(con).getJSONObject("bossFight");
        }

        /// <summary>
        /// The boss as the guild's screens show it (endFlag: outside its hours; statusRewForWin: -1
        /// nothing to claim, 0 the kill's reward to claim, 1 claimed).
        /// </summary>
        static JSONObject Info(GameTcpServer.Connection con, JSONObject boss)
        {
            JSONObject fights = Fights(con), info = new JSONObject();
            string[] row = Row(boss.getString("today"));
            info.put("barrierIdToday", boss.getString("today"));
            info.put("barrierIdTomor", boss.getString("tomorrow"));
            info.put("endFlag", !InHours());
            info.put("hp", boss.getInt("hp"));
            info.put("hpAll", row == null ? 0 : int.Parse(row[2]));
            info.put("pkTimelimit", row == null ? 0 : int.Parse(row[5]));
            info.put("haveRewForLastShoot", fights.getBoolean("lastShoot") && fights.getInt("statusRewForWin") == 0);
            foreach (string key in new[] { "pkTime", "pkHurt", "statusRewForWin" })
                info.put(key, fights.getInt(key));
            info.put("lastShoot", fights.getBoolean("lastShoot"));
            return info;
        }

        [Reply(29, Module)]
        static void Open(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject boss = Boss(con);
                if (boss == null)
                    con.Refuse(request, GameTcpServer.Refused);
                else
                    con.Send(request.cmdid, request.module, Info(con, boss));
            }
        }

        /// <summary>
        /// The leader sets tomorrow's boss; one above the guild's level is not set (false).
        /// </summary>
        [Reply(24, Module)]
        static void Set(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject boss = Boss(con), mine = GameServer.Guild.Find(Guild(con), Guild(con).getLong("inUnionId"));
                string[] row = Row(request.jsonObj.getString("barrierId"));
                bool set = boss != null && Guild(con).getInt("pos") == 3 && row != null && int.Parse(row[1]) <= mine.getInt("level");
                if (set)
                    boss.put("tomorrow", row[0]);
                con.Send(request.cmdid, request.module, set);
            }
        }

        /// <summary>
        /// A challenge of today's boss: one of the day's is spent, and the answer is the life it
        /// has left, with which the client enters its level (or not, when it is dead). Without a
        /// boss today, or with no challenge left, it is refused; outside the boss's hours with its
        /// own code.
        /// </summary>
        [Reply(25, Module)]
        static void Enter(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject boss = Boss(con), fights = Fights(con);
                string[] row = boss == null ? null : Row(boss.getString("today"));
                if (row == null || fights.getInt("pkTime") >= int.Parse(row[5]))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (!InHours())
                {
                    con.Refuse(request, Closed);
                    return;
                }
                if (boss.getInt("hp") > 0)
                    fights.put("pkTime", fights.getInt("pkTime") + 1);
                JSONObject answer = new JSONObject();
                answer.put("hpKill", int.Parse(row[2]) - boss.getInt("hp"));
                answer.put("hpRemain", boss.getInt("hp"));
                answer.put("barrierIdToday", row[0]);
                con.Send(request.cmdid, request.module, answer);
            }
        }

        /// <summary>
        /// The end of a challenge: the damage done (hp) is taken from the boss's life, the
        /// challenge's contribution is given, and the shot that kills it gives the guild the
        /// kill's prosperity and the player the kill's reward to claim; endFlag tells a challenge
        /// that ends outside the boss's hours.
        /// </summary>
        [Reply(26, Module)]
        static void End(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject boss = Boss(con), fights = Fights(con), mine = GameServer.Guild.Find(Guild(con), Guild(con).getLong("inUnionId"));
                string[] row = boss == null ? null : Row(boss.getString("today"));
                if (row == null || boss.getInt("hp") <= 0)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                int damage = Math.Min(boss.getInt("hp"), Math.Max(0, request.jsonObj.getInt("hp")));
                boss.put("hp", boss.getInt("hp") - damage);
                fights.put("pkHurt", fights.getInt("pkHurt") + damage);
                string[] contribution = row[8].Split('|');
                GameServer.Guild.Contribute(con, mine, int.Parse(contribution[1]));
                if (boss.getInt("hp") == 0)
                {
                    fights.put("lastShoot", true);
                    fights.put("statusRewForWin", 0);
                    mine.put("prosperity", mine.getInt("prosperity") + int.Parse(row[3]));
                }
                JSONObject answer = new JSONObject();
                answer.put("endFlag", !InHours());
                answer.put("hpRemain", boss.getInt("hp"));
                answer.put("lastShoot", fights.getBoolean("lastShoot"));
                answer.put("statusRewForWin", fights.getInt("statusRewForWin"));
                answer.put("rewardItem", new JSONArray().put(Item(contribution[0], int.Parse(contribution[1]))));
                answer.put("unionInfoVO", GameServer.Guild.Info(mine));
                answer.put("contribute", Guild(con).getInt("contribute"));
                con.Send(request.cmdid, request.module, answer);
            }
        }

        static JSONObject Item(string id, int nums)
        {
            JSONObject item = new JSONObject();
            item.put("id", int.Parse(id));
            item.put("nums", nums);
            return item;
        }

        /// <summary>
        /// The reward of the boss killed: one of each of its rewards, and the last shot's reward to
        /// the player who killed it, into the bag. Before the kill, or claimed already, it is
        /// refused.
        /// </summary>
        [Reply(27, Module)]
        static void Reward(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject boss = Boss(con), fights = Fights(con);
                string[] row = boss == null ? null : Row(boss.getString("today"));
                if (row == null || boss.getInt("hp") > 0 || fights.getInt("statusRewForWin") != 0)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONArray win = new JSONArray(), last = new JSONArray();
                foreach (string id in row[7].Split(','))
                {
                    Items.Give(con, id, 1);
                    win.put(Item(id, 1));
                }
                string[] shot = row[4].Split('|');
                if (fights.getBoolean("lastShoot"))
                {
                    Items.Give(con, shot[0], int.Parse(shot[1]));
                    last.put(Item(shot[0], int.Parse(shot[1])));
                }
                fights.put("statusRewForWin", 1);
                JSONObject answer = new JSONObject();
                answer.put("itemForWin", win);
                answer.put("itemForLastShoot", last);
                answer.put("statusRewForWin", 1);
                answer.put("contribute", Guild(con).getInt("contribute"));
                con.Send(request.cmdid, request.module, answer);
            }
        }
    }
}
