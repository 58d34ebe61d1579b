
/// <summary>
/// Kind of a chat link: what the linked text shows.
/// </summary>
public enum linkContentType
{
    None = 0,
    // a plain ask link: UILinkHY hands it on as Normal, the assistant's chat reads it as None
    Normal = None,
    Random,
    Vip,
    Level,
    Sever,
    Uid,
    MsgAny,
}
