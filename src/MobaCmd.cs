/// <summary>
/// Brawl commands, numbered as MODULE_MOBA where it names them.
/// </summary>
public enum MobaCmd
{
    MobaGetInfo = 1,
    MobaFight = 4,
    MobaBuyCount = 6,
    MobaCheckPlayerInfo = 7,
    MobaFightFinish = 8,
    MobaGetRecord = 9,
}
