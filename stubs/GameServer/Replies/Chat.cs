// Stand-in for the game's servers: the chat replies (module MODULE_CHAT). The one player's world
// message comes back to it as the channel's push, signed with the player's summoner data; a
// private message goes to the other player alone. The other players are player.json's "players";
// the world channel's messages of the others and the player's block list are its "chat", pushed at
// login.
namespace GameServer
{
    static class Chat
    {
        const int Module = (int)System.MacroDefine.ModuleDefine.MODULE_CHAT;

        /// <summary>
        /// Send: the answer (the channel id), then the message pushed (-1) to the channel, which
        /// here holds this player alone; a private one (to another player) is not pushed back. A
        /// world message moves on the daily tasks of world chat (mission.csv event 1007).
        /// </summary>
        [Reply(1, Module)]
        static void Send(GameTcpServer.Connection con, Packet request)
        {
            JSONObject summoner = (JSONObject)con.State.Part("summoner");
            int channel = request.jsonObj.getInt("channelId");
            var message = new JSONObject();
            message.put("channelId", channel);
            message.put("id", summoner.getLong("owner"));
            message.put("name", summoner.getString("name"));
            message.put("message", request.jsonObj.getString("message"));
            message.put("vip", summoner.getInt("vip"));
            message.put("iconId", summoner.getString("icon"));
            message.put("level", summoner.getInt("level"));
            message.put("unionName", summoner.getString("unionName"));
            message.put("type", 1);
            message.put("target", request.jsonObj.getLong("target"));
            con.Send(request.cmdid, request.module, channel);
            if (channel != (int)ComChatChannelType.Private)
                con.Send(-1, Module, message);
            if (channel == (int)ComChatChannelType.World)
                Missions.Advance(con, 1007);
        }

        /// <summary>
        /// At login: the block list (-3: [{id, name}]), then the world channel's messages of the
        /// other players (-1).
        /// </summary>
        public static void PushAtLogin(GameTcpServer.Connection con)
        {
            JSONObject chat = (JSONObject)con.State.Part("chat");
            con.Send(-3, Module, chat.getJSONArray("blocked"));
            JSONArray world = chat.getJSONArray("world");
            for (int i = 0; i < world.Count(); i++)
                con.Send(-1, Module, world.getJSONObject(i));
        }

        /// <summary>
        /// Blocks (type 0) or unblocks (type 1) a player ({refBlackId, type}): the answer is the
        /// request with the player's id and name; an unknown player is refused.
        /// </summary>
        [Reply(3, Module)]
        static void Block(GameTcpServer.Connection con, Packet request)
        {
            long id = request.jsonObj.getLong("refBlackId");
            JSONObject player = Friends.Player(con, id, null);
            if (player == null)
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            JSONObject content = request.jsonObj;
            content.put("id", id);
            content.put("name", player.getString("name"));
            lock (con.State)
            {
                JSONArray blocked = con.State.Json.getJSONObject("chat").getJSONArray("blocked"), kept = new JSONArray();
                for (int i = 0; i < blocked.Count(); i++)
                    if (blocked.getJSONObject(i).getLong("id") != id)
                        kept.put(blocked.get(i));
                if (request.jsonObj.getInt("type") == 0)
                {
                    var entry = new JSONObject();
                    entry.put("id", id);
                    entry.put("name", player.getString("name"));
                    kept.put(entry);
                }
                con.State.Json.getJSONObject("chat").put("blocked", kept);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Whether each player of the list ({userIdsList}) is online: {"id": 1 online, 0 not}.
        /// </summary>
        [Reply(4, Module)]
        static void OnlineState(GameTcpServer.Connection con, Packet request)
        {
            JSONObject players = (JSONObject)con.State.Part("players");
            JSONArray ids = request.jsonObj.getJSONArray("userIdsList");
            var content = new JSONObject();
            for (int i = 0; i < ids.Count(); i++)
            {
                string id = ids.getLong(i).ToString();
                content.put(id, players.has(id) && players.getJSONObject(id).getBoolean("online") ? 1 : 0);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A player to talk to, by id or by name ({id, name}): {id, name, online, vip, iconId,
        /// level}; an unknown one is refused.
        /// </summary>
        [Reply(5, Module)]
        static void Search(GameTcpServer.Connection con, Packet request)
        {
            JSONObject players = (JSONObject)con.State.Part("players");
            foreach (string id in JSONObject.getNames(players))
            {
                JSONObject player = players.getJSONObject(id);
                if (player.getLong("owner") != request.jsonObj.getLong("id") && player.getString("name") != request.jsonObj.getString("name"))
                    continue;
                var content = new JSONObject();
                content.put("id", player.getLong("owner"));
                content.put("name", player.getString("name"));
                content.put("online", player.getBoolean("online"));
                content.put("vip", player.getInt("vip"));
                content.put("iconId", player.getString("icon"));
                content.put("level", player.getInt("level"));
                con.Send(request.cmdid, request.module, content);
                return;
            }
            con.Refuse(request, GameTcpServer.Refused);
        }
    }
}
