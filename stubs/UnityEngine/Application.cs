// Stand-in for the Unity engine: Application, the player's facts. Values come from settings (environment
// variables): UNITY_DATA_PATH (default: the repo's src/ folder, found by walking up from the program's folder
// to the folder holding src/Game.csproj), UNITY_PERSISTENT_PATH (default: a folder under the system temp
// dir), UNITY_PLATFORM (a RuntimePlatform name, default WindowsPlayer).
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        static string s_DataPath, s_PersistentDataPath;
        static RuntimePlatform? s_Platform;

        public static string dataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                    s_DataPath = Slashes(!string.IsNullOrEmpty(env) ? Path.GetFullPath(env) : FindSourceFolder());
                }
                return s_DataPath;
            }
        }

        static string FindSourceFolder()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj"))) return Path.Combine(d.FullName, "src");
            return Path.GetFullPath(AppContext.BaseDirectory);
        }

        static string Slashes(string path) { return path.Replace('\\', '/').TrimEnd('/'); }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_PATH");
                    string path = !string.IsNullOrEmpty(env) ? Path.GetFullPath(env) : Path.Combine(Path.GetTempPath(), "game-persistent");
                    Directory.CreateDirectory(path);
                    s_PersistentDataPath = Slashes(path);
                }
                return s_PersistentDataPath;
            }
        }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        public static string temporaryCachePath
        {
            get
            {
                string path = persistentDataPath + "/Cache";
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (!s_Platform.HasValue)
                {
                    RuntimePlatform p;
                    string env = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
                    s_Platform = !string.IsNullOrEmpty(env) && Enum.TryParse(env, true, out p) ? p : RuntimePlatform.WindowsPlayer;
                }
                return s_Platform.Value;
            }
        }

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        public static bool isPlaying { get { return true; } }
        public static bool isLoadingLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>
        /// Always ReachableViaLocalAreaNetwork in this stub, whereas Unity reports the device's
        /// current network state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always Chinese in this stub, whereas Unity reports the language of the operating system.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Chinese; } }

        /// <summary>Asks the player to stop: EngineLoop.QuitRequested turns true and the player program ends its frames.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.QuitRequested = true;
        }

        /// <summary>No browser here: the address is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { Chinese = 6 }
}
