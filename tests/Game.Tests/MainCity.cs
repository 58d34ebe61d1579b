using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using UnityEngine;

/// <summary>
/// The game booted, as the player starts it, to the main city against the servers' stand-in, in a
/// load context of its own (a fresh start for each test, so that no test's leftovers reach
/// another); the test's scenario then runs in it, starting from the main city.
/// </summary>
public static class MainCity
{
    static AssemblyLoadContext sContext;
    static IDisposable sServers;

    /// <summary>
    /// Runs the static method scenario of testClass inside a freshly booted game.
    /// </summary>
    public static void Run(Type testClass, string scenario)
    {
        Run(testClass, scenario, nameof(Boot));
    }

    /// <summary>
    /// Runs the static method scenario of testClass inside a freshly booted game whose servers'
    /// clock starts at clock (GAME_SERVER_CLOCK: a local time, 13:00, or date and time).
    /// </summary>
    public static void RunAt(Type testClass, string scenario, string clock)
    {
        RunWith("GAME_SERVER_CLOCK", clock, () => Run(testClass, scenario));
    }

    /// <summary>
    /// Runs the static method scenario of testClass inside a freshly booted game whose servers'
    /// stand-in starts from playerFile instead of player.json, with its clock at clock if given.
    /// </summary>
    public static void RunWithPlayer(Type testClass, string scenario, string playerFile, string clock = null)
    {
        RunWith("MAIN_CITY_PLAYER", playerFile, () => RunWith("GAME_SERVER_CLOCK", clock, () => Run(testClass, scenario)));
    }

    /// <summary>
    /// A copy of player.json, changed by change, in a file of its own (named from name) for
    /// RunWithPlayer.
    /// </summary>
    public static string PlayerFile(string name, Action<JSONObject> change)
    {
        GameServer.PlayerState player = GameServer.PlayerState.Load(Path.Combine(AppContext.BaseDirectory, "player.json"));
        change(player.Json);
        string file = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(file, player.Json.ToString());
        return file;
    }

    /// <summary>
    /// Runs run with the setting variable set to value for its start, cleared after.
    /// </summary>
    static void RunWith(string variable, string value, Action run)
    {
        Environment.SetEnvironmentVariable(variable, value);
        try
        {
            run();
        }
        finally
        {
            Environment.SetEnvironmentVariable(variable, null);
        }
    }

    /// <summary>
    /// Runs the static method scenario of testClass in a fresh start signed in with a new account
    /// (a user id the servers' stand-in has no player for): it starts when the login panel's Enter
    /// is tapped, where the game takes a new account its own way.
    /// </summary>
    public static void RunNewAccount(Type testClass, string scenario)
    {
        Environment.SetEnvironmentVariable("NTUNISDK_UID", "10002");
        try
        {
            Run(testClass, scenario, nameof(Enter));
        }
        finally
        {
            Environment.SetEnvironmentVariable("NTUNISDK_UID", null);
        }
    }

    static void Run(Type testClass, string scenario, string boot)
    {
        sContext = new FreshStart();
        try
        {
            Invoke(typeof(MainCity), boot);
            Invoke(testClass, scenario);
        }
        finally
        {
            Invoke(typeof(MainCity), nameof(Stop));
        }
    }

    /// <summary>
    /// Runs the static method scenario of testClass in a fresh load context (a new start of the
    /// program, not booted), with a persistent folder of its own.
    /// </summary>
    public static void RunFresh(Type testClass, string scenario)
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", Path.Combine(Path.GetTempPath(), "fresh-" + Guid.NewGuid().ToString("N")));
        sContext = new FreshStart();
        try
        {
            Invoke(testClass, scenario);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", null);
        }
    }

    static void Stop()
    {
        if (sServers != null)
            sServers.Dispose();
        EngineLoop.Reset();
    }

    static void Invoke(Type type, string method)
    {
        Type inContext = sContext.LoadFromAssemblyPath(type.Assembly.Location).GetType(type.FullName);
        try
        {
            inContext.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    /// <summary>
    /// In the context: the servers' stand-in, the start at the logo scene, the login panel's Enter,
    /// until the main city shows.
    /// </summary>
    static void Boot()
    {
        Enter();
        if (!StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) != null && !MainThread.instance.roomManager.isChangeing, 60))
            throw new Exception("the main city did not open");
    }

    /// <summary>
    /// In the context: the servers' stand-in, the start at the logo scene, the login panel's Enter.
    /// </summary>
    static void Enter()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", Path.Combine(Path.GetTempPath(), "main-city-" + Guid.NewGuid().ToString("N")));
        int loginPort = FreePort();
        Environment.SetEnvironmentVariable("GAME_LOGIN_HOST", "127.0.0.1:" + loginPort);
        sServers = GameServer.Servers.Start(loginPort, FreePort(), Environment.GetEnvironmentVariable("MAIN_CITY_PLAYER") ?? Path.Combine(AppContext.BaseDirectory, "player.json"));
        BootScene.Start();
        if (!StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL) != null && LoginManager.Instance.login_state_flag, 60))
            throw new Exception("the login panel did not offer a server");
        Click(((LoginGamePanel)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL)).enterButton.gameObject);
    }

    /// <summary>
    /// The open panel named name, or null.
    /// </summary>
    public static T Shown<T>(string name) where T : UIPanelBase
    {
        UIPanelBase panel = NGUIManager.instance.GetPanel(name);
        return panel != null && panel.gameObject.activeInHierarchy ? panel as T : null;
    }

    /// <summary>
    /// A tap on the object, through NGUI as the player's finger would.
    /// </summary>
    public static void Click(GameObject go)
    {
        UICamera.Notify(go, "OnClick", null);
    }

    /// <summary>
    /// Steps frames of real time (the game waits on its socket) until cond holds or the seconds run out.
    /// </summary>
    public static bool StepUntil(Func<bool> cond, int seconds = 10)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < end)
        {
            if (cond()) return true;
            EngineLoop.Step();
            Thread.Sleep(5);
        }
        return cond();
    }

    /// <summary>
    /// A tap on the city's operateActivities icon: the events hub once it shows.
    /// </summary>
    public static UIPanelOperatingActivities OpenEventsHub(UIPanelMainCity city, string failure = "the events hub did not open")
    {
        Click(city.GetIcon(SystemManager.SystemEnum.operateActivities).button.gameObject);
        UIPanelOperatingActivities hub = null;
        if (!StepUntil(() => (hub = Shown<UIPanelOperatingActivities>("yunying")) != null))
            throw new Exception(failure);
        return hub;
    }

    /// <summary>
    /// The settings' logout from the main city (the avatar, the settings, logout): the login
    /// panel once it shows, ready to offer a server.
    /// </summary>
    public static LoginGamePanel Logout(UIPanelMainCity city)
    {
        Click(city.button_showRoleInfo.gameObject);
        UIPanelSummonerInfo info = null;
        if (!StepUntil(() => (info = Shown<UIPanelSummonerInfo>("summonerInfo")) != null))
            throw new Exception("the role's info did not open");
        Click(info.button_setting.gameObject);
        UIPanelSysSetting settings = null;
        if (!StepUntil(() => (settings = Shown<UIPanelSysSetting>("sysSetting")) != null))
            throw new Exception("the settings did not open");
        Click(settings.btnLogin.gameObject);
        LoginGamePanel login = null;
        if (!StepUntil(() => (login = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL) as LoginGamePanel) != null
            && LoginManager.Instance.login_state_flag, 30))
            throw new Exception("the logout did not end on the login panel");
        return login;
    }

    /// <summary>
    /// The connection to the game server drops: the servers' stand-in closes its clients' sockets,
    /// as a lost network would; the game finds it out its own way.
    /// </summary>
    public static void Drop()
    {
        const BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
        object game = sServers.GetType().GetField("game", field).GetValue(sServers);
        var clients = (System.Collections.Generic.List<TcpClient>)game.GetType().GetField("mClients", field).GetValue(game);
        lock (clients)
            foreach (TcpClient client in clients)
                client.Close();
    }

    /// <summary>
    /// Whether a hint with that text shows now (the rising texts of the hint panel).
    /// </summary>
    public static bool Hinted(string text)
    {
        foreach (UIHintTips hint in NGUIManager.instance.hintPanel.hintManager.GetComponentsInChildren<UIHintTips>())
            if (hint.label.text == text)
                return true;
        return false;
    }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>
    /// Loads the game's assemblies (and these tests) anew; xunit and the framework are shared.
    /// </summary>
    public class FreshStart : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            if (name.Name.StartsWith("xunit") || name.Name.StartsWith("System") || name.Name.StartsWith("Microsoft") || !File.Exists(path))
                return null;
            return LoadFromAssemblyPath(path);
        }
    }
}
