
/// <summary>
/// Kinds of encounter, numbered as the encounter tables and QIYU_TYPE number them (qiyuReward.csv's
/// type 2 is the coffer): the hero encounter, the goblin merchant's shop, the vault-guard coffer.
/// </summary>
public enum QiyuEnum
{
    hero,
    shop,
    coffer,
}
