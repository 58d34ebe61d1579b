using System.Collections.Generic;

/// <summary>
/// The share activity's tasks by id, from Data/Config/ShareTask.csv: id, description, reward id,
/// image, in that order. A row without an id is logged and skipped.
/// </summary>
public static class ShareConfig
{
    public static Dictionary<int, ShareTaskConfig> taskCfgs = new Dictionary<int, ShareTaskConfig>();

    public static void Init()
    {
        taskCfgs.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/ShareTask.csv", ',', false, true);
        for (int y = 0; y < reader.getYCount(); y++)
        {
            int tab = 0;
            ShareTaskConfig cfg = new ShareTaskConfig();
            cfg.id = reader.getInt(y, tab++, -1);
            if (cfg.id == -1)
            {
                Debuger.LogError("ShareTask.csv row:{0} id error!", y);
                continue;
            }
            cfg.taskDesc = reader.getStr(y, tab++);
            cfg.rewardId = reader.getStr(y, tab++);
            cfg.image = reader.getStr(y, tab++);
            taskCfgs[cfg.id] = cfg;
        }
    }
}
