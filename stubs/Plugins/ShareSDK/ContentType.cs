// Stand-in for the ShareSDK share service (plain): the kinds of content a share carries.
namespace cn.sharesdk.unity3d
{
    public enum ContentType
    {
        Image,
    }
}
