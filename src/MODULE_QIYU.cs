/// <summary>
/// Adventure command codes, numbered 1 to 4 in declaration order.
/// </summary>
public class MODULE_QIYU
{
    /// <summary>
    /// 击退金甲
    /// </summary>
    public const int COMMAND_ATTACK_GOLD_GUARD = 1;

    /// <summary>
    /// 获取奇遇记录
    /// </summary>
    public const int COMMAND_GET_ADVENTURE_RECORD = 2;

    /// <summary>
    /// 召募英雄
    /// </summary>
    public const int COMMAND_RECRUIT = 3;

    /// <summary>
    /// 放弃
    /// </summary>
    public const int COMMAND_ABANDON = 4;
}
