// Stand-in for the game's servers: the seven-day event (module 49: 1 the jobs of the event), from the
// sevenDays part of the player state (the day reached, the end date and each job's progress and status).
namespace GameServer
{
    static class SevenDays
    {
        [Reply(1, 49)]
        static void Jobs(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("sevenDays"));
        }
    }
}
