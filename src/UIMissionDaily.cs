/*
 * Daily mission tab: lists the day's tasks sorted by status and order, shows the activity points,
 * and draws a segmented progress bar with one reward node per activity threshold. Awake converts
 * the node sprites' positions into fill fractions of the bar. Init fills the bar up to the current
 * points and marks each node as not reached, claimable or claimed. OnEnable and Refresh both
 * rebuild everything through Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMissionDaily : MonoBehaviour
{
    public static UIMissionDaily instance;
    public UILabel vitality;
    public UILabel refreshTime;
    public UIMissionDailyData missionDailyData;
    public float vertical_y;
    public UnityEngine.Transform jinduFirstPosition;
    public UISprite progress;
    public UIMissionDailyReward[] dailyReward;

    public UIMissionPanelNew myPanel;
    public UIScrollView detailView;

    /// <summary>
    /// Thresholds read from the daily config in Init. They are expected in ascending order, since
    /// the fill loop stops at the first one above the current points.
    /// </summary>
    private float[] nodeNum = new float[5];
    /// <summary>
    /// Fill fraction of the gap before each node: for node 0, from the bar start to the node; for
    /// later nodes, from the end of the previous node's sprite to this node.
    /// </summary>
    private float[] fillAmountList = new float[5];
    /// <summary>
    /// Width of one node sprite as a fraction of the bar width; it is added when a node is passed,
    /// so the bar covers the node itself.
    /// </summary>
    private float verFillAmount;

    private List<UIMissionDailyData> missionDailyDataList = new List<UIMissionDailyData>();

    public GameObject allDoneTip;

    void Awake()
    {
        instance = this;
        missionDailyDataList.Add(missionDailyData);
        verFillAmount = dailyReward[0].GetComponent<UISprite>().width / (float)progress.width;

        // Example: a bar 500 wide, start x 0, and node sprites 20 wide at x 100 and 200 give
        // verFillAmount 0.04, fillAmountList[0] = 0.2 and fillAmountList[1] = 0.4 - (0.2 + 0.04) =
        // 0.16. dailyReward needs at least five entries.
        for (int i = 0; i < fillAmountList.Length; i++)
        {
            if (i == 0)
            {
                fillAmountList[i] = (dailyReward[i].transform.localPosition.x - jinduFirstPosition.localPosition.x) / progress.width;
            }
            else
            {
                float nodePos = (dailyReward[i].transform.localPosition.x - jinduFirstPosition.localPosition.x) / progress.width;
                float prevNodeEnd = ((dailyReward[i - 1].transform.localPosition.x - jinduFirstPosition.localPosition.x) / progress.width) + verFillAmount;
                fillAmountList[i] = nodePos - prevNodeEnd;
            }
        }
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
        DailyData dailyData = MainThread.instance.nguiManager.missionAgent.m_dailyData;
        vitality.text = dailyData.livelyNum.ToString();
        refreshTime.text = "04:00";

        List<missionDailyData> dataList = dailyData.configDataList;
        if (dataList.Count > 0)
        {
            allDoneTip.SetActive(false);
        }
        else
        {
            allDoneTip.SetActive(true);
        }

        // SortList returns the same list it received, so the agent's configDataList is reordered
        // in place.
        dataList = SortList(dataList);
        int ix = 0;
        foreach (missionDailyData data in dataList)
        {
            if (ix < missionDailyDataList.Count)
            {
                missionDailyDataList[ix].Init(data);

                if (!missionDailyDataList[ix].gameObject.activeSelf)
                {
                    missionDailyDataList[ix].gameObject.SetActive(true);
                }
            }
            else
            {
                GameObject curGo = Object.Instantiate(missionDailyData.gameObject) as GameObject;
                curGo.transform.parent = missionDailyData.transform.parent;
                curGo.transform.localScale = UnityEngine.Vector3.one;
                curGo.transform.localPosition = missionDailyData.transform.localPosition;
                curGo.GetComponent<UIMissionDailyData>().Init(data);
                // Clones stack downward from the template: row ix sits ix * vertical_y below it,
                // with the template as row 0.
                curGo.transform.localPosition = new UnityEngine.Vector3(
                    missionDailyData.transform.localPosition.x,
                    missionDailyData.transform.localPosition.y - ix * vertical_y,
                    missionDailyData.transform.localPosition.z);
                missionDailyDataList.Add(curGo.GetComponent<UIMissionDailyData>());
                if (!curGo.activeSelf)
                {
                    curGo.SetActive(true);
                }
            }
            ix++;
        }
        for (int k = ix; k < missionDailyDataList.Count; k++)
        {
            missionDailyDataList[k].gameObject.SetActive(false);
        }

        int nodeIndex = 0;
        // Each config entry fills the next node in enumeration order. There must be no more
        // entries than the five slots in nodeNum and dailyReward.
        foreach (KeyValuePair<float, DailyConfig> data in UIMissionConfigLoad.dailyConfigDic)
        {
            dailyReward[nodeIndex].Init(data.Value.liveNum, data.Value.rewardId);
            nodeNum[nodeIndex] = data.Key;
            nodeIndex++;
        }
        for (int i = 0; i < nodeNum.Length; i++)
        {
            dailyReward[i].SetDailyNum(nodeNum[i]);
        }

        int j = 0;
        bool isY = true;
        progress.fillAmount = 0;

        // Reached nodes add their gap plus their own width and are marked 1, or 2 when
        // livelyRewList already contains their threshold. The first unreached node adds the
        // reached share of its gap, is marked 0 and ends the loop. With the fractions above,
        // thresholds 20 and 40 and 30 points: 0.24, then (30 - 20) / (40 - 20) * 0.16 = 0.08,
        // total 0.32.
        for (int i = 0; i < nodeNum.Length; i++)
        {
            if (dailyData.livelyNum < nodeNum[i])
            {
                if (i == 0)
                {
                    progress.fillAmount += ((float)dailyData.livelyNum / (float)nodeNum[i]) * fillAmountList[i];
                }
                else
                {
                    float threefenzhiEr = ((float)dailyData.livelyNum - (float)nodeNum[i - 1]) / ((float)nodeNum[i] - (float)nodeNum[i - 1]);
                    progress.fillAmount += threefenzhiEr * fillAmountList[i];
                }
                dailyReward[i].SetState(0);
                j = i;
                isY = false;
                break;
            }
            else
            {
                progress.fillAmount += fillAmountList[i] + verFillAmount;
                bool isGot = false;
                for (int j1 = 0; j1 < dailyData.livelyRewList.Count; j1++)
                {
                    if (nodeNum[i] == dailyData.livelyRewList[j1])
                    {
                        isGot = true;
                        break;
                    }
                }
                if (isGot)
                {
                    dailyReward[i].SetState(2);
                }
                else
                {
                    dailyReward[i].SetState(1);
                }
            }
        }

        // Nodes after the first unreached one are set to state 0. When every threshold is reached,
        // isY stays true and this step is skipped.
        if (!isY)
        {
            for (int i = j + 1; i < dailyReward.Length; i++)
            {
                dailyReward[i].SetState(0);
            }
        }

        detailView.ResetPosition();
    }

    private List<missionDailyData> SortList(List<missionDailyData> missionDataList)
    {
        List<missionDailyData> listData = missionDataList;
        listData.Sort(SortMethod);
        return listData;
    }

    /// <summary>
    /// For different statuses: if a is Done, it goes after b when its status value is larger and
    /// before b otherwise; if only b is Done, a goes first; otherwise the higher status value comes
    /// first. For equal statuses, the order is ascending sortIndex when either is nonzero,
    /// otherwise ascending numeric id, e.g. "7" before "12". Ids must parse as integers.
    /// </summary>
    int SortMethod(missionDailyData a, missionDailyData b)
    {
        //已完成的排最后
        if (a.status != b.status)
        {
            if (a.status == MissionConfig.Status.Done)
            {
                if (a.status > b.status)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (b.status == MissionConfig.Status.Done)
                {
                    return -1;
                }
                else
                {
                    if (a.status > b.status)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
        }
        else
        {
            if (a.configData.sortIndex != 0 || b.configData.sortIndex != 0)
            {
                return a.configData.sortIndex - b.configData.sortIndex;
            }
            else
            {
                return int.Parse(a.configData.id) - int.Parse(b.configData.id);
            }
        }
    }
}
