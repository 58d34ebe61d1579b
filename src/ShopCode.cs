
/// <summary>
/// Exchange shop ids (the shop config's type, sent as the shop request's type).
/// </summary>
public enum ShopCode
{
    Gold = 1,
    FightSprit,
    Team,
    Equip,
    Arena,
    Contest,
    BigLong,
    ShenMiShop,
    GuildWar,
    CrossFight,
    Moba,
    ChaoShenZhiLu,
    Adventure,
}
