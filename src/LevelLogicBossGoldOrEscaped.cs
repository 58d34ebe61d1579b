/// <summary>
/// 抓逃犯 或者 抓金币
/// </summary>
public class LevelLogicBossGoldOrEscaped : LevelLogicDuplicateNormal
{
    public LevelLogicBossGoldOrEscaped()
        : base()
    {
    }

    public override void OnFinishLoad()
    {
        base.OnFinishLoad();

        // This only logs when no drop config exists for this level id; loading still goes on.
        if (ActivityDropConfig.GetRoleDropData(mRoom.mMapLevelInfo.levelId) == null)
        {
            Debuger.LogError("打金币或抓逃犯没有配置血量百分比，关卡id：" + mRoom.mMapLevelInfo.levelId);
        }
    }

    public override void OnPlayerDead()
    {
        MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("挑战失败!"));
        MainThread.instance.ChangeZhucheng(null);
    }

    /// <summary>
    /// Reviving is disabled, so player death ends the challenge at once through OnPlayerDead.
    /// </summary>
    protected override bool IsCanRevive()
    {
        return false;
    }

    public override void OnWinLost(bool win)
    {
        // Unlike LevelLogicBossBase, a win is reported for any boss type and shows no hint.
        if (win)
        {
            object[] n = (object[])UIWarStudioManager.Instance.activityBossData;
            WarStudioBossType type = (WarStudioBossType)((int)n[0]);
            MainThread.instance.nguiManager.warStudioAgent.SendDifficultyBattleWin((int)n[1], (int)type);
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("挑战失败!"));
            MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3f);
        }
    }

    public override void OnUpdate()
    {
        SetTimeLeftTip();
        // Running out of time counts as a win, not a loss, so surviving the timer is enough.
        if (GetTimeLeft() <= 0)
        {
            // Handle time over
            LevelLogicManage.instance.SetWinLost(true);
            return;
        }
    }
}
