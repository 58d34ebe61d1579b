public class MODULE_WARSTUDIO
{
    public const int COMMAND_OPEN_WAR_STUDIO_PANEL = 0x05;//打开兵法界面
    public const int COMMAND_OPEN_DIFFICULTY_PANEL = 0x06;//打开难度界面
    public const int COMMAND_SELECT_AND_ENTER_DIFFICULTY_BATTLE_SCENE = 0x07;//选择兵法并进入场景
    public const int COMMAND_DIFFICULTY_WIN = 0x08;//难度关卡胜利
    public const int COMMAND_SEEK_TASK_INFO = 0x09;//获取问道任务信息
    public const int COMMAND_REFRESH_SEEK_TASK = 0x0A;//刷新问道任务
    public const int COMMAND_OBTAIN_SEEK_TASK_REWARD = 0x0B;//领取问道任务奖励

    /// <summary>
    /// Negative push id still gives a distinct key, because GetCMDKey keeps the command in the high
    /// 32 bits and the module in the low byte.
    /// </summary>
    public const int PUSH_SEEK_FINISH = -2;
}
