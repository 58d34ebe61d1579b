/// <summary>
/// Commands of the operating activities sent in module NetType.BUSI_SERVER; the numbers are those
/// OperatingActivitiesAgent registers for their replies.
/// </summary>
public static class NetCmd
{
    public const int ACTIVITY_FEED = 0x05;
    public const int FIGHT_REWARD = 0x0D;
    public const int FIGHTREWARD_GET = 0x0E;
    public const int ACTIVITY_DOUBLE_ACT = 0x0F;
}
