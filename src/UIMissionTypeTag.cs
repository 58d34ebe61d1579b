/*
 * Drives the badge on one mission tab by counting entries waiting to be claimed. It reads the
 * mission agent's normal list, daily data or achievement data according to tagType. A status of 2
 * counts as claimable. Daily also counts activity thresholds reached but not yet claimed.
 * ActiveNumTip turns the count into the badge text and visibility.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMissionTypeTag : MonoBehaviour
{
    //link information
    public GameObject tag;
    public UILabel activeNum;

    //show information
    public enum TagType
    {
        Normal,
        Daily,
        Achieve,
    }
    public TagType tagType;

    //是否有可以领取的东西
    public void Check()
    {
        switch(tagType)
        {
            case TagType.Normal:
                CheckNormal();
                break;
            case TagType.Daily:
                CheckDaily();
                break;
            case TagType.Achieve:
                CheckAchieve();
                break;
        }
    }

    //通用任务是否可领取
    void CheckNormal()
    {
        int result = 0;
        List<missionData> missionDataList = MainThread.instance.nguiManager.missionAgent.m_missionNormalDataList;
        foreach(missionData taskData in missionDataList)
        {
            if(taskData.status == 2)
            {
                result++;
            }
        }
        ActiveNumTip(result);
    }

    //每日任务是否可领取
    void CheckDaily()
    {
        int result = 0;
        // Daily entries are counted only from summoner level 1 upward. Below that the badge is
        // hidden.
        if ((int)GameData.instance.summoner.level >= 1)
        {
            DailyData dailyData = MainThread.instance.nguiManager.missionAgent.m_dailyData;
            foreach (missionDailyData taskData in dailyData.configDataList)
            {
                if (taskData.status == 2)
                {
                    result++;
                }
            }
            List<int> rewardList = new List<int>();
            rewardList.AddRange(dailyData.livelyRewList);
            // Works on a copy, so removing claimed thresholds leaves the shared dailyConfigDic
            // unchanged.
            Dictionary<float, DailyConfig> dailyConfigDic = new Dictionary<float, DailyConfig>(UIMissionConfigLoad.dailyConfigDic);
            foreach (int each in rewardList)
            {
                // Claimed reward ints are matched against the float keys. A missing key is simply
                // skipped.
                if (dailyConfigDic.ContainsKey(each))
                {
                    dailyConfigDic.Remove(each);
                }
            }
            // Counts thresholds at or below the current activity and stops at the first key above
            // it. For example, with keys 20, 40 and 60, 20 claimed and livelyNum 45, only 40
            // counts.
            foreach (KeyValuePair<float, DailyConfig> each in dailyConfigDic)
            {
                if (each.Key <= dailyData.livelyNum)
                {
                    result++;
                }
                else
                {
                    break;
                }
            }
        }
        ActiveNumTip(result);
    }

    //成就任务是否可领取
    void CheckAchieve()
    {
        int result = 0;
        AchieveData achieveData = MainThread.instance.nguiManager.missionAgent.m_achieveData;
        foreach(KeyValuePair<int,List<MissionAchieveData>> DataLevel in achieveData.achieveDataDic)
        {
            foreach (MissionAchieveData each in DataLevel.Value)
            {
                if (each.status == 2)
                {
                    result++;
                }
            }
        }
        ActiveNumTip(result);
    }

    //显示红点标记
    void ActiveNumTip(int num)
    {
        // Counts 1 to 9 show as the number, 10 or more show "9+", and 0 hides the badge.
        if (num > 0)
        {
            if (num < 10)
            {
                activeNum.text = num.ToString();
            }
            else
            {
                activeNum.text = "9+";
            }
            tag.SetActive(true);
        }
        else
        {
            tag.SetActive(false);
        }
    }
}
