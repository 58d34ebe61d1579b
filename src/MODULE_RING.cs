/// <summary>
/// 宗族铜雀台的挑战赛功能模块
/// </summary>
public class MODULE_RING
{
    /// <summary>
    /// 推送铜雀台的挑战赛的数据
    /// </summary>
    public const int PUSH_COMMAND_RING_INFO = -1;
    /// <summary>
    /// 产出1随机数的机会次数
    /// </summary>
    public const int PUSH_COMMAND_RING_STATUS_CHANGE = -2;
    /// <summary>
    /// 获取铜雀台的挑战赛的数据
    /// </summary>
    public const int COMMAND_GET_RING_INFO = 1;
    /// <summary>
    /// 对出战阵营阵型布阵
    /// </summary>
    public const int COMMAND_GET_RING_SET_HEROS = 5;
    /// <summary>
    /// 开始挑战本轮的情况
    /// </summary>
    public const int COMMAND_GET_RING_OEPN_CHALLENGE = 6;
    /// <summary>
    /// 结束挑战本轮的结果
    /// </summary>
    public const int COMMAND_GET_RING_CHECK_AND_REWARD_AFTER_PK = 7;
    /// <summary>
    /// 进入下一轮
    /// </summary>
    public const int COMMAND_GET_RING_GET_REWARD_AFTER_END = 4;
    /// <summary>
    /// 放弃挑战，开始结算
    /// </summary>
    public const int COMMAND_GET_RING_GIVE_UP = 3;
    /// <summary>
    /// 购买挑战机会
    /// </summary>
    public const int COMMAND_GET_RING_BUY_PK_TIME = 2;
}
