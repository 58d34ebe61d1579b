/// <summary>
/// One task of the share activity (ShareConfig.taskCfgs).
/// </summary>
public class ShareTaskConfig
{
    public int id;
    public string taskDesc = string.Empty;
    public string rewardId = string.Empty;
    /// <summary>
    /// The picture shared, under Textures/Share/.
    /// </summary>
    public string image = string.Empty;
}
