using UnityEngine;

/// <summary>
/// Where the program's files are, each ending with '/': the resource pack that ships with the
/// program (LocalBasePath = the StreamingAssets folder), the writable folder of the device
/// (WritePath), the player's own files (PlayerWritePath) and the temporary folder (LocalTempPath).
/// </summary>
public static class ResourcesPath
{
    public static string streamingAssetsPath
    {
        get { return Application.streamingAssetsPath + "/"; }
    }

    public static string LocalBasePath
    {
        get { return streamingAssetsPath; }
    }

    public static string WritePath
    {
        get { return Application.persistentDataPath + "/"; }
    }

    public static string PlayerWritePath
    {
        get { return WritePath + "Player/"; }
    }

    public static string LocalTempPath
    {
        get { return Application.temporaryCachePath + "/"; }
    }
}
