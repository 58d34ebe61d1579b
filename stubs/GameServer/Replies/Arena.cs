// Stand-in for the game's servers: the arena ladder replies (module NetProtoDefine.ARENA), from the
// arena part of the player state.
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
    }
}
