/// <summary>
/// Modules of the adventure (qiyu) and its last-chance shop; commands are MessageType.
/// </summary>
public static class MessageModule
{
    public const byte QIYU = 29;
    public const byte SHOP_ZUIHOU = 32;
}
