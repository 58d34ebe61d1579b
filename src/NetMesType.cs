/// <summary>
/// The gift bag module and its commands.
/// </summary>
public static class NetMesType
{
    public enum NetModule
    {
        GIFT_BAG = 26,
    }

    public enum NetCmd
    {
        SMSG_GIFT_BEGIN_PUSH = -1,
        SMSG_EVENT_GIFT_BEGIN_PUSH = -2,
        CMSG_GIFT_BEGIN_REQUEST = 1,
        CMSG_EVENT_GIFT_BEGIN_REQUEST = 2,
        CMSG_EVENT_GIFT_BUY = 3,
    }
}
