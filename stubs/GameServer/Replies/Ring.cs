// Stand-in for the game's servers: the ring match replies (module MSG.RING_NEW_MSG), from the ring
// part of the player state.
namespace GameServer
{
    static class Ring
    {
        /// <summary>
        /// The player's own ring and challenges: the fights left and bought today, and the ring held
        /// (grade, number, state, ends of occupation and protection).
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_queryMyRingData, (int)MSG.RING_NEW_MSG)]
        static void MyRing(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("ring"));
        }
    }
}
