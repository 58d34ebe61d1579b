/// <summary>
/// Mission commands, numbered as MODULE_TASK.
/// </summary>
public enum MissionCmd
{
    // push: the task list at login
    MISSION_LGG_GET_OP = -1,
    // push: a task added or changed
    MISSION_TASK_OP = -2,
    MISSION_GET_REWARD_OP = 1,
    MISSION_DAILY_REFRESH = 4,
    MISSION_LIVELY_REWARD = 12,
}
