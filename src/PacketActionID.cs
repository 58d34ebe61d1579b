/// <summary>
/// Module of the costume commands (PacketType).
/// </summary>
public enum PacketActionID
{
    REQUEST = 51,
}
