// Stand-in for the ShareSDK share service (plain): how a share ended.
namespace cn.sharesdk.unity3d
{
    public enum ResponseState
    {
        Success,
    }
}
