
/// <summary>
/// Kind of a war-studio challenge tile (the server's activityType and the config's type).
/// </summary>
public enum WarStudioBossType
{
    None = 0,
    GoldBoss,
    EscapedBoss,
    SmallDragonBoss,
    RuneBoss,
    TreasureHunt,
    ChaoShenZhiLu,
    TeamWork,
    SuoYaoTa,
    CutEnergy,
}
