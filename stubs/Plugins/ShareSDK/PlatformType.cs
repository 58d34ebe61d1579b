// Stand-in for the ShareSDK share service (plain): the platforms the game shares to.
namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        Facebook,
        Twitter,
        WeChat,
        WeChatMoments,
        Instagram,
    }
}
