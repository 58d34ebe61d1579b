/// <summary>
/// Tutorial and system-open codes. The requests are written in hex, and 0x0001 to 0x0004 equal 1 to
/// 4. The single push uses -1.
/// </summary>
public class MODULE_SYSTEM_GUIDE
{
    /// <summary>
    /// 保存新手信息
    /// </summary>
    public const int COMMAND_SAVEGUIDERINFO = 0x0001;
    /// <summary>
    /// 保存系统首次开放
    /// </summary>
    public const int COMMAND_SAVESYSOPENSTATE = 0x0002;

    /// <summary>
    /// 推送新手信息
    /// </summary>
    public const int PUSH_GUIDER_CTDATA = -1;

    /// <summary>
    /// 保存新手冲级数据
    /// </summary>
    public const int COMMAND_LEVEL_SAVEGUIDERINFO = 0x0003;
    /// <summary>
    /// 保存冲级活动是否开始
    /// </summary>
    public const int COMMAND_LEVEL_SAVESYSOPENSTATE = 0x0004;
}
