// Stand-in for the game's servers: a new account's replies (character creation and the faction, of
// module 2) and the records of the guides done and the modules opened (module 30), kept in the
// summoner and guide parts of the account's state.
namespace GameServer
{
    static class Onboarding
    {
        /// <summary>
        /// The faction recommended to a new account ({camp}): this server has the one camp.
        /// </summary>
        [Reply(25, 2)]
        static void Faction(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            content.put("camp", 1);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The new account's character ({name, camp, currentHeroId}): the summoner takes the name
        /// and the hero, its first; a name another player of player.json's "players" has is
        /// refused, as is an account that has its character already (the answer carries an empty
        /// content, which the handler reads first).
        /// </summary>
        [Reply(4, 2)]
        static void Create(GameTcpServer.Connection con, Packet request)
        {
            string name = request.jsonObj.getString("name");
            string hero = request.jsonObj.getString("currentHeroId");
            JSONObject players = (JSONObject)con.State.Part("players");
            bool taken = false;
            foreach (string id in JSONObject.getNames(players))
                taken |= players.getJSONObject(id).getString("name") == name;
            lock (con.State)
            {
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                if (taken || summoner.getString("initHeroId").Length > 0 || name.Length == 0)
                {
                    con.Send(request.cmdid, request.module, GameTcpServer.Refused, new JSONObject());
                    return;
                }
                summoner.put("name", name);
                summoner.put("initHeroId", hero);
                summoner.put("currentHero", hero);
                summoner.put("listHero", new JSONArray().put(Roster.NewHero(hero)));
            }
            var content = new JSONObject();
            content.put("success", true);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The modules opened ({openState: ids, "|" between}): kept, and answered with the record.
        /// </summary>
        [Reply((int)ITEM_OP.OPEN_SYS_STATE_SET, (int)Utility.ServerModule.SYS_OPEN_STATE)]
        static void ModulesOpened(GameTcpServer.Connection con, Packet request)
        {
            Keep(con, request, "sysOpenState", request.jsonObj.getString("openState"));
        }

        /// <summary>
        /// The guides done ({guiderInfo: ids, "|" between}): kept, and answered with the record.
        /// </summary>
        [Reply((int)ITEM_OP.GUIDE_SET, (int)Utility.ServerModule.SYS_OPEN_STATE)]
        static void GuidesDone(GameTcpServer.Connection con, Packet request)
        {
            Keep(con, request, "guiderInfo", request.jsonObj.getString("guiderInfo"));
        }

        static void Keep(GameTcpServer.Connection con, Packet request, string key, string record)
        {
            lock (con.State)
                con.State.Json.getJSONObject("guide").put(key, record);
            con.Send(request.cmdid, request.module, record);
        }
    }
}
