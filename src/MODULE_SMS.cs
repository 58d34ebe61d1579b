/// <summary>
/// SMS verification codes. A code is requested with 1 and checked with 2.
/// </summary>
public class MODULE_SMS
{
    /// <summary>
    /// 请求验证码
    /// </summary>
    public const int COMMAND_REQUEST_CODE = 1;
    /// <summary>
    /// 验证
    /// </summary>
    public const int COMMAND_CHECK_CODE = 2;
}
