
/// <summary>
/// Kind of a chat link: what the linked text shows.
/// </summary>
public enum linkContentType
{
    None = 0,
    Normal,
    Random,
    Vip,
    Level,
    Sever,
    Uid,
    MsgAny,
}
