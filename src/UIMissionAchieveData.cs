/*
 * Fills one achievement row: name, progress, an optional icon, reward widgets, and a go or claim
 * button chosen by the mission status. The icon and reward id are picked from the config by the
 * player's first hero id, and the reward id is expanded through RewardData into "itemId|count"
 * strings. GoDo jumps to the task's target and closes the mission panel when the jump succeeds;
 * GetReward sends a claim request for the task's config id.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMissionAchieveData : MonoBehaviour
{
    public UILabel missionName;
    public UILabel progress;
    public Transform exp;
    public UIButton button_go;
    public UIButton button_getReward;
    public UILabel achieveType;
    public UIItemIcon itemIcon;
    /// <summary>
    /// Spacing and start point used only to place the exp widget at its reward's slot position.
    /// </summary>
    public float vertical_x;
    public UnityEngine.Vector3 dataFirstPosition;

    private MissionConfig.EventType eventType;
    private MissionAchieveData nowTaskData;
    private List<string> nowRewardList = new List<string>();

    public List<UIMissionRewardData> rewardDataList = new List<UIMissionRewardData>();

    public void Init(MissionAchieveData taskData)
    {
        nowTaskData = taskData;
        missionName.text = taskData.configData.name;
        // Shows text such as "3/10" from the current progress and the config's target value.
        progress.text = taskData.progress + "/" + taskData.configData.value.num;

        MissionConfig.ShowIcon.ShowStruct showIcon = taskData.configData.showIcon.GetRewardStruct(GameData.instance.summoner.firstHeroId);
        if (showIcon != null)
        {
            itemIcon.Init(showIcon.itemId, showIcon.itemNum);
            itemIcon.gameObject.SetActive(true);
        }
        else
        {
            itemIcon.gameObject.SetActive(false);
        }

        achieveType.text = taskData.configData.achieveTag;
        string rewardId = taskData.configData.rewardsData.GetRewardStruct(GameData.instance.summoner.firstHeroId).rewardId;
        RewardData.Reward rewardData = RewardData.GetRewardAutoFillByID(rewardId);

        eventType = taskData.configData.eventType;
        List<string> nowRewardList = new List<string>();
        for (int i = 0; i < rewardData.itemsList.Count; i++)
        {
            nowRewardList.Add(rewardData.itemsList[i].itemId + "|" + rewardData.itemsList[i].itemCnt);
        }
        this.nowRewardList = nowRewardList;


        // Every reward widget is hidden first, so a row reused for a task with fewer rewards keeps
        // none of the previous ones.
        exp.gameObject.SetActive(false);
        for (int i = 0; i < rewardDataList.Count; i++)
        {
            if (rewardDataList[i].gameObject.activeSelf)
            {
                rewardDataList[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < nowRewardList.Count; i++)
        {
            string[] nowReward = nowRewardList[i].Split('|');
            // The reward whose id matches the item prototype of type 10 goes to the exp widget:
            // its count becomes the label text and its x is dataFirstPosition.x plus i times
            // vertical_x. Every other reward uses the rewardDataList slot with the same index i.
            if (nowReward[0] == ItemPrototypeLoad.GetItemPrototypeByType(10).id)
            {
                exp.gameObject.SetActive(true);
                exp.transform.FindChild("Label").GetComponent<UILabel>().text = nowReward[1];
                exp.transform.localPosition = new UnityEngine.Vector3(dataFirstPosition.x + i * vertical_x, dataFirstPosition.y, dataFirstPosition.z);
            }
            else
            {
                rewardDataList[i].Init(nowReward[0], int.Parse(nowReward[1]), false);
                if (!rewardDataList[i].gameObject.activeSelf)
                {
                    rewardDataList[i].gameObject.SetActive(true);
                }
            }
        }
        // Open shows the go button only when the event type supports jumping, otherwise neither
        // button. Finish shows the claim button. Any other status leaves both buttons as the
        // previous Init set them.
        switch (taskData.status)
        {
            case MissionConfig.Status.Open:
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

                    // Set replaces earlier handlers, so a reused row never stacks click callbacks;
                    // the same holds for the claim button below.
                    EventDelegate.Set(button_go.onClick, GoDo);
                }
                else
                {
                    button_go.gameObject.SetActive(false);
                    button_getReward.gameObject.SetActive(false);
                }
                break;
            case MissionConfig.Status.Finish:
                if (!button_getReward.gameObject.activeSelf)
                {
                    button_getReward.gameObject.SetActive(true);
                }
                if (button_go.gameObject.activeSelf)
                {
                    button_go.gameObject.SetActive(false);
                }
                EventDelegate.Set(button_getReward.onClick, GetReward);
                break;
        }
    }

    bool IsCanGoTo()
    {
        return IsCanGoToType.IsCanGoTo(eventType);
    }

    void GoDo()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        if (UIMissionGoTo.GoTo(eventType, nowTaskData.configData))
        {
            UIMissionNormal.instance.myPanel.ClosePanel();
        }
    }

    void GetReward()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_open);
        Singleton<missionNetMessage>.Instance.SendGetReward(nowTaskData.configData.id);
    }
}
