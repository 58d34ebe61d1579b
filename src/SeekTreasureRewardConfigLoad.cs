/*
 * Loads SeekTreasureReward.csv into the static seekTreasureRewardDic. Each row becomes one
 * SeekTreasureRewardConfig keyed by its id, with rewardId, starLevel, weightRate and dropId read
 * from columns 1 to 4.
 */
using Csv;
using System.Collections.Generic;
using UnityEngine;

public class SeekTreasureRewardConfigLoad
{
    public static Dictionary<int, SeekTreasureRewardConfig> seekTreasureRewardDic = new Dictionary<int, SeekTreasureRewardConfig>();
    public static void Init()
    {
        CsvReader csvReader = new CsvReader();

        csvReader.LoadURL("Data/Config/xunbao/SeekTreasureReward.csv", ',', false, true);
        // The dictionary is cleared only after LoadURL returns, so calling Init again replaces the
        // old rows. A repeated id makes Add throw.
        seekTreasureRewardDic.Clear();
        for (int y = 0; y < csvReader.getYCount(); y++)
        {
            int x_temp = 0;
            {
                SeekTreasureRewardConfig temp = new SeekTreasureRewardConfig();
                temp.id = csvReader.getInt(y, x_temp++);
                temp.rewardId = csvReader.getStr(y, x_temp++);
                temp.starLevel = csvReader.getInt(y, x_temp++);
                temp.weightRate = csvReader.getInt(y, x_temp++);
                temp.dropId = csvReader.getStr(y, x_temp++);
                seekTreasureRewardDic.Add(temp.id, temp);
            }

        }


    }
}

public class SeekTreasureRewardConfig
{
    public int id;
    public string rewardId;              //选中的奖励ID
    public int starLevel;
    public int weightRate;                //权重
    public string dropId;                //获得的掉落ID
}
