/*
 * Builds the normal-mission list from the mission agent's data, sorted for display. Each call to
 * Init reuses existing UIMissionNormalData rows in list order, clones the hidden template for any
 * extra entries, and hides the rows left over. OnEnable and Refresh both rerun Init. The panel
 * uses Refresh after rewards change. The two GetFirst methods search those same rows to find the
 * first go or reward button that is showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMissionNormal : MonoBehaviour
{
    //static information
    public static UIMissionNormal instance;
    /// <summary>
    /// Row components kept between calls, in creation order. Index i always maps to the object
    /// named with i in three digits and placed at slot i.
    /// </summary>
    private List<UIMissionNormalData> missionNormalDataList = new List<UIMissionNormalData>();

    //show information
    public UIMissionNormalData missionNormalData;
    /// <summary>
    /// Vertical spacing between rows. Row i sits this many units times i below
    /// firstNormalDataPosition.
    /// </summary>
    public float vertical_y;

    //link information
    public UIMissionPanelNew myPanel;
    public UIScrollView detailView;
    public Vector3 firstNormalDataPosition;
    public GameObject allDoneTip;

    void OnDestroy()
    {
        instance = null;
    }

    void OnEnable()
    {
        Init();
    }

    public void Refresh()
    {
        Init();
    }

    public void Init()
    {
        // Without a panel link Init returns here, and the scroll view is not reset.
        if (myPanel != null)
        {
            int i = 0;
            List<missionData> missionDataList = MainThread.instance.nguiManager.missionAgent.m_missionNormalDataList;
            // The all-done tip shows only when the agent has no normal missions at all.
            if (missionDataList.Count > 0)
            {
                allDoneTip.SetActive(false);
            }
            else
            {
                allDoneTip.SetActive(true);
            }
            // SortList sorts the agent's list itself rather than a copy, so later readers of
            // m_missionNormalDataList see this order too.
            missionDataList = SortList(missionDataList);
            foreach (missionData taskData in missionDataList)
            {
                if (i < missionNormalDataList.Count)
                {
                    missionNormalDataList[i].Init(taskData);
                    // Names are zero-padded to three digits, so row 7 becomes "007" and names sort
                    // in the same order as the list.
                    missionNormalDataList[i].gameObject.name = string.Format("{0:D3}", i);
                    if (!missionNormalDataList[i].gameObject.activeSelf)
                    {
                        missionNormalDataList[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    // More missions than rows, so a new row is cloned from the template, parented
                    // under the scroll view, then initialised.
                    GameObject tmpObj = Instantiate(missionNormalData.gameObject) as GameObject;
                    tmpObj.name = string.Format("{0:D3}", i);
                    tmpObj.SetActive(true);
                    tmpObj.transform.parent = detailView.transform;
                    tmpObj.transform.localScale = Vector3.one;
                    tmpObj.transform.localPosition = Vector3.zero;
                    tmpObj.GetComponent<UIMissionNormalData>().Init(taskData);
                    // Position follows the index. With firstNormalDataPosition.y = 0 and
                    // vertical_y = 120, row 3 lands at y = -360.
                    tmpObj.transform.localPosition = new Vector3(firstNormalDataPosition.x, firstNormalDataPosition.y - i * vertical_y, firstNormalDataPosition.z);
                    missionNormalDataList.Add(tmpObj.GetComponent<UIMissionNormalData>());
                    if(!tmpObj.activeSelf)
                    {
                        tmpObj.SetActive(true);
                    }
                }
                i++;
            }
            // Rows past the last mission are hidden, not destroyed, so they can be reused if the
            // list grows again.
            for (int k = i; k < missionNormalDataList.Count; k++)
            {
                if (missionNormalDataList[k].gameObject.activeSelf)
                {
                    missionNormalDataList[k].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            return;
        }
        // Puts the scroll view back at its start after the rows change.
        detailView.ResetPosition();
    }

    //排序
    List<missionData> SortList(List<missionData> missionDataList)
    {
        // Same list reference as the argument, not a copy.
        List<missionData> tmpArray = missionDataList;
        tmpArray.Sort(new System.Comparison<missionData>(SortMethod));
        return tmpArray;
    }
    //排序方式，
    int SortMethod(missionData a, missionData b)
    {
        // Sorts by mission type ascending as an int, then higher status first, then numeric id
        // ascending.
        if ((int)a.configData.missionType != (int)b.configData.missionType)
        {
            if ((int)a.configData.missionType > (int)b.configData.missionType)
                return 1;
            else
                return -1;
        }else if(a.status != b.status)
        {
            // A status of 2 ranks before 1 because the higher status comes first.
            if (a.status > b.status)
                return -1;
            else
                return 1;
        }
        else
        {
            // Ids are compared as numbers, not strings. "7" against "12" gives 7 - 12 = -5, so "7"
            // comes first. A non-numeric id throws in int.Parse.
            return int.Parse(a.configData.id) - int.Parse(b.configData.id);
        }
    }

    void Awake()
    {
        instance = this;
        // Hides the template so that only clones appear in the list.
        missionNormalData.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the first active go button in list order on a visible row, and null when none is
    /// active.
    /// </summary>
    public GameObject GetFirstItemBtn()
    {
        GameObject retObj = null;
        // Hidden rows are skipped, so leftover rows from a longer earlier list are never returned.
        foreach (UIMissionNormalData each in missionNormalDataList)
        {
            if(each.gameObject.activeSelf && each.button_go.gameObject.activeSelf)
            {
                retObj = each.button_go.gameObject;
                break;
            }
        }
        if(retObj == null)
        {
            Debuger.LogError("任务面板获取不到第一个前往任务");
        }
        return retObj;
    }

    /// <summary>
    /// As with the go button, this returns the first active reward button on a visible row, or null.
    /// </summary>
    public GameObject GetFirstGetRewardBtn()
    {
        GameObject retObj = null;
        foreach (UIMissionNormalData each in missionNormalDataList)
        {
            if(each.gameObject.activeSelf && each.button_getReward.gameObject.activeSelf)
            {
                retObj = each.button_getReward.gameObject;;
                break;
            }
        }
        if (retObj == null)
        {
            Debuger.LogError("任务面板获取不到第一个奖励任务");
        }
        return retObj;
    }
}
