// Stand-in for the game's servers (not the real servers): started by the player, or alone.
using System;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int loginPort = Servers.PortOf("GAME_LOGIN_HOST", Servers.DefaultLoginPort);
            int gamePort = Servers.PortOf("GAME_SERVER_HOST", Servers.DefaultGamePort);
            using (Servers.Start(loginPort, gamePort, args.Length > 0 ? args[0] : null))
            {
                Console.WriteLine("GameServer stand-in: login centre http://127.0.0.1:{0}, game server 127.0.0.1:{1}; Enter stops", loginPort, gamePort);
                Console.ReadLine();
            }
        }
    }
}
