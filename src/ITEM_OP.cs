/// <summary>
/// System-open and guide records, numbered as MODULE_SYSTEM_GUIDE; the module is Utility.ServerModule.SYS_OPEN_STATE.
/// </summary>
public enum ITEM_OP
{
    // push: the records at login
    OPEN_SYS_STATE_LIST = -1,
    GUIDE_SET = 1,
    OPEN_SYS_STATE_SET = 2,
}
