/*
 * Holds global constants and static settings, plus AppDataPath, which builds the base location of
 * bundled assets for the current platform.
 */
using UnityEngine;

public class Const
{
    public const int MAX_RATE = 10000;

    public static bool USE_PROXY = false;
    public static string PROXY = string.Empty;

    // 特效服务器ip
    public static string EFFECT_SERVER_IP = "192.168.1.200";

    // 特效服务器端口
    public static string EFFECT_SERVER_PORT = "8080";

    public static int MAX_ROLE_LEVEL = 99;

    public class DepthController { public const float DefaultInitStepDepth = 10f; public const float PanelDelta = 1f; } // PanelDepth steps: floating panels start above the fixed ones

    public static string AppDataPath
    {
        get
        {
            if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
            {
                return Application.dataPath + "/Plugins/Android/assets/";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                return "jar:file://" + Application.dataPath + "!/assets/";
            }
            return "file://" + Application.dataPath + "/Plugins/Android/assets/";
        }
    }
}
