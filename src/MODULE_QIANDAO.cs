/// <summary>
/// Sign-in command codes. The negative codes -1 and -2 carry the weekly and monthly sign-in info,
/// and 1 to 3 are requests.
/// </summary>
public class MODULE_QIANDAO
{
    /// <summary>
    /// 领取
    /// </summary>
    public const int COMMAND_GETPRIZE = 1;

    /// <summary>
    /// 显示本周签到信息
    /// </summary>
    public const int COMMAND_WEEK_SIGNINFO = -1;

    /// <summary>
    /// 显示本月签到信息
    /// </summary>
    public const int COMMAND_MONTH_SIGNINFO = -2;

    /// <summary>
    /// 领取每日签到3天/本月已经领取签到大于等于21天指令
    /// </summary>
    public const int COMMAND_GETUNSEQPRIZE = 2;

    /// <summary>
    /// 累计签到
    /// </summary>
    public const int COMMAND_SIGN_INFO = 3;

}
