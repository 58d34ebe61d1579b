/*
 * Defines four fail-screen hints (skill, rune, stage, slave) and the level-banded table that
 * decides which hint kinds a fail screen offers. The hero-based hints scan battle role slots 0 to
 * 2 and remember the first slot that meets their condition in IsNeedShow. Show then opens the hero
 * info panel with a leading mode string and that slot index, so Init, IsNeedShow and Show are
 * meant to run in that order. FailMessageConfig.Init loads CSV rows into the static cfgs list and
 * derives each row's level range from the next row's start. GetByLevel then returns the band that
 * contains a level.
 */
using Csv;
using System.Collections.Generic;

public class SkillFailMsg : FailMsg
{
    /// <summary>
    /// Battle slot (0 to 2) found by the last IsNeedShow call and passed on by Show; Init resets it
    /// to 0.
    /// </summary>
    private int mHeroIdx;

    public SkillFailMsg()
    {
    }

    public override enFailMessage MsgType()
    {
        return enFailMessage.skill;
    }

    public override void Init()
    {
        mHeroIdx = 0;
    }

    public override bool IsNeedShow()
    {
        SummonerDataMe summoner = GameData.instance.summoner;
        // Slots are checked in order 0, 1, 2, so the lowest slot with an upgradable skill wins;
        // empty slots are skipped.
        for (int i = 0; i < 3; ++i)
        {
            RoleData data = summoner.GetBattleRoleDataByID(i);
            if (data == null) continue;

            if (data.CanSkillUpgrade())
            {
                mHeroIdx = i;
                return true;
            }
        }
        return false;
    }

    public override void Show()
    {
        // The hero panel receives string parameters: a leading mode value ("1" here, while the
        // stage and slave hints pass "3" and "2") and the remembered slot index.
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "1", mHeroIdx.ToString() }, false);
    }
}


public class RuneFailMsg : FailMsg
{
    public RuneFailMsg()
    {
    }

    public override enFailMessage MsgType()
    {
        return enFailMessage.fuwen;
    }

    public override void Init()
    {
    }

    public override bool IsNeedShow()
    {
        // Shows only when the rune module is open and the rune data raises its hint flag; the &&
        // skips the flag check while the module is closed.
        return SystemManager.CheckModuleOpened(SystemManager.SystemEnum.rune)
            && GameData.instance.summoner.runeNewData.GetRuneHintSign();
    }

    public override void Show()
    {
        MainThread.instance.nguiManager.ShowPanel("rune", null, false);
    }
}

public class StageFailMsg : FailMsg
{
    private int mHeroIdx;

    public StageFailMsg()
    {
    }

    public override enFailMessage MsgType()
    {
        return enFailMessage.stage;
    }

    public override void Init()
    {
        mHeroIdx = 0;
    }

    public override bool IsNeedShow()
    {
        SummonerDataMe summoner = GameData.instance.summoner;
        for (int i = 0; i < 3; ++i)
        {
            RoleData data = summoner.GetBattleRoleDataByID(i);
            if (data == null) continue;

            // A slot qualifies when either a stage-up tip or a stage-skill-up tip is due.
            if (data.stageAgent.IsNeedStageUpTip() || data.stageAgent.IsNeedStageSkillUpTip())
            {
                mHeroIdx = i;
                return true;
            }
        }
        return false;
    }

    public override void Show()
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "3", mHeroIdx.ToString() }, false);
    }
}

public class SlaveFailMsg : FailMsg
{
    private int mHeroIdx;

    public SlaveFailMsg()
    {
    }

    public override enFailMessage MsgType()
    {
        return enFailMessage.slave;
    }

    public override void Init()
    {
        mHeroIdx = 0;
    }

    public override bool IsNeedShow()
    {
        // Returns false before scanning any slot while the slave module is closed.
        if (!SystemManager.CheckModuleOpened(SystemManager.SystemEnum.slave)) return false;

        SummonerDataMe summoner = GameData.instance.summoner;
        for (int i = 0; i < 3; ++i)
        {
            RoleData data = summoner.GetBattleRoleDataByID(i);
            if (data == null) continue;

            // The check uses the role's id and its current stage.
            if (SoulAgent.hasSoulChainActivatable(data.roleid, data.stageAgent.m_stage))
            {
                mHeroIdx = i;
                return true;
            }
        }
        return false;
    }

    public override void Show()
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "2", mHeroIdx.ToString() }, false);
    }
}

public class FailMessageConfig
{
    /// <summary>
    /// Inclusive lower bound of the band, read from CSV column 0 (-1 if missing); Init overwrites
    /// the first row's value with int.MinValue.
    /// </summary>
    public int levelStart;
    /// <summary>
    /// Exclusive upper bound, not read from the CSV but set to the next row's levelStart, or
    /// int.MaxValue for the last row.
    /// </summary>
    public int levelEnd;
    /// <summary>
    /// Hint ids from CSV column 2, tried first on the fail screen and shown only when their
    /// IsNeedShow passes.
    /// </summary>
    public List<int> specialMsgs = new List<int>();
    /// <summary>
    /// Hint ids from CSV column 1; its count also caps how many hints the fail screen shows.
    /// </summary>
    public List<int> msgs = new List<int>();

    public FailMessageConfig()
    {
    }

    /// <summary>
    /// Shared table filled by Init. GetByLevel falls back to cfgs[0], so Init must have loaded at
    /// least one row first.
    /// </summary>
    public static List<FailMessageConfig> cfgs = new List<FailMessageConfig>();

    public static void Init()
    {
        cfgs.Clear();
        CsvReader csv = new CsvReader();
        csv.LoadURL("Data/Config/FailMessage.csv", ',', false, true);
        int i = 0;
        {
            int value;
            FailMessageConfig cfg;
            for (int y = 0; y < csv.getYCount(); y++)
            {
                i = 0;
                cfg = new FailMessageConfig();
                cfg.levelStart = csv.getInt(y, i++, -1);
                // Column 1 holds a comma-separated id list; entries that fail int.TryParse are
                // dropped, so "3,5,,7" yields [3, 5, 7].
                string[] l = csv.getStr(y, i++).Split(',');
                foreach (string s in l)
                {
                    if (int.TryParse(s,out value))
                    {
                        cfg.msgs.Add(value);
                    }
                }
                l = csv.getStr(y, i++).Split(',');
                foreach (string s in l)
                {
                    if (int.TryParse(s, out value))
                    {
                        cfg.specialMsgs.Add(value);
                    }
                }

                cfgs.Add(cfg);
            }
        }
        // Turns row starts into half-open bands. For rows starting at 0, 10 and 30, the bands are
        // [int.MinValue, 10), [10, 30) and [30, int.MaxValue), which tile the whole int range when
        // rows are listed in ascending start order.
        for (int y = 0; y < cfgs.Count; ++y)
        {
            if (y == 0)
            {
                cfgs[y].levelStart = int.MinValue;
            }

            if (y == cfgs.Count - 1)
            {
                cfgs[y].levelEnd = int.MaxValue;
            }
            else
            {
                cfgs[y].levelEnd = cfgs[y + 1].levelStart;
            }
        }
    }

    public static FailMessageConfig GetByLevel(int id)
    {
        foreach (FailMessageConfig cfg in cfgs)
        {
            // The end is exclusive, so level 10 in the example above falls in the second band, not
            // the first.
            if (id >= cfg.levelStart && id < cfg.levelEnd)
            {
                return cfg;
            }
        }
        // When no band matches, the error is logged and the first row is used instead; with an
        // empty cfgs, cfgs[0] throws.
        UnityEngine.Debug.LogError("没有找到对应关卡等级:" + id);
        return cfgs[0];
    }
}
