// Stand-in for the game's servers: the ring match replies (module MSG.RING_NEW_MSG), from the ring
// part of the player state: the player's challenges and ring, the rings the other players hold
// ("rings": ringNum, owner, status, ends of occupation and protection), a won ring's medals and the
// battle history. The rings of a grade are numbered after those of the grades before it
// (ring/RingGrade.csv: id, name, number of rings, medals a minute, occupation hours, protection hours).
using System;

namespace GameServer
{
    static class Ring
    {
        /// <summary>
        /// The player's own ring and challenges: the fights left and bought today, and the ring held
        /// (grade, number, state, ends of occupation and protection).
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_queryMyRingData, (int)MSG.RING_NEW_MSG)]
        static void MyRing(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, Mine(con));
        }

        static JSONObject Mine(GameTcpServer.Connection con)
        {
            var mine = new JSONObject();
            lock (con.State)
            {
                JSONObject ring = con.State.Json.getJSONObject("ring");
                foreach (string key in new[] { "canPKLimit", "canPKTime", "haveBuyTime", "gradeId", "ringNum", "status", "ocupyEndTime", "protectEndTime" })
                    mine.put(key, ring.get(key));
            }
            return mine;
        }

        /// <summary>
        /// Buy one more challenge: the next buy of the day (ring/BuyNeedItem.csv: buy, "type|cost")
        /// costs its diamonds. A buy the table has no row for is refused, and a cost the diamonds
        /// cannot pay.
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_buyPkTime, (int)MSG.RING_NEW_MSG)]
        static void BuyChallenge(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject ring = con.State.Json.getJSONObject("ring");
                int bought = ring.getInt("haveBuyTime");
                if (!PayBuy(con, request, "Data/Config/ring/BuyNeedItem.csv", bought))
                    return;
                ring.put("haveBuyTime", bought + 1);
                ring.put("canPKTime", ring.getInt("canPKTime") + 1);
            }
            con.Send(request.cmdid, request.module, Mine(con));
        }

        /// <summary>
        /// Pays the diamonds of the next buy of the day (a table of rows: buy, "type|cost"); a buy
        /// the table has no row for, or a cost the diamonds cannot pay, is refused (the caller holds
        /// the lock).
        /// </summary>
        internal static bool PayBuy(GameTcpServer.Connection con, Packet request, string table, int bought)
        {
            string[] buy = PlayerState.Table(table).Find(row => row[0] == (bought + 1).ToString());
            if (buy == null)
            {
                con.Refuse(request, GameTcpServer.Refused);
                return false;
            }
            if (!con.AddMoney(0, -int.Parse(buy[1].Split('|')[1])))
            {
                con.Refuse(request, GameTcpServer.NotEnoughMoney);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The grade's row of ring/RingGrade.csv and the number of its first ring, or null.
        /// </summary>
        static string[] Grade(int gradeId, out int first)
        {
            first = 1;
            foreach (string[] row in PlayerState.Table("Data/Config/ring/RingGrade.csv"))
            {
                if (row[0] == gradeId.ToString())
                    return row;
                first += int.Parse(row[2]);
            }
            return null;
        }

        /// <summary>
        /// The grade of a ring's number, or 0.
        /// </summary>
        static int GradeOf(int ringNum)
        {
            int first = 1;
            foreach (string[] row in PlayerState.Table("Data/Config/ring/RingGrade.csv"))
            {
                if (ringNum >= first && ringNum < first + int.Parse(row[2]))
                    return int.Parse(row[0]);
                first += int.Parse(row[2]);
            }
            return 0;
        }

        /// <summary>
        /// The ring of that number as the lists show it: its state and ends, its holder (the player,
        /// another player of "rings", or none: an empty ring) with name, icon and fight.
        /// </summary>
        static JSONObject RingEntry(GameTcpServer.Connection con, int ringNum)
        {
            var entry = new JSONObject();
            entry.put("gradeId", GradeOf(ringNum));
            entry.put("ringNum", ringNum);
            entry.put("status", 0);
            entry.put("ocupyEndTime", 0);
            entry.put("protectEndTime", 0);
            entry.put("owner", 0);
            entry.put("name", "");
            entry.put("iconId", "");
            entry.put("fight", 0);
            JSONObject ring = con.State.Json.getJSONObject("ring"), held = null, player = null;
            if (ring.getInt("ringNum") == ringNum && ring.getInt("status") != 0)
            {
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                held = ring;
                player = new JSONObject();
                player.put("id", summoner.getLong("owner"));
                player.put("name", summoner.getString("name"));
                player.put("icon", summoner.getString("icon"));
                player.put("fight", con.State.Json.getJSONObject("arena").getJSONObject("ladder").getInt("fight"));
                player.put("hero", summoner.getString("currentHero"));
            }
            JSONArray rings = ring.getJSONArray("rings");
            for (int i = 0; i < rings.Count(); i++)
                if (rings.getJSONObject(i).getInt("ringNum") == ringNum)
                {
                    held = rings.getJSONObject(i);
                    player = Opponents.Find(con, held.getLong("owner"));
                }
            if (held == null || player == null)
                return entry;
            foreach (string key in new[] { "status", "ocupyEndTime", "protectEndTime" })
                entry.put(key, held.get(key));
            entry.put("owner", player.getLong("id"));
            entry.put("name", player.getString("name"));
            entry.put("iconId", player.getString("icon"));
            entry.put("fight", player.getInt("fight"));
            entry.put("hero", player.getString("hero"));
            return entry;
        }

        /// <summary>
        /// A page of a grade's rings (eight a page), and whether the grade has an empty ring.
        /// </summary>
        static JSONObject Page(GameTcpServer.Connection con, int gradeId, int page)
        {
            int first;
            string[] grade = Grade(gradeId, out first);
            var content = new JSONObject();
            content.put("gradeId", grade == null ? 0 : gradeId);
            content.put("page", page);
            var list = new JSONArray();
            bool haveEmpty = false;
            lock (con.State)
            {
                for (int num = first; grade != null && num < first + int.Parse(grade[2]); num++)
                {
                    JSONObject entry = RingEntry(con, num);
                    haveEmpty |= entry.getInt("status") == 0;
                    if ((num - first) / RingNewConfig.PageNumCount == page - 1)
                        list.put(entry);
                }
            }
            content.put("haveEmpty", haveEmpty);
            content.put("ringList", list);
            return content;
        }

        /// <summary>
        /// A page of a grade's rings.
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_getRingListByPage, (int)MSG.RING_NEW_MSG)]
        static void RingsByPage(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, Page(con, request.jsonObj.getInt("gradeId"), request.jsonObj.getInt("page")));
        }

        /// <summary>
        /// The page of the grade's first empty ring; a grade without one answers grade 0.
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_getRingListByQuick, (int)MSG.RING_NEW_MSG)]
        static void FindEmptyRing(GameTcpServer.Connection con, Packet request)
        {
            int gradeId = request.jsonObj.getInt("gradeId"), first;
            string[] grade = Grade(gradeId, out first);
            lock (con.State)
            {
                for (int num = first; grade != null && num < first + int.Parse(grade[2]); num++)
                    if (RingEntry(con, num).getInt("status") == 0)
                    {
                        con.Send(request.cmdid, request.module, Page(con, gradeId, (num - first) / RingNewConfig.PageNumCount + 1));
                        return;
                    }
            }
            con.Send(request.cmdid, request.module, Page(con, 0, 1));
        }

        /// <summary>
        /// One ring with its holder's heroes (chooseEnemy: name, fight, icon, heroInfos).
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_queryRingInfoById, (int)MSG.RING_NEW_MSG)]
        static void RingInfo(GameTcpServer.Connection con, Packet request)
        {
            JSONObject entry;
            lock (con.State)
                entry = RingEntry(con, request.jsonObj.getInt("ringNum"));
            var holder = new JSONObject();
            if (entry.getLong("owner") != 0)
            {
                var hero = new JSONObject();
                hero.put("heroId", entry.getString("hero"));
                hero.put("fight", entry.getInt("fight"));
                holder.put("name", entry.getString("name"));
                holder.put("fight", entry.getInt("fight"));
                holder.put("iconId", entry.getString("iconId"));
                holder.put("heroInfos", new JSONArray().put(hero));
            }
            entry.put("chooseEnemy", holder);
            con.Send(request.cmdid, request.module, entry);
        }

        /// <summary>
        /// Challenge a ring, which uses one challenge: an empty ring is taken at once (the ring held
        /// before is left; the occupation and protection run from now), a protected one is not
        /// fought, another player's is fought (the holder's fighting data). The player's own ring,
        /// an unknown one, or no challenge left is refused.
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_challenge, (int)MSG.RING_NEW_MSG)]
        static void Challenge(GameTcpServer.Connection con, Packet request)
        {
            int ringNum = request.jsonObj.getInt("ringNum"), first;
            var content = new JSONObject();
            content.put("status", 0);
            content.put("enterBattleSceneResult", new JSONObject());
            lock (con.State)
            {
                JSONObject ring = con.State.Json.getJSONObject("ring"), entry = RingEntry(con, ringNum);
                string[] grade = Grade(entry.getInt("gradeId"), out first);
                long me = con.State.Json.getJSONObject("summoner").getLong("owner");
                if (grade == null || ring.getInt("canPKTime") <= 0 || entry.getLong("owner") == me)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                ring.put("canPKTime", ring.getInt("canPKTime") - 1);
                long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                if (entry.getInt("status") == 0)
                {
                    content.put("status", (int)CHALLENGESTATUS.FAIL_TAKE);
                    Take(ring, entry.getInt("gradeId"), ringNum, grade);
                }
                else if (entry.getLong("protectEndTime") > now)
                    content.put("status", (int)CHALLENGESTATUS.FAIL_PROTECT);
                else
                    content.put("enterBattleSceneResult", Opponents.BattleInfo(Opponents.Find(con, entry.getLong("owner"))));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The ring becomes the player's (the ring held before is left): the occupation and
        /// protection run from now.
        /// </summary>
        static void Take(JSONObject ring, int gradeId, int ringNum, string[] grade)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            ring.put("gradeId", gradeId);
            ring.put("ringNum", ringNum);
            ring.put("status", 1);
            ring.put("ocupyEndTime", now + (long)(double.Parse(grade[4]) * 3600000));
            ring.put("protectEndTime", now + (long)(Math.Min(double.Parse(grade[5]), double.Parse(grade[4])) * 3600000));
        }

        /// <summary>
        /// The fight's end: a won ring passes to the player (its holder loses it) and pays its
        /// medals (ring.winReward, pushed into the bag); a lost one pays nothing.
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_battleRingResult, (int)MSG.RING_NEW_MSG)]
        static void Result(GameTcpServer.Connection con, Packet request)
        {
            bool won = request.jsonObj.getBoolean("isSuccess");
            var drops = new JSONArray();
            lock (con.State)
            {
                JSONObject ring = con.State.Json.getJSONObject("ring");
                int ringNum = request.jsonObj.getInt("ringNum"), first;
                string[] grade = Grade(GradeOf(ringNum), out first);
                if (won && grade != null)
                {
                    JSONArray rings = ring.getJSONArray("rings"), kept = new JSONArray();
                    for (int i = 0; i < rings.Count(); i++)
                        if (rings.getJSONObject(i).getInt("ringNum") != ringNum)
                            kept.put(rings.getJSONObject(i));
                    ring.put("rings", kept);
                    Take(ring, GradeOf(ringNum), ringNum, grade);
                    JSONObject reward = ring.getJSONObject("winReward");
                    Items.Give(con, reward.getString("id"), reward.getInt("nums"));
                    drops.put(new JSONObject(reward.ToString()));
                }
            }
            var content = new JSONObject();
            content.put("success", won);
            content.put("dropItems", drops);
            content.put("robItems", new JSONArray());
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Give up the ring held: it becomes empty, and the medals of the minutes held (the grade's
        /// reward a minute) come to the bag. Without a ring the give-up is refused.
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_giveUpRing, (int)MSG.RING_NEW_MSG)]
        static void GiveUp(GameTcpServer.Connection con, Packet request)
        {
            var drops = new JSONArray();
            lock (con.State)
            {
                JSONObject ring = con.State.Json.getJSONObject("ring");
                int first;
                string[] grade = Grade(ring.getInt("gradeId"), out first);
                if (grade == null || ring.getInt("status") == 0)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                long start = ring.getLong("ocupyEndTime") - (long)(double.Parse(grade[4]) * 3600000);
                long minutes = Math.Max(0, (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - start) / 60000);
                foreach (string[] row in PlayerState.Table("Data/Config/reward.csv"))
                    if (row.Length > 2 && row[0] == grade[3] && row[2].Contains("|") && minutes > 0)
                        drops.put(new JSONObject("{\"id\":\"" + row[2].Split('|')[0] + "\",\"nums\":" + int.Parse(row[2].Split('|')[1]) * minutes + "}"));
                Rewards.Give(con, grade[3], (int)minutes);
                foreach (string key in new[] { "gradeId", "ringNum", "status", "ocupyEndTime", "protectEndTime" })
                    ring.put(key, 0);
            }
            var content = new JSONObject();
            content.put("status", (int)GIVEUPRINGSTATUS.SUCCESS);
            content.put("dropItems", drops);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The ring's battle history, as the player state keeps it.
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_queryHistory, (int)MSG.RING_NEW_MSG)]
        static void History(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, ((JSONObject)con.State.Part("ring")).getJSONArray("history"));
        }
    }
}
