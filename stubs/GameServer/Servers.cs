// Stand-in for the game's servers (not the real servers): the login centre over HTTP and the game
// server over TCP, both on 127.0.0.1, answering from the player state of player.json.
using System;

namespace GameServer
{
    public static class Servers
    {
        /// <summary>
        /// Default ports, used when the settings GAME_LOGIN_HOST / GAME_SERVER_HOST (host:port) are not set.
        /// </summary>
        public const int DefaultLoginPort = 18080;
        public const int DefaultGamePort = 18090;

        /// <summary>
        /// Port of a "host:port" setting, or the fallback.
        /// </summary>
        public static int PortOf(string setting, int fallback)
        {
            string value = Environment.GetEnvironmentVariable(setting);
            int port;
            if (value != null && value.Contains(":") && int.TryParse(value.Substring(value.LastIndexOf(':') + 1), out port))
                return port;
            return fallback;
        }

        /// <summary>
        /// Starts both servers; disposing the result stops them. playerFile defaults to the player.json
        /// beside the program.
        /// </summary>
        public static IDisposable Start(int loginPort, int gamePort, string playerFile = null)
        {
            Clock.Start();
            var state = PlayerState.Load(playerFile ?? System.IO.Path.Combine(AppContext.BaseDirectory, "player.json"));
            var game = new GameTcpServer(gamePort, state);
            var login = new LoginCentre(loginPort, gamePort, state);
            return new Running(login, game);
        }

        class Running : IDisposable
        {
            LoginCentre login;
            GameTcpServer game;

            public Running(LoginCentre login, GameTcpServer game)
            {
                this.login = login;
                this.game = game;
            }

            public void Dispose()
            {
                login.Stop();
                game.Stop();
            }
        }
    }
}
