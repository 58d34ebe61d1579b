
/// <summary>
/// What the channel's account switch does (the int of SdkChannelCfg.csv).
/// </summary>
public enum SdkChangeAccountType
{
    NONE = 0,
    ONLY_LOGIN,
    ONLY_LOGOUT,
    ONLY_MANAGER,
    ONLY_SWITCH_ACCOUNT,
    MANAGER_LOGOUT_BOTH,
}
