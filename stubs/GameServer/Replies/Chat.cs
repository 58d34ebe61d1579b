// Stand-in for the game's servers: the chat replies (module MODULE_CHAT). The one player's world
// message comes back to it as the channel's push, signed with the player's summoner data.
namespace GameServer
{
    static class Chat
    {
        const int Module = (int)System.MacroDefine.ModuleDefine.MODULE_CHAT;

        /// <summary>
        /// Send: the answer (the channel id), then the message pushed (-1) to the channel, which
        /// here holds this player alone.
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
            con.Send(-1, (byte)Module, message);
        }
    }
}
