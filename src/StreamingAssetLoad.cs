using System.IO;
using UnityEngine;

/// <summary>
/// Files that ship beside the program. An expansion file (OBB) exists only on Android, where it
/// sits in the write path; elsewhere the resources ship with the program, so none is needed.
/// </summary>
public static class StreamingAssetLoad
{
    /// <summary>
    /// True when the expansion file name is there (path = its full path) or not needed (path
    /// empty).
    /// </summary>
    public static bool GetOBBFile(string name, out string path)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            path = string.Empty;
            return true;
        }
        path = ResourcesPath.WritePath + name;
        return File.Exists(path);
    }
}
