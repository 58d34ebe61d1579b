/// <summary>
/// Stamina command codes. -1 and -2 are server pushes, and 1 to 5 are requests.
/// </summary>
public class MODULE_STAMINA
{
    /// <summary>
    /// 购买体力
    /// </summary>
    public const int COMMAND_BUY = 2;
    /// <summary>
    /// 推送体力变化
    /// </summary>
    public const int COMMAND_CHANGED = -1;
    /// <summary>
    /// 获取体力
    /// </summary>
    public const int COMMAND_CURRENT = 1;
    /// <summary>
    /// 提取体力
    /// </summary>
    public const int COMMAND_DRAW = 3;
    /// <summary>
    /// 弹出领取体力
    /// </summary>
    public const int COMMAND_DRAW_TIME = -2;
    /// <summary>
    /// 削减精力
    /// </summary>
    public const int COMMAND_CUT_STAMINA = 4;
    /// <summary>
    /// 提取削减精力
    /// </summary>
    public const int COMMAND_DRAW_CUT_STAMINA = 5;
}
