/*
 * Fills one normal-mission row from a missionData. It sets the name, progress, show icon, main or
 * branch tag, and the reward icons, then chooses between a go button and a reward button based on
 * status. Reward icons are kept in a reusable list the same way the parent list keeps its rows.
 * Clicks send the player to the mission target or request the reward. Both click paths share one
 * static timestamp that throttles them.
 */
using UnityEngine;
using System.Collections.Generic;
using CE;

public class UIMissionNormalData : MonoBehaviour
{
    //link information
    public UILabel nameTitle;
    public UILabel rewardTitle;
    public UILabel missionName;
    public UILabel progress;
    public GameObject mainTag;
    public GameObject branchTag;
    public UIButton button_go;
    public UIButton button_getReward;
    public UIMissionRewardData rewardData;
    public GameObject rewardArea;
    /// <summary>
    /// Horizontal spacing between reward icons. Icon i sits i times this amount right of
    /// dataFirstPosition.
    /// </summary>
    public float vertical_x;
    public Vector3 dataFirstPosition;
    public UIItemIcon itemIcon;
    public UIItemEx tagEx;

    //show information
    private MissionConfig.EventType eventType;
    private List<UIMissionRewardData> rewardDataList = new List<UIMissionRewardData>();
    private List<string> nowRewardList = new List<string>();
    private missionData nowTaskData;
    /// <summary>
    /// Static, so it is shared by every row. A click on any row's go or reward button blocks the
    /// others for half a second.
    /// </summary>
    private static float s_timeRecord = 0f;

    public void Init(missionData taskData)
    {
        nowTaskData = taskData;
        missionName.text = taskData.configData.name;
        // Shows progress against the target, for example "3/10".
        progress.text = taskData.progress + "/" + taskData.configData.value.num;
        // Rewards and the show icon are picked by the summoner's firstHeroId.
        string rewardId = taskData.configData.rewardsData.GetRewardStruct(GameData.instance.summoner.firstHeroId, false).rewardId;
        RewardData.Reward rewardStruct = RewardData.GetRewardAutoFillByID(rewardId);
        MissionConfig.ShowIcon.ShowStruct showIcon = taskData.configData.showIcon.GetRewardStruct(GameData.instance.summoner.firstHeroId);
        if (showIcon != null)
        {
            itemIcon.Init(showIcon.itemId, showIcon.itemNum, false, false, ItemTipsType.ItemSmallTips);
            itemIcon.gameObject.SetActive(true);
        }
        else
        {
            itemIcon.gameObject.SetActive(false);
        }
        eventType = taskData.configData.eventType;
        // Other mission types leave tagEx in whatever state a reused row had before.
        switch (taskData.configData.missionType)
        {
            case MissionConfig.MissionType.Main:
                tagEx.SetState(0, true, true);
                break;
            case MissionConfig.MissionType.Branch:
                tagEx.SetState(1, true, true);
                break;
        }
        List<string> tmpRewardList = new List<string>();
        for(int i = 0; i < rewardStruct.itemsList.Count; i++)
        {
            // Each reward is flattened to "id|count" and split again below. Item 1001 with count 5
            // becomes "1001|5", which parses back to "1001" and 5.
            tmpRewardList.Add(rewardStruct.itemsList[i].itemId + "|" + rewardStruct.itemsList[i].itemCnt);
        }
        nowRewardList = tmpRewardList;
        for (int i = 0; i < tmpRewardList.Count; i++)
        {
            string[] tmpReward = tmpRewardList[i].Split('|');
            if (i < rewardDataList.Count)
            {
                rewardDataList[i].Init(tmpReward[0], int.Parse(tmpReward[1]));
                if (!rewardDataList[i].gameObject.activeSelf)
                {
                    rewardDataList[i].gameObject.SetActive(true);
                }
            }
            else
            {
                GameObject tmpObj = Instantiate(rewardData.gameObject) as GameObject;
                tmpObj.transform.parent = rewardData.transform.parent;
                tmpObj.transform.localScale = Vector3.one;
                tmpObj.transform.localPosition = rewardData.transform.localPosition;
                // New reward icons are placed by index. With dataFirstPosition.x = 0 and
                // vertical_x = 60, icon 2 sits at x = 120.
                tmpObj.transform.localPosition = new Vector3(dataFirstPosition.x + i * vertical_x, dataFirstPosition.y, dataFirstPosition.z);
                UIMissionRewardData tmpRewardData = tmpObj.GetComponent<UIMissionRewardData>();
                tmpRewardData.Init(tmpReward[0], int.Parse(tmpReward[1]));
                rewardDataList.Add(tmpRewardData);
                if (!tmpObj.activeSelf)
                {
                    tmpObj.SetActive(true);
                }
            }
        }
        // Reward icons beyond this mission's reward count are hidden for reuse.
        for (int i = tmpRewardList.Count; i < rewardDataList.Count; i++)
        {
            if (rewardDataList[i].gameObject.activeSelf)
            {
                rewardDataList[i].gameObject.SetActive(false);
            }
        }
        // Status 1 shows the go button only when the event type can be navigated to. Status 2
        // shows the reward button. Any other status leaves both buttons as a reused row had them.
        switch (taskData.status)
        {
            case 1:
                if (IsCanGoTo())
                {
                    if (!button_go.gameObject.activeSelf)
                    {
                        button_go.gameObject.SetActive(true);
                    }
                    if (button_getReward.gameObject.activeSelf)
                    {
                        button_getReward.gameObject.SetActive(false);
                    }
                    // EventDelegate.Add appends the handler to the button's click list.
                    EventDelegate.Add(button_go.onClick, GoDo);
                }
                else
                {
                    button_go.gameObject.SetActive(false);
                    button_getReward.gameObject.SetActive(false);
                }
                break;
            case 2:
                if (!button_getReward.gameObject.activeSelf)
                {
                    button_getReward.gameObject.SetActive(true);
                }
                if (button_go.gameObject.activeSelf)
                {
                    button_go.gameObject.SetActive(false);
                }
                EventDelegate.Add(button_getReward.onClick, GetReward);
                break;
        }
    }

    bool IsCanGoTo()
    {
        return IsCanGoToType.IsCanGoTo(eventType);
    }

    void GoDo()
    {
        // Ignores the click if any row's button was pressed less than 0.5 seconds ago in real
        // time. For example, presses at 10.0 and 10.3 act only once.
        if ((Time.realtimeSinceStartup - s_timeRecord) < 0.5f)
        {
            return;
        }
        s_timeRecord = Time.realtimeSinceStartup;

        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // The panel closes only when GoTo reports that navigation happened, reaching the panel
        // through the UIMissionNormal singleton.
        if (UIMissionGoTo.GoTo(eventType, nowTaskData.configData))
        {
            UIMissionNormal.instance.myPanel.ClosePanel();
        }
    }

    void GetReward()
    {
        if ((Time.realtimeSinceStartup - s_timeRecord) < 0.5f)
        {
            return;
        }
        s_timeRecord = Time.realtimeSinceStartup;

        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_open);
        Debuger.LogWarning("请求领取任务奖励id:" + nowTaskData.configData.id);
        // Sends the reward request by mission id. The row itself changes only after the panel
        // refreshes from the reply.
        Singleton<missionNetMessage>.Instance.SendGetReward(nowTaskData.configData.id);
    }
}
