/// <summary>
/// The player module of login (1), me data (2), reconnect (3) and the summoner commands.
/// </summary>
public enum ProtocolCode
{
    REQUEST = 2,
}
