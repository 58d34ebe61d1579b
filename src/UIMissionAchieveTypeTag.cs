/*
 * Badge on an achievement category button that counts that category's achievements in Finish
 * status, read straight from the mission agent's achievement data.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMissionAchieveTypeTag : MonoBehaviour
{
    public enum TagType
    {
        Experience,
        Equip,
        FightSprit,
        Rune,
    }

    public GameObject tag;
    public UILabel tagNum;
    public TagType tagType;

    public void Check()
    {
        switch (tagType)
        {
            case TagType.Experience:
                CheckExperience();
                break;
            case TagType.Equip:
                CheckEquip();
                break;
            case TagType.FightSprit:
                CheckFightSprit();
                break;
            case TagType.Rune:
                CheckRune();
                break;
        }
    }


    void CheckExperience()
    {
        CheckDetail(MissionConfig.AchieveType.Experience);
    }

    void CheckEquip()
    {
        CheckDetail(MissionConfig.AchieveType.Equip);
    }

    void CheckFightSprit()
    {
        CheckDetail(MissionConfig.AchieveType.FightSprit);
    }

    void CheckRune()
    {
        CheckDetail(MissionConfig.AchieveType.Rune);
    }

    /// <summary>
    /// The enum's integer value is the dictionary key, so it must match the keys UIMissionAchieve
    /// uses for the same category. A missing key counts as zero.
    /// </summary>
    void CheckDetail(MissionConfig.AchieveType typeAchieve)
    {
        int type = (int)typeAchieve;
        int doneNum = 0;
        List<MissionAchieveData> dataList = new List<MissionAchieveData>();
        if (MainThread.instance.nguiManager.missionAgent.m_achieveData.achieveDataDic.ContainsKey(type))
        {
            dataList = MainThread.instance.nguiManager.missionAgent.m_achieveData.achieveDataDic[type];
        }
        foreach (MissionAchieveData missionData in dataList)
        {
            if (missionData.status == MissionConfig.Status.Finish)
            {
                doneNum++;
            }
        }
        ActiveNumTip(doneNum);
    }

    /// <summary>
    /// Hides the badge at zero, shows the number from 1 to 9, and shows "9+" from 10 up.
    /// </summary>
    void ActiveNumTip(int num)
    {
        if (num > 0)
        {
            if (num < 10)
            {
                tagNum.text = num.ToString();
            }
            else
            {
                tagNum.text = "9+";
            }
            tag.SetActive(true);
        }
        else
        {
            tag.SetActive(false);
        }
    }
}
