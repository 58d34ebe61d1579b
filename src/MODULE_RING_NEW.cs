/// <summary>
/// 试炼场的模块
/// </summary>
public class MODULE_RING_NEW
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
    /// 获取试炼场的数据
    /// </summary>
    public const int COMMAND_GET_RING_INFO = 1;
    /// <summary>
    /// 购买挑战机会
    /// </summary>
    public const int COMMAND_GET_RING_BUY_PK_TIME = 2;
    /// <summary>
    /// 放弃挑战，开始结算
    /// </summary>
    public const int COMMAND_GET_RING_GIVE_UP = 3;
    /// <summary>
    ///  开始挑战本轮的情况
    /// </summary>
    public const int COMMAND_GET_RING_OEPN_CHALLENGE = 6;
    /// <summary>
    /// 结束挑战本轮的结果
    /// </summary>
    public const int COMMAND_GET_RING_CHECK_AND_REWARD_AFTER_PK = 7;
    /// <summary>
    /// 获取对方试炼场数据
    /// </summary>
    public const int COMMAND_GET_RING_INFO_BY_NUM = 8;
    /// <summary>
    /// 获取试炼场日志
    /// </summary>
    public const int COMMAND_GET_RING_LOG = 9;
    /// <summary>
    /// 获取试炼场列表
    /// </summary>
    public const int COMMAND_GET_RING_LIST = 10;
    /// <summary>
    /// 读取试炼场
    /// </summary>
    public const int COMMAND_GET_RING_LIST_QUICK = 11;
    /// <summary>
    /// 获取排行榜数据
    /// </summary>
    public const int COMMAND_GET_RING_RANK = 12;
}
