/// <summary>
/// The sign-in SDK's platform name, which the login centre gets as the channel until a resource pack
/// names its own server channel.
/// </summary>
public class SDKPlatform
{
    public static string Platform
    {
        get { return NtUniSdk.Unity3d.SdkU3d.getPlatform(); }
    }
}
