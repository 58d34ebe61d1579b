/// <summary>
/// Task command codes. Pushes run from -1 to -4. Requests 1 to 13 are grouped by feature rather
/// than by value, so agency-task codes 5 to 11 appear out of order below.
/// </summary>
public class MODULE_TASK
{
    /// <summary>
    /// 推送任务列表
    /// </summary>
    public const int PUSH_COMMAND_TASK_LIST = -1;
    /// <summary>
    /// 推送任务新增或是修改
    /// </summary>
    public const int PUSH_COMMAND_NEW_OR_MODIFY_TASK = -2;
    /// <summary>
    /// 推送任务完成
    /// </summary>
    public const int PUSH_COMMAND_REWARD_TASK = -3;
    /// <summary>
    /// 推送代理任务完成
    /// </summary>
    public const int PUSH_COMMAND_AGENCY_TASK_FINISH = -4;
    /// <summary>
    /// 获取任务奖励
    /// </summary>
    public const int COMMAND_OBTAIN_REWARD = 1;
    /// <summary>
    /// These two values, 2 and 3, sit between COMMAND_OBTAIN_REWARD (1) and COMMAND_REFRESH (4).
    /// That leaves no gap in the request range 1 to 4.
    /// </summary>
    public const int COMMAND_OBTAIN_REWAD_TAKS = 2;
    public const int COMMAND_OBTAIN_REWAD_TAKS_ALL = 3;
    /// <summary>
    /// 刷新任务
    /// </summary>
    public const int COMMAND_REFRESH = 4;

    //--------------------------------------------
    /// <summary>
    /// 兑换活跃值
    /// </summary>
    public const int COMMAND_CONVERT_LIVELY = 12;
    /// <summary>
    /// 根据任务id获取任务信息
    /// </summary>
    public const int COMMAND_TASK_INFO = 13;

    //--------------------------------------------
    /// <summary>
    /// 领取代理任务结果
    /// </summary>
    public const int COMMAND_ADD_AGENCY_TASK_REWARD = 7;

    /// <summary>
    /// 添加代理任务
    /// </summary>
    public const int COMMAND_ADD_AGENCY_TASK = 8;

    /// <summary>
    /// 刷新好友代理任务列表
    /// </summary>
    public const int COMMAND_REFRESH_AGENCY_TASK = 10;

    /// <summary>
    /// 领取别人的代理任务
    /// </summary>
    public const int COMMAND_OBTAIN_AGENCY_TASK = 6;

    /// <summary>
    /// 他人空间代理任务状态
    /// </summary>
    public const int COMMAND_READ_FRIEND_AGENCY_TASK = 5;

    /// <summary>
    /// 获取悬赏任务
    /// </summary>
    public const int COMMAND_GET_CURRENT_REWARD_TASKS = 9;

    /// <summary>
    /// 获取当前助战邀请信息
    /// </summary>
    public const int COMMAND_GET_CURRENT_HELPINFO = 11;
}
