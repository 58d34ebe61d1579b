/*
 * Keeps the entry data list and returns the first entry with the requested boss type, or null when
 * none matches.
 */
using System.Collections.Generic;

public class UIWarStudioData
{
    /// <summary>
    /// 活动item数据;
    /// </summary>
    public List<UIWarStudioBossItemData> activityItemDatas = new List<UIWarStudioBossItemData>();

    /// <summary>
    /// 根据boss类型，获取当前数据
    /// </summary>
    public UIWarStudioBossItemData GetActivityItemData(WarStudioBossType type)
    {
        for (int i = 0; i < activityItemDatas.Count; ++i)
        {
            if (activityItemDatas[i].bossType == type)
            {
                return activityItemDatas[i];
            }
        }

        return null;
    }
}
