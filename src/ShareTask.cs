
/// <summary>
/// One share task of the share activity: its config id (ShareConfig.taskCfgs), state (also the
/// item's UIItemEx state) and progress text.
/// </summary>
public class ShareTask
{
    public enum enState
    {
        unReach = 0,   //未达成
        share,         //可分享
        getReward,     //可领奖
        hasGet,        //已领取
    }
    public int id;
    public enState state = enState.unReach;
    public string progress = string.Empty;
}
