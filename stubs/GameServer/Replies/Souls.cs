// Stand-in for the game's servers: the soul replies (module 43), from the bag and souls parts of
// the player state.
namespace GameServer
{
    static class Souls
    {
        /// <summary>
        /// Compose a soul card from its shards ({shard: count} of the soul in the souls part); the
        /// answer is true. A soul the bag cannot pay for is refused.
        /// </summary>
        [Reply(5, 43)]
        static void Compose(GameTcpServer.Connection con, Packet request)
        {
            JSONObject souls = (JSONObject)con.State.Part("souls");
            string soul = request.jsonObj.getString("soulId");
            if (!souls.has(soul) || !Items.Pay(con, souls.getJSONObject(soul)))
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            Items.Give(con, soul, 1);
            con.Send(request.cmdid, request.module, true);
        }
    }
}
