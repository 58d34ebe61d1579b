// Stand-in for the game's servers: the leaderboards (module MessageOPType, one command a board),
// from the player state's standings: the ladder's ranks, the brawl's ranks and scores, the ring's
// scores, the cross-server ranking, the power, stars and level of the player and of "pvpPlayers",
// and the guilds. A page holds ten places.
using System;
using System.Collections.Generic;

namespace GameServer
{
    static class Rankings
    {
        const int PageSize = 10;

        /// <summary>
        /// The name and hero of a player of the board: the player, or one of "pvpPlayers" (the
        /// caller holds the lock), or null.
        /// </summary>
        static JSONObject Player(GameTcpServer.Connection con, long id)
        {
            JSONObject summoner = con.State.Json.getJSONObject("summoner");
            if (summoner.getLong("owner") != id)
                return Opponents.Find(con, id);
            var me = new JSONObject();
            me.put("id", id);
            me.put("name", summoner.getString("name"));
            me.put("hero", summoner.getString("currentHero"));
            return me;
        }

        /// <summary>
        /// The page's places of a board (id -> place, in any order), each with the player's id,
        /// place, name and heroes under the keys that board's reader takes, and what value gives.
        /// </summary>
        static JSONArray Page(GameTcpServer.Connection con, List<KeyValuePair<long, int>> places, int page, string[] keys, System.Action<JSONObject, long> value)
        {
            places.Sort((a, b) => a.Value.CompareTo(b.Value));
            var list = new JSONArray();
            for (int i = (page - 1) * PageSize; i >= 0 && i < places.Count && i < page * PageSize; i++)
            {
                JSONObject player = Player(con, places[i].Key);
                if (player == null)
                    continue;
                var entry = new JSONObject();
                entry.put(keys[0], places[i].Key);
                entry.put(keys[1], places[i].Value);
                entry.put("name", player.getString("name"));
                entry.put(keys[2], player.getString("hero"));
                entry.put(keys[3], new JSONArray());
                value(entry, places[i].Key);
                list.put(entry);
            }
            return list;
        }

        static List<KeyValuePair<long, int>> Places(JSONObject ids)
        {
            var places = new List<KeyValuePair<long, int>>();
            foreach (string id in JSONObject.getNames(ids))
                places.Add(new KeyValuePair<long, int>(long.Parse(id), ids.getInt(id)));
            return places;
        }

        /// <summary>
        /// Places by value, the highest first (1, 2, ...).
        /// </summary>
        static List<KeyValuePair<long, int>> ByValue(Dictionary<long, int> values)
        {
            var places = new List<KeyValuePair<long, int>>(values);
            places.Sort((a, b) => b.Value.CompareTo(a.Value));
            for (int i = 0; i < places.Count; i++)
                places[i] = new KeyValuePair<long, int>(places[i].Key, i + 1);
            return places;
        }

        static int PlaceOf(List<KeyValuePair<long, int>> places, long id)
        {
            foreach (KeyValuePair<long, int> place in places)
                if (place.Key == id)
                    return place.Value;
            return -1;
        }

        static readonly string[] PlayerKeys = { "uuid", "ranking", "currentHero", "secondHero" };

        /// <summary>
        /// The ladder's board: its players by rank with their fight and grade, the player's rank
        /// and grade, and the number of pages.
        /// </summary>
        [Reply((int)MessageID.MSG_S2C_ARENARANKING, (int)MessageOPType.MSG_S2C_ARENARANKING_RANKINFO)]
        static void Ladder(GameTcpServer.Connection con, Packet request)
        {
            int page = request.jsonObj.getInt("page");
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject ladder = con.State.Json.getJSONObject("arena").getJSONObject("ladder");
                List<KeyValuePair<long, int>> places = Places(ladder.getJSONObject("ranks"));
                long me = con.State.Json.getJSONObject("summoner").getLong("owner");
                content.put("page", page);
                content.put("pageCount", (places.Count + PageSize - 1) / PageSize);
                content.put("rankSelf", PlaceOf(places, me));
                content.put("gradeId", ladder.getInt("gradeId"));
                content.put("list", Page(con, places, page, new[] { "id", "place", "currentHeroId", "secondHeroIds" }, (entry, id) =>
                {
                    entry.put("fight", id == me ? ladder.getString("fight") : Opponents.Find(con, id).getString("fight"));
                    entry.put("phaseRankName", ladder.getString("gradeId"));
                }));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The brawl's board: the opponents offered and the player by rank, with their scores.
        /// </summary>
        [Reply((int)MessageID.MSG_ARENA, (int)MessageOPType.ARENA_QUERY_RANKLIST)]
        static void Brawl(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject moba = con.State.Json.getJSONObject("moba");
                long me = con.State.Json.getJSONObject("summoner").getLong("owner");
                var places = new List<KeyValuePair<long, int>> { new KeyValuePair<long, int>(me, moba.getInt("rank")) };
                var scores = new Dictionary<long, int> { { me, moba.getInt("integral") } };
                JSONArray fighters = moba.getJSONArray("fighters");
                for (int i = 0; i < fighters.Count(); i++)
                {
                    places.Add(new KeyValuePair<long, int>(fighters.getJSONObject(i).getLong("id"), fighters.getJSONObject(i).getInt("rank")));
                    scores[fighters.getJSONObject(i).getLong("id")] = fighters.getJSONObject(i).getInt("integral");
                }
                content.put("rank", moba.getInt("rank"));
                content.put("integral", moba.getInt("integral"));
                content.put("needUpdateImi", false);
                content.put("list", Page(con, places, request.jsonObj.getInt("page"), PlayerKeys, (entry, id) => entry.put("integral", scores[id])));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The ring's board: the players by their ring score.
        /// </summary>
        [Reply((int)MessageID.MSG_ARENARING, (int)MessageOPType.ARENARING_RANKINFO)]
        static void Ring(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject scores = con.State.Json.getJSONObject("ring").getJSONObject("scores");
                var values = new Dictionary<long, int>();
                foreach (string id in JSONObject.getNames(scores))
                    values[long.Parse(id)] = scores.getInt(id);
                List<KeyValuePair<long, int>> places = ByValue(values);
                string me = con.State.Json.getJSONObject("summoner").getString("owner");
                content.put("rankMySelf", PlaceOf(places, long.Parse(me)));
                content.put("ringSelf", scores.optInt(me));
                content.put("needUpdateImi", false);
                content.put("ringRankList", Page(con, places, request.jsonObj.getInt("page"), PlayerKeys, (entry, id) => entry.put("score", scores.getInt(id.ToString()))));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The cross-server board: the players of all servers by rank, with their scores and
        /// servers.
        /// </summary>
        [Reply((int)MessageID.MSG_CROSS_FIGHT, (int)MessageOPType.CROSS_FIGHT_SCORERANKINFO)]
        static void Cross(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONArray ranks = con.State.Json.getJSONObject("cross").getJSONArray("ranks");
                var places = new List<KeyValuePair<long, int>>();
                var rows = new Dictionary<long, JSONObject>();
                for (int i = 0; i < ranks.Count(); i++)
                {
                    places.Add(new KeyValuePair<long, int>(ranks.getJSONObject(i).getLong("id"), ranks.getJSONObject(i).getInt("rank")));
                    rows[ranks.getJSONObject(i).getLong("id")] = ranks.getJSONObject(i);
                }
                content.put("rankMySelf", PlaceOf(places, con.State.Json.getJSONObject("summoner").getLong("owner")));
                content.put("needUpdateImi", false);
                content.put("rankList", Page(con, places, request.jsonObj.getInt("page"), PlayerKeys, (entry, id) =>
                {
                    entry.put("score", rows[id].getInt("score"));
                    entry.put("serverId", rows[id].getInt("serverId"));
                }));
            }
            con.Send(request.cmdid, request.module, content);
        }
        /// <summary>
        /// A board of the player and "pvpPlayers" by a value of theirs (key), the highest first:
        /// the page of its places (list) with each value (entryKey), the player's place and value
        /// (selfKey).
        /// </summary>
        static void PlayersBoard(GameTcpServer.Connection con, Packet request, string list, string key, string entryKey, string selfKey, Func<JSONObject, int> mine)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                long me = con.State.Json.getJSONObject("summoner").getLong("owner");
                var values = new Dictionary<long, int> { { me, mine(con.State.Json) } };
                JSONArray players = con.State.Json.getJSONArray("pvpPlayers");
                for (int i = 0; i < players.Count(); i++)
                    values[players.getJSONObject(i).getLong("id")] = players.getJSONObject(i).getInt(key);
                List<KeyValuePair<long, int>> places = ByValue(values);
                content.put("rankMySelf", PlaceOf(places, me));
                content.put(selfKey, values[me]);
                content.put("needUpdateImi", false);
                content.put(list, Page(con, places, request.jsonObj.getInt("page"), PlayerKeys, (entry, id) => entry.put(entryKey, values[id])));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The power board: the player's power is the fight the ladder shows.
        /// </summary>
        [Reply((int)MessageID.MSG_FIGHT_RANKING, (int)MessageOPType.FIGHT_RANKING_RANKINFO)]
        static void Power(GameTcpServer.Connection con, Packet request)
        {
            PlayersBoard(con, request, "fightRankList", "fight", "maxFight", "fightSelf", json => json.getJSONObject("arena").getJSONObject("ladder").getInt("fight"));
        }

        /// <summary>
        /// The stars board: the player's stars are those of the levels won.
        /// </summary>
        [Reply((int)MessageID.MSG_BARRIERRANKING, (int)MessageOPType.BARRIERRANKING_RANKING_RANKINFO)]
        static void Stars(GameTcpServer.Connection con, Packet request)
        {
            PlayersBoard(con, request, "barrierStarRank", "stars", "star", "starSelf", json =>
            {
                JSONObject barriers = json.getJSONObject("barriers").getJSONObject("barriers");
                int stars = 0;
                foreach (string id in JSONObject.getNames(barriers))
                    stars += barriers.getInt(id);
                return stars;
            });
        }

        /// <summary>
        /// The level board.
        /// </summary>
        [Reply((int)MessageID.MSG_LEVELRANKING, (int)MessageOPType.LEVELRANKING_RANKING_RANKINFO)]
        static void Level(GameTcpServer.Connection con, Packet request)
        {
            PlayersBoard(con, request, "levelRankList", "level", "level", "levelSelf", json => json.getJSONObject("summoner").getInt("level"));
        }

        /// <summary>
        /// The guild board: the guilds by level, then prosperity, with their members' number.
        /// </summary>
        [Reply((int)MessageID.MSG_UNION, (int)MessageOPType.UNION_RANKING)]
        static void Guilds(GameTcpServer.Connection con, Packet request)
        {
            int page = request.jsonObj.getInt("page");
            var list = new JSONArray();
            lock (con.State)
            {
                JSONArray unions = con.State.Json.getJSONObject("guild").getJSONArray("unions");
                var sorted = new List<JSONObject>();
                for (int i = 0; i < unions.Count(); i++)
                    sorted.Add(unions.getJSONObject(i));
                sorted.Sort((a, b) => a.getInt("level") != b.getInt("level") ? b.getInt("level").CompareTo(a.getInt("level")) : b.getInt("prosperity").CompareTo(a.getInt("prosperity")));
                for (int i = (page - 1) * PageSize; i >= 0 && i < sorted.Count && i < page * PageSize; i++)
                {
                    var entry = new JSONObject();
                    entry.put("id", sorted[i].getLong("id"));
                    entry.put("ranking", i + 1);
                    entry.put("name", sorted[i].getString("name"));
                    entry.put("level", sorted[i].getInt("level"));
                    entry.put("count", sorted[i].getInt("inUnionerNum"));
                    list.put(entry);
                }
            }
            var content = new JSONObject();
            content.put("needUpdateImi", false);
            content.put("unionRankList", list);
            con.Send(request.cmdid, request.module, content);
        }
    }
}
