/*
 * Works out where this app's main Android expansion (OBB) file should live and what it is named,
 * and hands the download off to the current Android activity. init reads the package and version
 * from PackTool.ProgramConfig.Default and derives the folder, so it must run before GetOBBMainFile
 * or GetExpansionFilePath, which otherwise return empty or zero-based values.
 */
using UnityEngine;

public class GooglePlayDownloader
{
    private const string JAVA_CLASS = "com.bravevan.dallavik.BravevanDallavikActivity";

    private const string Environment_MEDIA_MOUNTED = "mounted";

    private const string OBBPath = "Android/obb";

    private static string obb_package = string.Empty;

    private static long obb_version = 0L;

    private static string _expansionFilePath = string.Empty;

    public static string OBBDownloadUrl = "http://203.0.113.10/lm/obb/";

    #region Client
    private static void _gotoDownloadMainOBB(string objectName)
    {
        // Calls gotoDownloadMainOBB on Unity's current activity through JNI, passing objectName
        // unchanged; the using blocks release both Java references afterwards.
        using (var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = up.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("gotoDownloadMainOBB", objectName);
            }
        }
    }

    public static void init()
    {
        // A nonzero version marks init as done, so a configured version of 0 makes every call redo
        // the setup.
        if (obb_version != 0L)
            return;

        obb_package = PackTool.ProgramConfig.Default.bundleIdentifier;
        obb_version = PackTool.ProgramConfig.Default.svn1;
        
        // For example, "/storage/emulated/0/Android/data/a.b/cache" becomes
        // "/storage/emulated/0/Android/obb/a.b/cache", and the six-character "/cache" suffix is
        // then removed.
        _expansionFilePath = Application.temporaryCachePath.Replace("/data/", "/obb/");

        if (_expansionFilePath.EndsWith("/cache"))
        {
            _expansionFilePath = _expansionFilePath.Substring(0, _expansionFilePath.Length - 6);
        }
    }

    public static string GetExpansionFilePath()
    {
        return _expansionFilePath;
    }

    public static string GetOBBMainFile()
    {
        // For example, version 12 and package "a.b" give "main.12.a.b.obb".
        return string.Format("main.{0}.{1}.obb", obb_version, obb_package);
    }

    public static void GotoDownloadMainOBB(string objectName)
    {
        _gotoDownloadMainOBB(objectName);
    }
    #endregion
}
