using UnityEngine;

/// <summary>
/// The name of the platform the game runs on, sent as the login channel when no program config
/// names one.
/// </summary>
public static class SDKPlatform
{
    public static string Platform
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "android";
                case RuntimePlatform.IPhonePlayer:
                    return "ios";
                default:
                    return "pc";
            }
        }
    }
}
