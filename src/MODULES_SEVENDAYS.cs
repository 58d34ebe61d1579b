//七日活动
public class MODULES_SEVENDAYS
{
    /// <summary>
    /// Push codes here are negative, so only the sign sets them apart from request codes 1 and 2.
    /// </summary>
    public const int PUSH_COMMAND_GET_JOBS_RESULT = -1;//推送，任务状态
    public const int PUSH_COMMAND_JOB_STATUS_CHANGER = -2;//推送，功能开启改变

    public const int COMMAND_GET_JOBS_RESULT = 1;//请求功能开启
    public const int COMMAND_OBTION = 2;//领取奖励
}
