
/// <summary>
/// Guild positions as the server sends them (pos 1 member, 2 manager, 3 chairman).
/// </summary>
public enum GuildPosType
{
    GuildPosType_Number = 1,
    GuildPosType_Manage = 2,
    GuildPosType_Chairman = 3,
}
