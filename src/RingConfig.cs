/*
 * Loads arena tables from CSV into static lookups and answers score, purchase and medal queries
 * for the panels. Init fills buyCfgs and timeRewardCfgs; gradeCfgs is cleared there and read by
 * the grade and score helpers, which treat a grade's score as the total needed to reach it. Medal
 * counts come from reward contents, matched on medal_id.
 */
using UnityEngine;
using System.Collections.Generic;
using Csv;


public class RingGradeConfig
{
    public int grade;//等级
    public string name;//名称
    public int score;//到达该等级的进度值
    public int scoreWin;//挑战成功
    public string rewardIdWin;
    public int scoreLost;//挑战失败
    public string rewardIdLost;
    public int scoreRingWin;//守擂成功
    public string rewardIdRingWin;
    public int scoreRingLost;//守擂失败
    public string rewardIdRingLost;
    public int scoreNoChallenge;//守擂未被挑战
}
public class RingBuyTimeConfig
{
    public int count;//购买次数
    public int spent;//花费
}
public class RingTimeRewardConfig
{
    public int timeLeft;//时间区间(分钟)
    public string rewardId;//奖励道具ID
}
public class RingConfig
{
    public const string medal_id = "30212";
    public static Dictionary<int, RingGradeConfig> gradeCfgs = new Dictionary<int, RingGradeConfig>();
    public static Dictionary<int, RingBuyTimeConfig> buyCfgs = new Dictionary<int, RingBuyTimeConfig>();
    public static List<RingTimeRewardConfig> timeRewardCfgs = new List<RingTimeRewardConfig>();
    public static void Init()
    {
        gradeCfgs.Clear();
        buyCfgs.Clear();
        int column = 0;
        CsvReader cr = new CsvReader();

        cr.LoadURL("Data/Config/ring/BuyNeedItem.csv", ',');
        for (int j = 0; j < cr.getYCount(); j++)
        {
            column = 0;
            RingBuyTimeConfig cfg = new RingBuyTimeConfig();
            // Rows with no count in the first column are skipped; a later row with the same count
            // replaces an earlier one.
            cfg.count = cr.getInt(j, column++, -1);
            if (cfg.count == -1)
            {
                Debuger.LogError("擂台赛买次数表没有填次数");
                continue;
            }
            // The second column holds two values split by '|', and only the second becomes spent;
            // e.g. a cell X|50 gives 50, while a malformed cell gives 0.
            string[] sArr = cr.getStr(j, column++).Split('|');//货币类型，单价
            if (sArr.Length < 2 || !int.TryParse(sArr[1], out cfg.spent)) cfg.spent = 0;
            buyCfgs[cfg.count] = cfg;
        }
        timeRewardCfgs.Clear();
        cr.LoadURL("Data/Config/ring/OccupyTimeReward.csv", ',');
        // Capacity is sized to the row count and then trimmed to the rows actually kept.
        timeRewardCfgs.Capacity = cr.getYCount();
        for (int j = 0; j < cr.getYCount(); j++)
        {
            column = 0;
            RingTimeRewardConfig cfg = new RingTimeRewardConfig();
            cfg.timeLeft = cr.getInt(j, column++, -1);
            if (cfg.timeLeft == -1)
            {
                Debuger.LogError("擂台赛时间奖励表没有填第一列");
                continue;
            }
            cfg.rewardId = cr.getStr(j, column++);
            // Rows are kept in file order; GetTimeReward and GetMedalByTimeReward expect minutes
            // to rise down the file.
            timeRewardCfgs.Add(cfg);
        }
        timeRewardCfgs.Capacity = timeRewardCfgs.Count;
    }

    public static RingGradeConfig GetGradeCfg(int grade)
    {
        RingGradeConfig cfg;
        if (!gradeCfgs.TryGetValue(grade, out cfg)) return null;
        return cfg;
    }
    /// <summary>
    /// Keyed by purchase ordinal, so the first purchase looks up 1.
    /// </summary>
    public static RingBuyTimeConfig GetBuyTimeCfg(int time)
    {
        RingBuyTimeConfig cfg;
        if (!buyCfgs.TryGetValue(time, out cfg)) return null;
        return cfg;
    }
    /// <summary>
    /// 总分
    /// </summary>
    /// <param name="grade"></param>
    /// <returns></returns>
    public static int GetScore(int grade)
    {
        // Returns the cumulative score needed to reach grade+1, or 0 when that grade has no row;
        // callers pass grade-1 to get the start of the current grade.
        RingGradeConfig cfgNext = GetGradeCfg(grade + 1);
        if (cfgNext == null) return 0;
        return cfgNext.score;
    }
    /// <summary>
    /// 当级所需分数
    /// </summary>
    /// <param name="grade"></param>
    /// <returns></returns>
    public static int GetScoreNeed(int grade)
    {
        // Width of the current grade's band; e.g. grade 1 at 100 and grade 2 at 250 gives 150, and
        // the top grade gives 0, which the panels show as full.
        RingGradeConfig cfgCurrent = GetGradeCfg(grade);
        RingGradeConfig cfgNext = GetGradeCfg(grade + 1);
        if (cfgNext == null) return 0;
        return cfgNext.score - cfgCurrent.score;
    }
    public static int GetMedalNum(string rewardId)
    {
        RewardData.Reward reward = RewardData.GetRewardAutoFillByID(rewardId);
        if (reward == null) return 0;
        int medalCount = 0;
        // Sums the counts of every reward item equal to medal_id; an unknown reward gives 0.
        foreach (var item in reward.itemsList)
        {
            if (item.itemId == medal_id) medalCount += item.itemCnt;
        }
        return medalCount;
    }
    public static string GetTimeReward(int time)
    {
        // Scans from the last row back and takes the first whose minutes are at most time; e.g.
        // rows 30, 60, 120 and time 90 pick the 60 row, while time 10 matches nothing.
        for (int i = timeRewardCfgs.Count - 1; i >= 0; i--)
        {
            if (time >= timeRewardCfgs[i].timeLeft)
            {
                return timeRewardCfgs[i].rewardId;
            }
        }
        return string.Empty;
    }
    public static int GetMedalByTimeReward(int time)
    {
        // Same scan as GetTimeReward, turned into a medal count.
        for (int i = timeRewardCfgs.Count - 1; i >= 0; i--)
        {
            if (time >= timeRewardCfgs[i].timeLeft)
            {
                return GetMedalNum(timeRewardCfgs[i].rewardId);
            }
        }
        return 0;
    }
    public static int[] GetGradeScore()
    {
        if (gradeCfgs.Count == 0) return null;
        // Entry i-1 holds grade i's score, read from keys 1 to Count-1; e.g. grades 0, 1, 2 with
        // scores 0, 100, 250 give [100, 250].
        var datas = new int[gradeCfgs.Count - 1];//为了方便，写死第一个等级为0，所以需要减一
        for (int i = 1; i < gradeCfgs.Count; i++)
        {
            datas[i - 1] = gradeCfgs[i].score;
        }
        return datas;
    }
}
