/*
 * Provides the base battle logic for the activity boss fights, plus BattleTotalHP, which sums hit
 * points over the boss roles. Reviving is off, and player death leaves the battle at once. On a
 * win, the boss type and a second value are read from the object array in activityBossData.
 */
using System.Collections.Generic;

public class LevelLogicBossBase : LevelLogicBattle
{
    public LevelLogicBossBase()
        : base()
    {        
    }

    protected override bool IsCanRevive()
    {
        return false;
    }

    public override void OnPlayerDead()
    {
        MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("挑战失败!"));
        MainThread.instance.ChangeZhucheng(null);
    }

    public override void OnWinLost(bool win)
    {
        if (win)
        {
            object[] n = (object[])UIWarStudioManager.Instance.activityBossData;
            WarStudioBossType type = (WarStudioBossType)((int)n[0]);
            // Only the three listed boss types report the win and show the success hint; any other
            // type does nothing.
            switch (type)
            {
                case WarStudioBossType.GoldBoss:
                case WarStudioBossType.EscapedBoss:
                case WarStudioBossType.SmallDragonBoss:
                    MainThread.instance.nguiManager.warStudioAgent.SendDifficultyBattleWin((int)n[1], (int)type);
                    MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("挑战成功!"));
                    break;
                default:
                    break;
            }
        }
        else
        {
            // A loss returns after a 3 second wait, while player death leaves at once.
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("挑战失败!"));
            MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3f);
        }
    }

    public override void OnRelease()
    {
        base.OnRelease();
    }

    public BattleTotalHP BossTotalHP()
    {
        // Sums current and maximum hp over every boss role; with no boss roles both stay 0.
        BattleTotalHP battle_tp = new BattleTotalHP();

        List<BaseRole> roles = MainThread.instance.roleManager.GetEditorCreateBossRoles();
        foreach (BaseRole br in roles)
        {
            battle_tp.total_current_hp += br.getHp();
            battle_tp.total_max_hp += br.getMaxHp();
        }

        return battle_tp;
    }
}

public class BattleTotalHP // 战斗总血量
{
    public int total_current_hp;
    public int total_max_hp;
}
