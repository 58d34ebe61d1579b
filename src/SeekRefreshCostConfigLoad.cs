/*
 * Loads the per-refresh cost table for 探险寻宝, where each row maps a refresh ordinal to a price id.
 * Init also derives maxTime and maxFreeTime. UIAdventurePanel uses these to clamp the ordinal it
 * prices and to show how many free refreshes remain.
 */
using Csv;
using System.Collections.Generic;
using UnityEngine;

public class SeekRefreshCostConfigLoad
{
    public static Dictionary<int, SeekRefreshCostConfig> seekRefreshCostDic = new Dictionary<int, SeekRefreshCostConfig>();
    public static int maxTime;
    public static int maxFreeTime;
    public static void Init()
    {
        maxFreeTime = 0;
        seekRefreshCostDic.Clear();
        CsvReader csvReader = new CsvReader();

        csvReader.LoadURL("Data/Config/xunbao/SeekRefreshCost.csv", ',', false, true);

        for (int y = 0; y < csvReader.getYCount(); y++)
        {
            int x_temp = 0;
            {
                SeekRefreshCostConfig temp = new SeekRefreshCostConfig();
                temp.time = csvReader.getInt(y, x_temp++);
                temp.consumeId = csvReader.getStr(y, x_temp++);
                seekRefreshCostDic.Add(temp.time, temp);
                if (y == csvReader.getYCount() - 1)
                {
                    // maxTime takes the ordinal of the last row, which is the largest only when
                    // rows are in ascending order; an empty table leaves the previous value.
                    maxTime = temp.time;
                }
                if (string.IsNullOrEmpty(temp.consumeId))
                {
                    // Every row with no price id counts as a free refresh, wherever it sits in the
                    // table.
                    maxFreeTime++;
                }
            }

        }

    }

    public static Money GetConsumePriceByTime(int time)
    {
        if (seekRefreshCostDic.ContainsKey(time))
        {
            if (seekRefreshCostDic[time].consumeId != string.Empty)
            {
                return MainThread.instance.itemManager.GetPrice(seekRefreshCostDic[time].consumeId);
            }
            else
            {
                return null;
            }
        }
        else
        {
            // An ordinal not in the table logs an error and also returns null, which
            // InitRefreshButton shows as a free refresh.
            Debuger.LogError("SeekRefreshCost.csv表内不存在次数为" + time + "的数据");
            return null;
        }
    }

    public static int GetFreeTime(int refreshTime)
    {
        // Example: with 3 free rows, refreshTime 1 leaves 2, and refreshTime 5 clamps to 0.
        int lastFreeTime = maxFreeTime - refreshTime;
        if (lastFreeTime < 0)
        {
            lastFreeTime = 0;
        }
        return lastFreeTime;
    }
}

public class SeekRefreshCostConfig
{
    public int time;
    public string consumeId;
}
