// Stand-in for the game's servers: the rune replies (module 31), from the runes part of the player
// state ([{id, star}], pushed on the way in) and the summoner's runeChain.
namespace GameServer
{
    static class Runes
    {
        /// <summary>
        /// Strengthen a held rune ({fuwenId}): its star goes one up; the answer is {star,
        /// runeChain}. A rune the player does not hold is refused.
        /// </summary>
        [Reply(2, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND)]
        static void Strengthen(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getString("fuwenId");
            JSONObject content = null;
            lock (con.State)
            {
                JSONArray runes = con.State.Json.getJSONArray("runes");
                for (int i = 0; i < runes.Count() && content == null; i++)
                {
                    JSONObject rune = runes.getJSONObject(i);
                    if (rune.getString("id") != id)
                        continue;
                    rune.put("star", rune.getInt("star") + 1);
                    content = new JSONObject();
                    content.put("star", rune.getInt("star"));
                    content.put("runeChain", con.State.Json.getJSONObject("summoner").getJSONArray("runeChain"));
                }
            }
            if (content != null)
                con.Send(request.cmdid, request.module, content);
            else
                con.Refuse(request, GameTcpServer.Refused);
        }
    }
}
