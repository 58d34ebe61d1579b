/*
 * Loads the offline recovery table from CSV into a static dictionary keyed by typeId. It offers
 * lookups by that id, including the reward item list a type shows. Init must run before the agent
 * builds any OfflineRecoveryData, since every lookup goes through this dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 读取OutReturnProcess.csv表
/// </summary>
public class UIOffineRecoveryConfigLoad
{
    //离线回收表  key为唯一标识，可能对应很多不同的show
    public static Dictionary<int, UIOffineRecoveryConfig> offlineRecoveryConfigDic = new Dictionary<int, UIOffineRecoveryConfig>();

    public static void Init()
    {
        offlineRecoveryConfigDic.Clear();

        Csv.CsvReader csvReader = new Csv.CsvReader();
        csvReader.LoadURL("Data/Config/OutReturnProcess.csv", ',', false, true);

        for (int y = 0; y < csvReader.getYCount(); y++)
        {
            int x = 0;

            UIOffineRecoveryConfig uiOfflineRecoveryConfig = new UIOffineRecoveryConfig();
            // The three bare x++ steps skip columns that are not read, so the fields land on
            // columns 0, 2, 4, 6 and 7.
            uiOfflineRecoveryConfig.typeId = csvReader.getInt(y, x++);
            //标题显示
            x++;
            uiOfflineRecoveryConfig.titleName = csvReader.getStr(y, x++);
            //回收道具表id
            x++;
            uiOfflineRecoveryConfig.showRewardId = csvReader.getStr(y, x++);
            //consume 第一个是消耗、第二个是消耗数量
            x++;
            uiOfflineRecoveryConfig.rmbBack = EditItem(csvReader.getStr(y, x++));
            uiOfflineRecoveryConfig.goldBack = EditItem(csvReader.getStr(y, x++));
            
            // A repeated typeId keeps the first row and logs the later one as a duplicate.
            if(!offlineRecoveryConfigDic.ContainsKey(uiOfflineRecoveryConfig.typeId))
            {
                offlineRecoveryConfigDic.Add(uiOfflineRecoveryConfig.typeId, uiOfflineRecoveryConfig);
            }
            else
            {
                Debuger.LogError("OutReturnProcess.csv表type：" + uiOfflineRecoveryConfig.typeId + "重复");
            }
        }
    }

    public static ItemIdAndNum EditItem(string itemStr)
    {
        // Parses id|count. A cell without | yields an empty id and 0, and a count that fails to
        // parse yields 0 with the id kept. An empty id later makes UIOfflineRecoveryData switch
        // that recovery button off.
        string[] data = itemStr.Split('|');
        int itemNum = 0;
        if (data.Length > 1)
        {
            if (!int.TryParse(data[1], out itemNum))
            { }
            return new ItemIdAndNum(data[0], itemNum);
        }
        else
        {
            return new ItemIdAndNum(string.Empty, 0);
        }
    }

    /// <summary>
    /// showReward字段，显示的是一个道具表id，用这个道具表id作为type查询系统内的道具配置表列表
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static List<RewardData.ItemData> GetShowRewardIdList(int id)
    {
        UIOffineRecoveryConfig offlineRecoveryConfig = Get(id);
        if (offlineRecoveryConfig != null)
        {
            // showRewardId is passed to RewardData as a reward id, and that reward's item list is
            // returned. An unknown type logs an error through Get and returns null.
            RewardData.Reward rewardData = RewardData.GetRewardAutoFillByID(offlineRecoveryConfig.showRewardId);
            return rewardData.itemsList;
        }
        return null;
    }

    public static UIOffineRecoveryConfig Get(int id)
    {
        if (offlineRecoveryConfigDic.ContainsKey(id))
        {
            return offlineRecoveryConfigDic[id];
        }
        else
        {
            Debuger.LogError("传入type有误，OutReturnProcess.csv表内不存在type:" + id);
            return null;
        }
    }
}

/// <summary>
/// 读取OutReturnProcess.csv表的类
/// </summary>
public class UIOffineRecoveryConfig
{
    //id唯一标识
    public int typeId;
    
    //一般标题名
    public string titleName;

    //道具回收显示道具显示type id 对应一个列表
    public string showRewardId;

    //钻石回收的消耗, 第一个是消耗，第二个是消耗数量
    public ItemIdAndNum rmbBack;
    //金币回收的消耗, 第一个是消耗，第二个是消耗数量
    public ItemIdAndNum goldBack;
}
