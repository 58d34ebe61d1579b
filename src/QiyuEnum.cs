
/// <summary>
/// Kinds of encounter: the vault-guard coffer, the hero encounter, the goblin merchant's shop.
/// </summary>
public enum QiyuEnum
{
    coffer,
    hero,
    shop,
}
