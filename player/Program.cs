// The start: does the host's part, as Unity's player would. It starts the servers' stand-in beside the
// game (unless GAME_LOGIN_HOST names a login centre to use instead), starts at the logo scene and runs
// frames in real time, about 30 a second, until Ctrl+C or Application.Quit. The game's log goes to the
// console. When the login panel offers a server, the program taps its Enter button through NGUI, as a
// player would, so the run goes on to the main city.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    const float FrameTime = 1f / 30f;

    public static void Main(string[] args)
    {
        IDisposable servers = null;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_LOGIN_HOST")))
        {
            int loginPort = GameServer.Servers.DefaultLoginPort;
            int gamePort = GameServer.Servers.PortOf("GAME_SERVER_HOST", GameServer.Servers.DefaultGamePort);
            servers = GameServer.Servers.Start(loginPort, gamePort);
            Console.WriteLine("player: servers' stand-in on 127.0.0.1 (login centre :{0}, game server :{1})", loginPort, gamePort);
        }

        bool stop = false;
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };

        BootScene.Start();
        bool tapped = false;
        bool inCity = false;
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!stop && !EngineLoop.QuitRequested)
        {
            double now = clock.Elapsed.TotalSeconds;
            EngineLoop.Step((float)(now - last));
            last = now;

            LoginGamePanel login = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL) as LoginGamePanel;
            if (login != null && !tapped && LoginManager.Instance.login_state_flag)
            {
                Console.WriteLine("player: tap Enter on the login panel ({0})", login.serverNameLable.text);
                UICamera.Notify(login.enterButton.gameObject, "OnClick", null);
                tapped = true;
            }
            bool city = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) != null;
            if (city && !inCity)
            {
                Console.WriteLine("player: main city open");
            }
            inCity = city;

            double rest = FrameTime - (clock.Elapsed.TotalSeconds - now);
            if (rest > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
        }
        EngineLoop.Quit();
        if (servers != null)
        {
            servers.Dispose();
        }
    }
}
