// Stand-in for the game's servers: the cross-server arena replies (module 57), from the cross part
// of the player state (the buys of the day, the player's score, the ranking of the players of all
// servers and the fight history), the arena hub's cross-server fights left and the table
// ShowFightBuyNeedItem.csv (buy, "type|cost").
namespace GameServer
{
    static class Cross
    {
        const int Module = 57;

        /// <summary>
        /// The fights left and bought today (as the client's buy reply reads them).
        /// </summary>
        static JSONObject Fights(GameTcpServer.Connection con)
        {
            var content = new JSONObject();
            content.put("canPKTime", con.State.Json.getJSONObject("arena").getJSONObject("hub").getInt("csShowFightNum"));
            content.put("haveBuyTime", con.State.Json.getJSONObject("cross").getInt("haveBuyTime"));
            return content;
        }

        static int MyRank(GameTcpServer.Connection con, JSONArray ranks)
        {
            long me = con.State.Json.getJSONObject("summoner").getLong("owner");
            for (int i = 0; i < ranks.Count(); i++)
                if (ranks.getJSONObject(i).getLong("id") == me)
                    return ranks.getJSONObject(i).getInt("rank");
            return 0;
        }

        /// <summary>
        /// The arena's screen: the fights, the player's rank and score, and the players ranked
        /// before the player (uuid, name, ranking, score, icon, fight, serverId).
        /// </summary>
        [Reply(1, Module)]
        static void Info(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content;
            lock (con.State)
            {
                content = Fights(con);
                JSONObject cross = con.State.Json.getJSONObject("cross");
                JSONArray ranks = cross.getJSONArray("ranks");
                int myRank = MyRank(con, ranks);
                content.put("rankMySelf", myRank);
                content.put("scoreSelf", cross.getInt("score"));
                var before = new JSONArray();
                for (int i = 0; i < ranks.Count(); i++)
                {
                    JSONObject rank = ranks.getJSONObject(i), player = Opponents.Find(con, rank.getLong("id"));
                    if (player == null || (myRank > 0 && rank.getInt("rank") > myRank))
                        continue;
                    var entry = new JSONObject();
                    entry.put("uuid", player.getString("id"));
                    entry.put("name", player.getString("name"));
                    entry.put("ranking", rank.getInt("rank"));
                    entry.put("score", rank.getInt("score"));
                    entry.put("icon", player.getString("icon"));
                    entry.put("fight", player.getString("fight"));
                    entry.put("serverId", rank.getInt("serverId"));
                    before.put(entry);
                }
                content.put("rankBeforeList", before);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Buy one more fight: the next buy of the day costs its diamonds. A buy the table has no
        /// row for is refused, and a cost the diamonds cannot pay.
        /// </summary>
        [Reply(2, Module)]
        static void BuyFight(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject cross = con.State.Json.getJSONObject("cross"), hub = con.State.Json.getJSONObject("arena").getJSONObject("hub");
                int bought = cross.getInt("haveBuyTime");
                if (!Ring.PayBuy(con, request, "Data/Config/ShowFightBuyNeedItem.csv", bought))
                    return;
                cross.put("haveBuyTime", bought + 1);
                hub.put("csShowFightNum", hub.getInt("csShowFightNum") + 1);
                con.Send(request.cmdid, request.module, Fights(con));
            }
        }

        /// <summary>
        /// A fight: the opponent is the player ranked next above the player (the next below, for
        /// the top player), with the server it plays on. Without fights left it is refused.
        /// </summary>
        [Reply(3, Module)]
        static void Fight(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONArray ranks = con.State.Json.getJSONObject("cross").getJSONArray("ranks");
                int myRank = MyRank(con, ranks);
                JSONObject above = null, below = null;
                for (int i = 0; i < ranks.Count(); i++)
                {
                    JSONObject rank = ranks.getJSONObject(i);
                    int r = rank.getInt("rank");
                    if (Opponents.Find(con, rank.getLong("id")) == null)
                        continue;
                    if (r < myRank && (above == null || r > above.getInt("rank")))
                        above = rank;
                    if (r > myRank && (below == null || r < below.getInt("rank")))
                        below = rank;
                }
                JSONObject opponent = above ?? below;
                if (opponent == null || Fights(con).getInt("canPKTime") <= 0)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                content.put("serverId", opponent.getInt("serverId"));
                content.put("battleInfo", Opponents.BattleInfo(Opponents.Find(con, opponent.getLong("id"))));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The fight's end ({succ, pkId}): it pays one of the fights left; a win adds cross.winScore
        /// to the player's score and gives cross.winReward (pushed into the bag), a loss takes
        /// cross.lostScore; the player's row of the board (cross.ranks) keeps the new score. The
        /// answer tells the result, the rewards and the score changed. An unknown opponent, or no
        /// fight left, is refused.
        /// </summary>
        [Reply(4, Module)]
        static void Result(GameTcpServer.Connection con, Packet request)
        {
            bool won = request.jsonObj.getBoolean("succ");
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject cross = con.State.Json.getJSONObject("cross"), hub = con.State.Json.getJSONObject("arena").getJSONObject("hub");
                if (Opponents.Find(con, request.jsonObj.getLong("pkId")) == null || hub.getInt("csShowFightNum") <= 0)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                hub.put("csShowFightNum", hub.getInt("csShowFightNum") - 1);
                int change = cross.getInt(won ? "winScore" : "lostScore");
                cross.put("score", cross.getInt("score") + (won ? change : -change));
                JSONArray ranks = cross.getJSONArray("ranks");
                for (int i = 0; i < ranks.Count(); i++)
                    if (ranks.getJSONObject(i).getLong("id") == con.State.Json.getJSONObject("summoner").getLong("owner"))
                        ranks.getJSONObject(i).put("score", cross.getInt("score"));
                var rewards = new JSONArray();
                if (won)
                {
                    JSONObject reward = cross.getJSONObject("winReward");
                    Items.Give(con, reward.getString("id"), reward.getInt("nums"));
                    rewards.put(new JSONObject().put("code", reward.getString("id")).put("amount", reward.getInt("nums")));
                }
                content.put("success", won);
                content.put("rewards", rewards);
                content.put("changeScore", change);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The fight history, as the player state keeps it.
        /// </summary>
        [Reply(5, Module)]
        static void History(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, ((JSONObject)con.State.Part("cross")).getJSONArray("history"));
        }

        /// <summary>
        /// A rival's card ({otherId}): his summoner data; an unknown player is refused.
        /// </summary>
        [Reply(7, Module)]
        static void Rival(GameTcpServer.Connection con, Packet request)
        {
            long id;
            long.TryParse(request.jsonObj.getString("otherId"), out id);
            JSONObject player = Friends.Player(con, id, null);
            if (player == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, player);
        }

        /// <summary>
        /// The cross-server lineup ({heroPos: {heroId: slot}}): kept as the player's cross hero
        /// positions and answered back.
        /// </summary>
        [Reply(8, Module)]
        static void Lineup(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
                con.State.Json.getJSONObject("summoner").put("crossHeroPos", request.jsonObj.getJSONObject("heroPos"));
            con.Send(request.cmdid, request.module, request.jsonObj);
        }
    }
}
