/*
 * Fills one row of the daily-mission list from a missionDailyData. The row shows the mission name,
 * its activity points, a progress text, an optional preview icon, one reward slot per reward item,
 * and the button or tag that matches the mission status. Init does all of this in one pass. It
 * also stores the event type and the mission data that the go-to and claim buttons use later, so
 * Init must run before either button is clicked. The go-to button hands the jump to
 * UIMissionGoTo.GoTo. The claim button sends the mission id to the server.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMissionDailyData:MonoBehaviour {
    //任务名称
    public UILabel taskName;
    //每日任务活力值
    public UILabel taskActiveNum;
    //当前进度
    public UILabel taskProgress;
    //跳转按钮
    public UIButton button_goto;
    //领取奖励按钮
    public UIButton button_getReward;
    //是否完成任务
    public GameObject doneTag;
    //未完成任务按钮
    public GameObject noDoneTag;
    public UIItemIcon itemIcon;

    /// <summary>
    /// Set in Init and read by GoTo and IsCanGoTo; both buttons depend on Init having run first.
    /// </summary>
    private MissionConfig.EventType eventType;
    private missionDailyData nowTaskData; 
    //奖励物品列表
    public UIMissionRewardData[] rewardData;

    public Vector3 dataFirstPosition;
    public float vertical_x;

    public void Init(missionDailyData taskDailyData) {
        this.nowTaskData = taskDailyData;
        bool isVip = false;
        string taskName = taskDailyData.configData.name;
        // Names starting with "vip:" are VIP missions. When the name also contains 'x', the text
        // before the first 'x' (with "vip:" and "vip" removed) is joined to the player's VIP tag
        // and to the text after that 'x'. For example, "vip:Buy x times" at VIP level 3 shows "Buy
        // vip3 times". Only the first two parts of the split are kept.
        if (taskName.StartsWith("vip:")) { 
            if (taskName.IndexOf('x') != -1) {
                string[] a = taskName.Split('x');
                string s = a[0].Replace("vip:", string.Empty).Replace("vip", string.Empty);
                string vipLv = string.Empty;
                // A player below VIP 1 still sees the vip1 tag.
                if (GameData.instance.summoner.VipLevel > 0) {
                    vipLv = "vip" + GameData.instance.summoner.VipLevel;
                } else {
                    vipLv = "vip1";
                }               
                //是VIP任务
                this.taskName.text = s + vipLv + a[1];
            } else {
                string s = taskName.Replace("vip:", string.Empty);
                this.taskName.text = s;
            }
            // isVip also switches the reward lookup below from the first-hero key to the VIP-level
            // key.
            isVip = true;
            
        } else {
            this.taskName.text = taskDailyData.configData.name;
        }

        
        // The preview icon is chosen by the player's first hero id; with no matching entry the
        // icon is hidden.
        MissionConfig.ShowIcon.ShowStruct showData = taskDailyData.configData.showIcon.GetRewardStruct(GameData.instance.summoner.firstHeroId);
        if (showData != null) {
            itemIcon.Init(showData.itemId, showData.itemNum,false,false,ItemTipsType.ItemSmallTips);
            itemIcon.gameObject.SetActive(true);
        } else {
            itemIcon.gameObject.SetActive(false);
        }

        // -1 marks a mission without activity points; the label then keeps its old text and an
        // error is logged with the mission id.
        if (taskDailyData.configData.livelyNum != -1) {
            taskActiveNum.text = taskDailyData.configData.livelyNum.ToString();
        } else {
            Debuger.LogError("服务端下发的任务不属于每日任务类型,任务ID为:" + taskDailyData.configData.id);
        }
        int maxProgress = taskDailyData.configData.value.num;
        // For example, progress 2 with a target num of 5 shows "2/5".
        taskProgress.text = taskDailyData.progress + "/" + maxProgress;
        
        eventType = taskDailyData.configData.eventType;

        string rewardId = string.Empty;

        MissionConfig.RewardsData.RewardStruct reward = null;
        if (isVip) {
            //vip任务
            string vipLv = string.Empty;
            int vipV = 0;
            // Reward entries are keyed by "vip" plus the level, and level 0 is treated as 1, so
            // the search starts at vip1.
            if (GameData.instance.summoner.VipLevel > 0) {
                vipLv = "vip" + GameData.instance.summoner.VipLevel;
                vipV = GameData.instance.summoner.VipLevel;
            } else {
                vipLv = "vip1";
                vipV = 1;
            }
            bool isOk = false;
            // Walks up from the player's VIP level until a reward entry exists, up to the top VIP
            // level; with no entry up there, reward stays null.
            while (!isOk && vipV <= VipConfig.maxVipLevel) {
                reward = taskDailyData.configData.rewardsData.GetRewardStruct(vipLv, true);
                if (reward != null) {
                    isOk = true;
                } else {
                    vipLv = "vip" + (++vipV);
                }
            }
            
        } else {
            //非vip
            reward = taskDailyData.configData.rewardsData.GetRewardStruct(GameData.instance.summoner.firstHeroId, false);
        }
        if (reward != null) {
            rewardId = reward.rewardId;
        } else {
            // Without a reward entry Init stops here, so the reward slots and the status buttons
            // keep whatever state they had before.
            return;
        }

        RewardData.Reward rewardInfo = null;
        if(!string.IsNullOrEmpty(rewardId))
            rewardInfo = RewardData.GetRewardAutoFillByID(rewardId);

        // Each reward item is packed as "itemId|count" and split again in the next loop.
        List<string> rewardList = new List<string>();

        for (int i = 0; i < rewardInfo.itemsList.Count; i++) {
            rewardList.Add(rewardInfo.itemsList[i].itemId + "|" + rewardInfo.itemsList[i].itemCnt);
        }

        int showRewardNum = 0;
        for (int i = 0; i < rewardList.Count; i++) {
            string[] oneReward = rewardList[i].Split('|');
            rewardData[i].gameObject.SetActive(true);
            // Slot i shows item i, so rewardData needs at least as many slots as the reward has
            // items; the count is parsed as a float and rounded.
            rewardData[i].Init(oneReward[0], Mathf.Round(float.Parse(oneReward[1])), false);
            showRewardNum++;
        }

        // Slots past the item count are hidden so that a reused row shows no leftover rewards.
        for (int i = showRewardNum; i < rewardData.Length; i++) {
            rewardData[i].gameObject.SetActive(false);
        }
        
        // Status 1 shows the go-to button when the event type allows a jump, otherwise the
        // not-done tag. Status 2 shows the claim button, and status 3 shows the done tag. Any
        // other value leaves all four objects as they were.
        switch (taskDailyData.status) {
            case 1:
                //未完成
                if (IsCanGoTo()) {
                    button_goto.gameObject.SetActive(true);
                    // EventDelegate.Set replaces the earlier handlers, so reusing the row does not
                    // stack click callbacks.
                    EventDelegate.Set(button_goto.onClick, GoTo);
                    button_getReward.gameObject.SetActive(false);
                    this.doneTag.SetActive(false);
                    noDoneTag.SetActive(false);
                } else {
                    button_goto.gameObject.SetActive(false);
                    button_getReward.gameObject.SetActive(false);
                    this.doneTag.SetActive(false);
                    noDoneTag.SetActive(true);
                }
               
                break;
            case 2:
                button_getReward.gameObject.SetActive(true);
                EventDelegate.Set(button_getReward.onClick, GetReward);
                button_goto.gameObject.SetActive(false);
                noDoneTag.SetActive(false);
                doneTag.SetActive(false);
                break;
            case 3:
                button_getReward.gameObject.SetActive(false);
                button_goto.gameObject.SetActive(false);
                doneTag.SetActive(true);
                noDoneTag.SetActive(false);
                break;

        }

    }

    private void GoTo() {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // A close callback is queued only when the jump reports success. The callback requests a
        // daily refresh and returns true when UIMissionPanelNew is the only other active panel;
        // otherwise it returns false.
        if (UIMissionGoTo.GoTo(eventType, nowTaskData.configData)) {
            //回到主页并且刷新
            NGUIManager.instance.AddClose(
                p => {
                    List<UIPanelBase> panelList = NGUIManager.instance.GetActivePanelListOther();
                    if (panelList.Count == 1 && (panelList[0] is UIMissionPanelNew)) {
                        Singleton<missionNetMessage>.Instance.SendDailyRefreshRequest(true);
                        return true;
                    } else {
                        return false;
                    }
                }
            );
        }
    }

    private void GetReward() {
        // Sends only the mission id; the row itself is not changed here.
        Singleton<missionNetMessage>.Instance.SendGetReward(nowTaskData.configData.id);
    }

    private bool IsCanGoTo() {
        return IsCanGoToType.IsCanGoTo(eventType);
    }
}
