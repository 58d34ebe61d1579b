// Stand-in for the game's servers: the war studio replies (module 35, MODULE_WARSTUDIO), from the
// war studio part of the player state.
namespace GameServer
{
    static class WarStudio
    {
        /// <summary>
        /// Open: the challenge modes of the hub (WarStudioBossType) and whether each is open today.
        /// </summary>
        [Reply(5, 35)]
        static void Open(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("warStudio"));
        }
    }
}
