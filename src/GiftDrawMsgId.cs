/// <summary>
/// Rune commands, numbered as MODULE_RUNE; the module is NetCore.NetCommand.ENTITY_PROPERTY_EXTEND.
/// </summary>
public enum GiftDrawMsgId
{
    RUNE_REQUEST_RUNE_LIST_UP = -1,
    RUNE_ADD = -2,
    RUNE_STRENGTHEN = 2,
    RUNE_OPEN = 3,
    RUNE_SET_IN = 4,
    RUNE_SET_OLT = 5,
    RUNE_DISMISS = 11,
    ACTIVE_CONBINE_RUNE = 12,
}
