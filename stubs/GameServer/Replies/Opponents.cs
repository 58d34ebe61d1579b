// Stand-in for the game's servers: the other players the PvP modes match the player against
// (player.json's "pvpPlayers": id, name, icon, level, fight and the hero each fields).
namespace GameServer
{
    static class Opponents
    {
        /// <summary>
        /// The player of that id (a fresh copy), or null.
        /// </summary>
        public static JSONObject Find(GameTcpServer.Connection con, long id)
        {
            JSONArray players = (JSONArray)con.State.Part("pvpPlayers");
            for (int i = 0; i < players.Count(); i++)
                if (players.getJSONObject(i).getLong("id") == id)
                    return players.getJSONObject(i);
            return null;
        }

        /// <summary>
        /// The player's summoner data, as the client parses another player's card
        /// (SummonerDataParse.ParseSummonerNormal): no guild, runes, gear or saved lineup.
        /// </summary>
        public static JSONObject Summoner(JSONObject player)
        {
            var summoner = new JSONObject("{\"vip\":0,\"sportsLevel\":1,\"unionName\":\"\",\"runeList\":[],\"runeChain\":[],\"heroEquipList\":[],"
                + "\"soulInfo\":{\"heroSoulMap\":{}},\"heroPos\":{},\"crossHeroPos\":{},\"heroClothesMap\":{},\"secondHeroId\":[]}");
            summoner.put("owner", player.getLong("id"));
            summoner.put("level", player.getInt("level"));
            summoner.put("name", player.getString("name"));
            summoner.put("icon", player.getString("icon"));
            summoner.put("fight", player.getInt("fight"));
            summoner.put("listHero", new JSONArray().put(player.getString("hero") + ",,,,"));
            summoner.put("currentHero", player.getString("hero"));
            return summoner;
        }

        /// <summary>
        /// The fighting data of the player, as the client parses an enemy (SummonerDataParse.
        /// ParseSummonerBattle): its name and icon, and its fight unit of one hero.
        /// </summary>
        public static JSONObject BattleInfo(JSONObject player)
        {
            var unit = new JSONObject();
            unit.put("level", player.getInt("level"));
            unit.put("currentHeroId", player.getString("hero"));
            unit.put("equipList", new JSONArray());
            unit.put("soulInfo", new JSONObject("{\"heroSoulMap\":{}}"));
            unit.put("heroList", new JSONArray().put(player.getString("hero") + ",,,,"));
            unit.put("heroClothesMap", new JSONObject());
            unit.put("runeList", new JSONArray());
            unit.put("secondHeroIds", new JSONArray());
            unit.put("runeChain", new JSONArray());
            var info = new JSONObject();
            info.put("id", player.getLong("id"));
            info.put("name", player.getString("name"));
            info.put("icon", player.getString("icon"));
            info.put("enemyType", 0);
            info.put("fightUnit", unit);
            return info;
        }
    }
}
