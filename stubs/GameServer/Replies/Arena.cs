// Stand-in for the game's servers: the arena ladder replies (module NetProtoDefine.ARENA), from the
// arena part of the player state.
namespace GameServer
{
    static class Arena
    {
        /// <summary>
        /// Entering the arena hub: the fights left today in the ladder, the ring and the cross-server
        /// arena.
        /// </summary>
        [Reply((int)NetProtoDefine.ARENA_INTER, (int)NetProtoDefine.ARENA)]
        static void Enter(GameTcpServer.Connection con, Packet request)
        {
            JSONObject arena = (JSONObject)con.State.Part("arena");
            con.Send(request.cmdid, request.module, arena.getJSONObject("hub"));
        }

        /// <summary>
        /// The ladder: the player's grade, place and fights left, the opponents to choose from
        /// (pkEnemy, each with its place and heroes) and the player's own entry.
        /// </summary>
        [Reply((int)NetProtoDefine.ARENA_RANK_RECORD, (int)NetProtoDefine.ARENA)]
        static void Ladder(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content;
            lock (con.State)
            {
                JSONObject arena = con.State.Json.getJSONObject("arena");
                JSONObject ladder = arena.getJSONObject("ladder");
                content = new JSONObject(ladder.ToString());
                content.put("rankFightLimit", arena.getJSONObject("hub").getInt("rankFightLimit"));
                content.put("rankFightNum", arena.getJSONObject("hub").getInt("rankFightNum"));
                JSONArray enemies = new JSONArray();
                JSONObject fighters = arena.getJSONObject("fighters");
                foreach (string place in JSONObject.getNames(fighters))
                {
                    JSONObject fighter = fighters.getJSONObject(place);
                    JSONObject enemy = new JSONObject();
                    enemy.put("id", fighter.getLong("id"));
                    enemy.put("fight", fighter.getInt("fight").ToString());
                    enemy.put("type", 0);
                    enemy.put("name", fighter.getString("name"));
                    enemy.put("rank", int.Parse(place));
                    JSONArray heroes = new JSONArray();
                    JSONArray list = fighter.getJSONObject("fightUnit").getJSONArray("heroList");
                    for (int i = 0; i < list.Count(); i++)
                    {
                        JSONObject hero = new JSONObject();
                        hero.put("heroId", list.getString(i).Split(',')[0]);
                        heroes.put(hero);
                    }
                    enemy.put("heroInfos", heroes);
                    enemies.put(enemy);
                }
                content.put("pkEnemy", enemies);
                content.put("rankFirst", new JSONArray());
                JSONObject self = new JSONObject();
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                self.put("id", summoner.getLong("owner"));
                self.put("fight", "0");
                self.put("type", 0);
                self.put("name", summoner.getString("name"));
                self.put("rank", ladder.getInt("placeForGrade"));
                self.put("heroInfos", new JSONArray());
                content.put("selfInfo", self);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A challenge of the opponent at a place pays one of the day's fights and answers that
        /// opponent's team (battleInfo); with no fight left, or no one at that place, the ladder
        /// has changed (status 1).
        /// </summary>
        [Reply((int)NetProtoDefine.ARENA_PK_CHECK, (int)NetProtoDefine.ARENA)]
        static void Challenge(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject arena = con.State.Json.getJSONObject("arena");
                JSONObject hub = arena.getJSONObject("hub");
                string place = request.jsonObj.getInt("rank").ToString();
                if (hub.getInt("rankFightNum") <= 0 || !arena.getJSONObject("fighters").has(place))
                {
                    content.put("status", 1);
                }
                else
                {
                    hub.put("rankFightNum", hub.getInt("rankFightNum") - 1);
                    arena.put("challenged", place);
                    content.put("status", 0);
                    content.put("battleInfo", new JSONObject(arena.getJSONObject("fighters").getJSONObject(place).ToString()));
                }
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The fight's end: a win swaps places with the opponent; the win's or the loss's reward
        /// (its items pushed into the bag) and the places before and after are answered.
        /// </summary>
        [Reply((int)NetProtoDefine.ARENA_PK_RESULT_RANK, (int)NetProtoDefine.ARENA)]
        static void Result(GameTcpServer.Connection con, Packet request)
        {
            bool won = request.jsonObj.getBoolean("succ");
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject arena = con.State.Json.getJSONObject("arena");
                JSONObject ladder = arena.getJSONObject("ladder");
                int oldPlace = ladder.getInt("placeForGrade");
                int newPlace = oldPlace;
                string place = arena.optString("challenged", "");
                JSONObject fighters = arena.getJSONObject("fighters");
                if (won && fighters.has(place) && int.Parse(place) < oldPlace)
                {
                    JSONObject beaten = fighters.getJSONObject(place);
                    fighters.remove(place);
                    fighters.put(oldPlace.ToString(), beaten);
                    newPlace = int.Parse(place);
                    ladder.put("placeForGrade", newPlace);
                    ladder.put("rankBefore", newPlace);
                }
                JSONObject reward = arena.getJSONObject(won ? "winReward" : "lostReward");
                JSONArray items = reward.getJSONArray("items");
                for (int i = 0; i < items.Count(); i++)
                    Items.Give(con, items.getJSONObject(i).getString("id"), items.getJSONObject(i).getInt("nums"));
                content.put("success", won);
                content.put("rewardId", reward.getString("id"));
                content.put("oldRank", oldPlace);
                content.put("newRank", newPlace);
                content.put("dropItems", new JSONArray());
            }
            con.Send(request.cmdid, request.module, content);
        }
    }
}
