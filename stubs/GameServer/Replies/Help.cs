// Stand-in for the game's servers: the help assistant's customer-service reply (module 58, the
// login server's: 1 the support site's token), a fresh token for the player of the player state.
namespace GameServer
{
    static class Help
    {
        static int sIssued;

        /// <summary>
        /// The support site's token ({token}) the client hands to the SDK's support page.
        /// </summary>
        [Reply(1, 58)]
        static void SupportToken(GameTcpServer.Connection con, Packet request)
        {
            JSONObject summoner = (JSONObject)con.State.Part("summoner");
            var content = new JSONObject();
            content.put("token", "gm-" + summoner.getLong("owner") + "-" + System.Threading.Interlocked.Increment(ref sIssued));
            con.Send(request.cmdid, request.module, content);
        }
    }
}
