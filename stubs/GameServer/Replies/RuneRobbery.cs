// Stand-in for the game's servers: the war studio's rune robbery (module 31, MODULE_RUNE commands
// 6-10), from the runeRobbery part of the player state (fights left, times bought, the opponents
// chosen from "players" and the reward of robbing each of them).
namespace GameServer
{
    static class RuneRobbery
    {
        const byte Module = 31;

        /// <summary>
        /// The robbery screen: fights left of the day's maximum, times bought of the limit, and each
        /// opponent with his heroes and the reward of robbing him.
        /// </summary>
        [Reply(6, Module)]
        static void Open(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
                con.Send(request.cmdid, request.module, Info(con));
        }

        /// <summary>
        /// One more fight for the day, paid in diamonds (buyPrice); past the buy limit, or without
        /// the diamonds, it is refused.
        /// </summary>
        [Reply(7, Module)]
        static void BuyCount(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject robbery = con.State.Json.getJSONObject("runeRobbery");
                if (robbery.getInt("haveBuyNum") >= robbery.getInt("buyLimit"))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (!con.AddMoney(0, -robbery.getInt("buyPrice")))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                robbery.put("haveBuyNum", robbery.getInt("haveBuyNum") + 1);
                robbery.put("count", robbery.getInt("count") + 1);
            }
            con.Send(request.cmdid, request.module, true);
        }

        /// <summary>
        /// New opponents: the other players take the places of those shown.
        /// </summary>
        [Reply(8, Module)]
        static void Refresh(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject robbery = con.State.Json.getJSONObject("runeRobbery");
                JSONArray shown = robbery.getJSONArray("enemies");
                JSONArray next = new JSONArray();
                foreach (string id in JSONObject.getNames(con.State.Json.getJSONObject("players")))
                    if (!Shown(shown, id) && next.Count() < shown.Count())
                        next.put(id);
                robbery.put("enemies", next);
                robbery.put("refEnemyTime", robbery.getInt("refEnemyTime") + 1);
                con.Send(request.cmdid, request.module, Info(con));
            }
        }

        /// <summary>
        /// A fight with one of the opponents shown spends a fight of the day; the answer is his
        /// team. Without a fight left, or against another player, it is refused.
        /// </summary>
        [Reply(9, Module)]
        static void Fight(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getLong("robotPlayId").ToString();
            lock (con.State)
            {
                JSONObject robbery = con.State.Json.getJSONObject("runeRobbery");
                if (robbery.getInt("count") <= 0 || !Shown(robbery.getJSONArray("enemies"), id))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                robbery.put("count", robbery.getInt("count") - 1);
                JSONObject player = con.State.Json.getJSONObject("players").getJSONObject(id);
                JSONObject unit = new JSONObject();
                unit.put("level", player.getInt("level"));
                unit.put("currentHeroId", player.getString("currentHero"));
                unit.put("equipList", player.getJSONArray("heroEquipList"));
                unit.put("soulInfo", player.getJSONObject("soulInfo"));
                unit.put("heroList", player.getJSONArray("listHero"));
                unit.put("heroClothesMap", player.getJSONObject("heroClothesMap"));
                unit.put("runeList", player.getJSONArray("runeList"));
                unit.put("secondHeroIds", player.getJSONArray("secondHeroId"));
                unit.put("runeChain", player.getJSONArray("runeChain"));
                JSONObject enemy = new JSONObject();
                enemy.put("enemyType", 0);
                enemy.put("name", player.getString("name"));
                enemy.put("id", player.getLong("owner"));
                enemy.put("icon", player.getString("icon"));
                enemy.put("fightUnit", unit);
                con.Send(request.cmdid, request.module, enemy);
            }
        }

        /// <summary>
        /// The end of a robbery: a win gives the reward of robbing that opponent (pushed into the
        /// bag) and answers with it and the new screen; a loss gives nothing.
        /// </summary>
        [Reply(10, Module)]
        static void Result(GameTcpServer.Connection con, Packet request)
        {
            bool success = request.jsonObj.getBoolean("isSuccess");
            JSONObject content = new JSONObject();
            content.put("success", success);
            content.put("convert", false);
            content.put("star", success ? 3 : 0);
            lock (con.State)
            {
                if (success)
                {
                    JSONObject reward = Reward(con, request.jsonObj.getLong("robotPlayId").ToString());
                    Items.Give(con, reward.getString("itemId"), reward.getInt("num"));
                    content.put("reward", new JSONObject(reward.ToString()));
                    content.put("fuWenRobVO", Info(con));
                }
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The reward of robbing that opponent (the caller holds the lock).
        /// </summary>
        static JSONObject Reward(GameTcpServer.Connection con, string id)
        {
            return con.State.Json.getJSONObject("runeRobbery").getJSONObject("rewards").getJSONObject(id);
        }

        static bool Shown(JSONArray enemies, string id)
        {
            for (int i = 0; i < enemies.Count(); i++)
                if (enemies.getString(i) == id)
                    return true;
            return false;
        }

        /// <summary>
        /// The screen's state (the caller holds the lock).
        /// </summary>
        static JSONObject Info(GameTcpServer.Connection con)
        {
            JSONObject robbery = con.State.Json.getJSONObject("runeRobbery");
            JSONObject info = new JSONObject();
            foreach (string key in new[] { "buyLimit", "count", "countLimit", "haveBuyNum", "refEnemyTime" })
                info.put(key, robbery.getInt(key));
            info.put("open", true);
            info.put("refPriceId", robbery.getString("refPriceId"));
            JSONArray units = new JSONArray();
            JSONArray enemies = robbery.getJSONArray("enemies");
            for (int i = 0; i < enemies.Count(); i++)
            {
                JSONObject player = con.State.Json.getJSONObject("players").getJSONObject(enemies.getString(i));
                JSONObject hero = new JSONObject();
                hero.put("fight", player.getInt("fight").ToString());
                hero.put("heroId", player.getString("currentHero"));
                hero.put("major", true);
                JSONArray heroes = new JSONArray();
                heroes.put(hero);
                JSONObject enemy = new JSONObject();
                enemy.put("fight", player.getInt("fight"));
                enemy.put("fraction", 0);
                enemy.put("fractionType", 0);
                enemy.put("iconId", player.getString("icon"));
                enemy.put("id", player.getLong("owner"));
                enemy.put("level", player.getInt("level"));
                enemy.put("name", player.getString("name"));
                enemy.put("phaseRankId", 0);
                enemy.put("rank", i + 1);
                enemy.put("type", 0);
                enemy.put("heroInfos", heroes);
                JSONObject unit = new JSONObject();
                unit.put("enemy", enemy);
                unit.put("reward", new JSONObject(Reward(con, enemies.getString(i)).ToString()));
                units.put(unit);
            }
            info.put("fightInfoUnit", units);
            return info;
        }
    }
}
