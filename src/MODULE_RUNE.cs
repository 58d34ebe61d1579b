/// <summary>
/// Rune command codes. The requests are written in hex, so 0x000A to 0x000C equal 10 to 12. Request
/// code 1 is not used here, and the two pushes use -1 and -2.
/// </summary>
public class MODULE_RUNE
{
    /// <summary>
    /// 获取符文列表推送
    /// </summary>
    public const int PUSH_COMMAND_FUWEN_LIST = -1;
    /// <summary>
    /// 符文推送
    /// </summary>
    public const int PUSH_COMMAND_ADD_FUWEN = -2;
    /// <summary>
    /// 符文升级
    /// </summary>
    public const int COMMAND_UPGRADE = 0x0002;
    /// <summary>
    /// 符文开孔
    /// </summary>
    public const int COMMAND_OPENHOLE = 0x0003;
    /// <summary>
    /// 镶嵌符文
    /// </summary>
    public const int COMMAND_NEST = 0x0004;
    /// <summary>
    /// 下卸符文
    /// </summary>
    public const int COMMAND_OFF = 0x0005;
    /// <summary>
    /// 获取掠夺信息
    /// </summary>
    public const int COMMAND_getFuWenRobInfo = 0x0006;
    /// <summary>
    /// 购买掠夺次数
    /// </summary>
    public const int COMMAND_buyRobTime = 0x0007;
    /// <summary>
    /// 元宝刷新
    /// </summary>
    public const int COMMAND_refEnemyByGold = 0x0008;
    /// <summary>
    /// PK前信息检查
    /// </summary>
    public const int COMMAND_checkBeforePK = 0x0009;
    /// <summary>
    /// 战斗结束
    /// </summary>
    public const int COMMAND_checkAndRewardAfterPK = 0x000A;
    /// <summary>
    /// 分解符文
    /// </summary>
    public const int COMMAND_RESOLVE = 0x000B;
    /// <summary>
    /// 激活符文
    /// </summary>
    public const int COMMAND_ACTIVATE = 0x000C;
}
