// Stand-in for the game's servers: the friends replies (module MSG_TYPE.NET_CLIENT_REQUEST_SERVER),
// from the friends part of the player state.
namespace GameServer
{
    static class Friends
    {
        /// <summary>
        /// The player's friend list.
        /// </summary>
        [Reply((int)MSG_OPCODE.FRIENDS_GETINFO, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER)]
        static void GetMyFriendList(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("friends"));
        }
    }
}
