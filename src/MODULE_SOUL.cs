/// <summary>
/// 聚魂
/// </summary>
public class MODULE_SOUL
{
    /// <summary>
    /// 推送魂魄信息
    /// </summary>
    public const int PUSH_COMMAND_SOUL_INFO = -1;
    /// <summary>
    /// 获取魂魄信息
    /// </summary>
    public const int COMMAND_GET_SOUL_INFO = 1;
    /// <summary>
    /// 魂魄分解
    /// </summary>
    public const int COMMAND_SOUL_DISPOSE = 2;
    /// <summary>
    /// 魂魄激活
    /// </summary>
    public const int COMMAND_SOUL_ACTIVATE = 3;
    /// <summary>
    /// 魂魄进阶
    /// </summary>
    public const int COMMAND_SOUL_DISPOSE_ONCE = 4;
    /// <summary>
    /// 魂魄组合
    /// </summary>
    public const int COMMAND_SOUL_COMPOSE = 5;
}
