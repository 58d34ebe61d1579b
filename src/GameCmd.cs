/// <summary>
/// Guild commands sent in module Global.GameCmd_gameGuild, numbered as MODULE_GUILD.
/// </summary>
public enum GameCmd
{
    S_GUILD_EDIT_CONTENT = 6,
    S_GUILD_SET_APPLYCONDITION = 19,
    S_GUILD_UPDATE_BOSS = 24,
}
