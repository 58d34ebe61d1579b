// Stand-in for the game's servers: the brawl replies (module MsgFaction.MOBA), from the moba part of
// the player state (dan, score, rank, win streak, fights and buys of the day, the opponents offered
// and the fight records) and the table moba/MobaBuyNum.csv (buys made, diamonds).
namespace GameServer
{
    static class Moba
    {
        /// <summary>
        /// The brawl's screen: the player's dan, score, rank, wins, buys and fights left, and the
        /// opponents offered (uuid, name, rank, fight and heroes).
        /// </summary>
        [Reply((int)MobaCmd.MobaGetInfo, (int)MsgFaction.MOBA)]
        static void Info(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject moba = con.State.Json.getJSONObject("moba");
                foreach (string key in new[] { "dan", "integral", "rank", "winNum", "buyNum", "challengesNum", "isNewRecord" })
                    content.put(key, moba.get(key));
                content.put("isAdvanced", 0);
                var fighters = new JSONArray();
                JSONArray offered = moba.getJSONArray("fighters");
                for (int i = 0; i < offered.Count(); i++)
                {
                    JSONObject player = Opponents.Find(con, offered.getJSONObject(i).getLong("id"));
                    if (player == null)
                        continue;
                    var fighter = new JSONObject();
                    fighter.put("type", 0);
                    fighter.put("uuid", player.getLong("id"));
                    fighter.put("maxFight", player.getInt("fight"));
                    fighter.put("name", player.getString("name"));
                    fighter.put("rank", offered.getJSONObject(i).getInt("rank"));
                    fighter.put("currentHero", player.getString("hero"));
                    fighter.put("secondHero", new JSONArray());
                    fighters.put(fighter);
                }
                content.put("challengesInfos", fighters);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A fight with an opponent offered: the opponent's fighting data. Without fights left, or
        /// with a player not offered, it is refused.
        /// </summary>
        [Reply((int)MobaCmd.MobaFight, (int)MsgFaction.MOBA)]
        static void Fight(GameTcpServer.Connection con, Packet request)
        {
            long id = request.jsonObj.getLong("id");
            JSONObject opponent = null;
            lock (con.State)
            {
                JSONObject moba = con.State.Json.getJSONObject("moba");
                JSONArray offered = moba.getJSONArray("fighters");
                for (int i = 0; i < offered.Count() && moba.getInt("challengesNum") > 0; i++)
                    if (offered.getJSONObject(i).getLong("id") == id)
                        opponent = Opponents.Find(con, id);
            }
            if (opponent == null)
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            con.Send(request.cmdid, request.module, Opponents.BattleInfo(opponent));
        }

        /// <summary>
        /// The fight's end ({id, isWin}): it pays one of the fights left; a win counts in the win
        /// streak (winNum) and adds the score of the streak reached (moba/MobaWin.csv: winCount,
        /// score, the row of the most wins reached), a loss ends the streak; the dan's win or loss
        /// reward (moba/MobaDan.csv's fightWinRewordId, fightLostRewordId) comes to the bag. The
        /// answer tells the dan, the result and the score won. Without a fight left it is refused.
        /// </summary>
        [Reply((int)MobaCmd.MobaFightFinish, (int)MsgFaction.MOBA)]
        static void FightFinish(GameTcpServer.Connection con, Packet request)
        {
            bool won = request.jsonObj.getInt("isWin") == 1;
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject moba = con.State.Json.getJSONObject("moba");
                if (moba.getInt("challengesNum") <= 0)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                moba.put("challengesNum", moba.getInt("challengesNum") - 1);
                moba.put("winNum", won ? moba.getInt("winNum") + 1 : 0);
                int score = 0;
                foreach (string[] row in PlayerState.Table("Data/Config/moba/MobaWin.csv"))
                    if (won && int.Parse(row[0]) <= moba.getInt("winNum"))
                        score = int.Parse(row[1]);
                moba.put("integral", moba.getInt("integral") + score);
                string[] dan = PlayerState.Table("Data/Config/moba/MobaDan.csv").Find(row => row[0] == moba.getInt("dan").ToString());
                Rewards.Give(con, dan[won ? 4 : 6]);
                content.put("beforeDan", moba.getInt("dan"));
                content.put("currentDan", moba.getInt("dan"));
                content.put("integral", score);
                content.put("isWin", won ? 1 : 0);
                content.put("list", new JSONArray());
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Buy one more fight: the buy costs the diamonds of its row (by the buys made); the answer
        /// says it was bought. A buy the table has no row for is refused, and a cost the diamonds
        /// cannot pay.
        /// </summary>
        [Reply((int)MobaCmd.MobaBuyCount, (int)MsgFaction.MOBA)]
        static void BuyFight(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject moba = con.State.Json.getJSONObject("moba");
                int bought = moba.getInt("buyNum");
                string[] buy = PlayerState.Table("Data/Config/moba/MobaBuyNum.csv").Find(row => row[0] == bought.ToString());
                if (buy == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (!con.AddMoney(0, -int.Parse(buy[1])))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                moba.put("buyNum", bought + 1);
                moba.put("challengesNum", moba.getInt("challengesNum") + 1);
            }
            con.Send(request.cmdid, request.module, true);
        }

        /// <summary>
        /// The fight records, as the player state keeps them; the new-record mark is cleared.
        /// </summary>
        [Reply((int)MobaCmd.MobaGetRecord, (int)MsgFaction.MOBA)]
        static void Records(GameTcpServer.Connection con, Packet request)
        {
            JSONArray records;
            lock (con.State)
            {
                JSONObject moba = con.State.Json.getJSONObject("moba");
                moba.put("isNewRecord", 0);
                records = (JSONArray)((JSONObject)con.State.Part("moba")).get("records");
            }
            con.Send(request.cmdid, request.module, records);
        }
    }
}
