/*
 * Achievement tab with four category buttons. Each button maps to a category key from 1 to 4;
 * InitData fetches that category's list from the mission agent's achievement data, rebuilds a
 * pooled list of rows and highlights the matching button in exGroup. OnEnable re-reads the data
 * reference and opens the first category. Refresh redraws the current category and updates the
 * four count badges.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMissionAchieve : MonoBehaviour
{
    public UIButton button_Experience;
    public UIButton button_Equip;
    public UIButton button_FightSprit;
    public UIButton button_Rune;

    public UIMissionAchieveTypeTag checkTag_Experience;
    public UIMissionAchieveTypeTag checkTag_Equip;
    public UIMissionAchieveTypeTag checkTag_FightSprit;
    public UIMissionAchieveTypeTag checkTag_Rune;

    public UIScrollView view;
    public UIGrid grid;
    public UIItemExGroup exGroup;
    public UIMissionAchieveData missionAchieveData;
    private List<UIMissionAchieveData> missionAchieveDataList = new List<UIMissionAchieveData>();
    private AchieveData achieveData;

    public GameObject allDoneTip;

    private int nowIndex;

    void Awake()
    {
        // The scene's template row is the first pooled entry, so it is reused for the first item
        // rather than cloned.
        missionAchieveDataList.Add(missionAchieveData);
        EventDelegate.Set(button_Experience.onClick, Experience);
        EventDelegate.Set(button_Equip.onClick, Equip);
        EventDelegate.Set(button_FightSprit.onClick, FightSprit);
        EventDelegate.Set(button_Rune.onClick, Rune);
    }

    void OnEnable()
    {
        // Re-read on every enable, so the tab always uses the agent's current achievement data
        // object.
        achieveData = MainThread.instance.nguiManager.missionAgent.m_achieveData;
        Experience();
        CheckTag();
    }

    void CheckTag()
    {
        checkTag_Experience.Check();
        checkTag_Equip.Check();
        checkTag_FightSprit.Check();
        checkTag_Rune.Check();
    }

    void Experience()
    {
        InitData(1);
    }
    void Equip()
    {
        InitData(2);
    }
    void FightSprit()
    {
        InitData(3);
    }
    void Rune()
    {
        InitData(4);
    }

    /// <summary>
    /// A missing key shows an empty list along with the all-done tip. The button index is type - 1,
    /// so exGroup's items must follow the same category order.
    /// </summary>
    void InitData(int type)
    {
        if (achieveData.achieveDataDic.ContainsKey(type))
        {
            Init(achieveData.achieveDataDic[type]);
        }
        else
        {
            Init(new List<MissionAchieveData>());
        }
        nowIndex = type;
        SetButtonGroupState(type - 1);
    }

    void SetButtonGroupState(int index)
    {
        List<UIItemEx> exList = exGroup.m_itemExList;
        for (int i = 0; i < exList.Count; i++)
        {
            if (i == index)
            {
                exList[i].SetState(1);
            }
            else
            {
                exList[i].SetState(0);
            }
        }
    }

    public void Refresh()
    {
        InitData(nowIndex);
        CheckTag();
    }

    /// <summary>
    /// Reuses rows by position and clones the template for extra items; rows beyond the list are
    /// hidden. Clones are named by index, zero-padded to two digits ("03"). The scroll view is then
    /// reset and grid.Reposition lays the rows out.
    /// </summary>
    public void Init(List<MissionAchieveData> dataList)
    {
        if (dataList.Count > 0)
        {
            allDoneTip.SetActive(false);
        }
        else
        {
            allDoneTip.SetActive(true);
        }

        int ix = 0;
        foreach (MissionAchieveData data in dataList)
        {
            if (ix < missionAchieveDataList.Count)
            {
                missionAchieveDataList[ix].Init(data);

                if (!missionAchieveDataList[ix].gameObject.activeSelf)
                {
                    missionAchieveDataList[ix].gameObject.SetActive(true);
                }
            }
            else
            {
                GameObject curGo = Object.Instantiate(missionAchieveData.gameObject) as GameObject;
                curGo.transform.parent = missionAchieveData.transform.parent;
                curGo.transform.localScale = UnityEngine.Vector3.one;
                curGo.transform.localPosition = UnityEngine.Vector3.zero;
                curGo.name = ix.ToString().PadLeft(2, '0');
                UIMissionAchieveData currData = curGo.GetComponent<UIMissionAchieveData>();
                missionAchieveDataList.Add(currData);
                currData.Init(data);
            }
            ix++;
        }

        for (int i = ix; i < missionAchieveDataList.Count; i++)
        {
            if (missionAchieveDataList[i].gameObject.activeSelf)
            {
                missionAchieveDataList[i].gameObject.SetActive(false);
            }
        }
        view.ResetPosition();
        grid.Reposition();
    }
}
