/// <summary>
/// Modules of the brawl (MobaCmd) and mission (MissionCmd) commands.
/// </summary>
public enum MsgFaction
{
    MOBA = 20,
    MISSION_OP = 21,
}
