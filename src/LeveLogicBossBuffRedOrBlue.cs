// 红蓝打boss
public class LeveLogicBossBuffRedOrBlue : LevelLogicDuplicateNormal
{
    public LeveLogicBossBuffRedOrBlue()
        : base()
    {
    }

    /// <summary>
    /// Death ends the challenge at once with a failure hint, then ChangeZhucheng.
    /// </summary>
    public override void OnPlayerDead()
    {
        MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("挑战失败!"));
        MainThread.instance.ChangeZhucheng(null);
    }

    protected override bool IsCanRevive()
    {
        return false;
    }

    /// <summary>
    /// This is empty, so a win or loss triggers no reward request or hint here.
    /// </summary>
    public override void OnWinLost(bool win)
    {
    }
}
