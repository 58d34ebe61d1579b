// Stand-in for the game's servers: the arena ladder replies (module NetProtoDefine.ARENA), from the
// arena part of the player state (the hub's fights left, the ladder's ranks, the fight's rewards and
// the fight history) and the ladder's tables (RankFighterGrade.csv, qualityBuyCount.csv).
using System;
using System.Collections.Generic;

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
        /// The ladder: the player's grade and place in it (its rank less the rank before the grade),
        /// whether the place reaches the grade's promotion place (RankFighterGrade.csv's
        /// canFightGrade), the fights and buys of the day, the players of the three places above
        /// (who can be challenged), the others of the grade's first three places, and the player.
        /// </summary>
        [Reply((int)NetProtoDefine.ARENA_RANK_RECORD, (int)NetProtoDefine.ARENA)]
        static void Ladder(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject arena = con.State.Json.getJSONObject("arena"), ladder = arena.getJSONObject("ladder");
                JSONObject ranks = ladder.getJSONObject("ranks");
                int rankBefore = ladder.getInt("rankBefore"), myRank = MyRank(con, ranks), place = myRank - rankBefore;
                int promotion = 0;
                foreach (string[] row in PlayerState.Table("Data/Config/RankFighterGrade.csv"))
                    if (row[0] == ladder.getString("gradeId"))
                        promotion = int.Parse(row[3]);
                content.put("buyTime", ladder.getInt("buyTime"));
                content.put("gradeId", ladder.getInt("gradeId"));
                content.put("inUpGrade", promotion > 0 && place <= promotion);
                content.put("placeForGrade", place);
                content.put("rankBefore", rankBefore);
                content.put("rankFightLimit", arena.getJSONObject("hub").getInt("rankFightLimit"));
                content.put("rankFightNum", arena.getJSONObject("hub").getInt("rankFightNum"));
                content.put("rankMax", ladder.getInt("rankMax"));
                content.put("rankMaxGrade", ladder.getInt("rankMaxGrade"));
                var pkEnemy = new JSONArray();
                var rankFirst = new JSONArray();
                foreach (string id in JSONObject.getNames(ranks))
                {
                    JSONObject player = Opponents.Find(con, long.Parse(id));
                    int rank = ranks.getInt(id);
                    if (player == null)
                        continue;
                    if (rank < myRank && rank >= myRank - 3)
                        pkEnemy.put(Entry(player, rank));
                    else if (rank - rankBefore <= 3)
                        rankFirst.put(Entry(player, rank));
                }
                content.put("pkEnemy", pkEnemy);
                content.put("rankFirst", rankFirst);
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                var me = new JSONObject();
                me.put("id", summoner.getLong("owner"));
                me.put("name", summoner.getString("name"));
                me.put("fight", ladder.getString("fight"));
                me.put("hero", summoner.getString("currentHero"));
                content.put("selfInfo", Entry(me, myRank));
            }
            con.Send(request.cmdid, request.module, content);
        }

        static int MyRank(GameTcpServer.Connection con, JSONObject ranks)
        {
            return ranks.getInt(con.State.Json.getJSONObject("summoner").getString("owner"));
        }

        static JSONObject Entry(JSONObject player, int rank)
        {
            var hero = new JSONObject();
            hero.put("heroId", player.getString("hero"));
            var entry = new JSONObject();
            entry.put("id", player.getLong("id"));
            entry.put("fight", player.getString("fight"));
            entry.put("type", 0);
            entry.put("name", player.getString("name"));
            entry.put("rank", rank);
            entry.put("heroInfos", new JSONArray().put(hero));
            return entry;
        }

        /// <summary>
        /// Buy ladder fights: the next buy of the day (qualityBuyCount.csv: id, count, price) costs
        /// its price in diamonds and adds its count of fights; the answer is the buys of the day.
        /// A buy the table has no row for is refused, and a price the diamonds cannot pay.
        /// </summary>
        [Reply((int)NetProtoDefine.ARENA_BUY_TIMES, (int)NetProtoDefine.ARENA)]
        static void BuyFights(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject arena = con.State.Json.getJSONObject("arena"), ladder = arena.getJSONObject("ladder");
                int bought = ladder.getInt("buyTime");
                string[] buy = PlayerState.Table("Data/Config/qualityBuyCount.csv").Find(row => row[0] == (bought + 1).ToString());
                if (buy == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (!con.AddMoney(0, -int.Parse(buy[2])))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                ladder.put("buyTime", bought + 1);
                JSONObject hub = arena.getJSONObject("hub");
                hub.put("rankFightNum", hub.getInt("rankFightNum") + int.Parse(buy[1]));
                con.Send(request.cmdid, request.module, bought + 1);
            }
        }

        /// <summary>
        /// Challenge the player of a rank: one of the three places above the player's is met
        /// (status 0, with the opponent's fighting data), which pays one of the day's fights; another
        /// rank answers that the ladder has changed (status 1). Without fights left the challenge is refused.
        /// </summary>
        [Reply((int)NetProtoDefine.ARENA_PK_CHECK, (int)NetProtoDefine.ARENA)]
        static void Challenge(GameTcpServer.Connection con, Packet request)
        {
            int rank = request.jsonObj.getInt("rank");
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject arena = con.State.Json.getJSONObject("arena"), ranks = arena.getJSONObject("ladder").getJSONObject("ranks");
                if (arena.getJSONObject("hub").getInt("rankFightNum") <= 0)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                int myRank = MyRank(con, ranks);
                content.put("status", 1);
                foreach (string id in JSONObject.getNames(ranks))
                    if (ranks.getInt(id) == rank && rank < myRank && rank >= myRank - 3 && Opponents.Find(con, long.Parse(id)) != null)
                    {
                        content.put("status", 0);
                        content.put("battleInfo", Opponents.BattleInfo(Opponents.Find(con, long.Parse(id))));
                        arena.put("challenged", id);
                        JSONObject hub = arena.getJSONObject("hub");
                        hub.put("rankFightNum", hub.getInt("rankFightNum") - 1);
                    }
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The fight's end: a win over the player challenged, who stood above, swaps their ranks; the
        /// win's or the loss's reward (arena.winReward, lostReward of reward.csv) comes to the bag, and
        /// the places before and after are answered.
        /// </summary>
        [Reply((int)NetProtoDefine.ARENA_PK_RESULT_RANK, (int)NetProtoDefine.ARENA)]
        static void Result(GameTcpServer.Connection con, Packet request)
        {
            bool won = request.jsonObj.getBoolean("succ");
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject arena = con.State.Json.getJSONObject("arena"), ladder = arena.getJSONObject("ladder"), ranks = ladder.getJSONObject("ranks");
                int oldRank = MyRank(con, ranks), newRank = oldRank;
                string beaten = arena.optString("challenged", "");
                if (won && ranks.has(beaten) && ranks.getInt(beaten) < oldRank)
                {
                    newRank = ranks.getInt(beaten);
                    ranks.put(beaten, oldRank);
                    ranks.put(con.State.Json.getJSONObject("summoner").getString("owner"), newRank);
                }
                string reward = arena.getString(won ? "winReward" : "lostReward");
                Rewards.Give(con, reward);
                content.put("success", won);
                content.put("rewardId", reward);
                content.put("oldRank", oldRank - ladder.getInt("rankBefore"));
                content.put("newRank", newRank - ladder.getInt("rankBefore"));
                content.put("dropItems", new JSONArray());
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The ladder's fight history, as the player state keeps it.
        /// </summary>
        [Reply((int)NetProtoDefine.ARENA_LONG_SEARCH, (int)NetProtoDefine.ARENA)]
        static void History(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, ((JSONObject)con.State.Part("arena")).getJSONArray("history"));
        }

        /// <summary>
        /// The defence lineup ({heroPos: {heroId: slot}}): kept as the player's hero positions and
        /// answered back.
        /// </summary>
        [Reply((int)NetProtoDefine.ARENA_BROADCAST, (int)NetProtoDefine.ARENA)]
        static void Lineup(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
                con.State.Json.getJSONObject("summoner").put("heroPos", request.jsonObj.getJSONObject("heroPos"));
            con.Send(request.cmdid, request.module, request.jsonObj);
        }
    }
}
