/*
 * Drives one activity-point reward chest on the daily-mission panel. Init stores the point
 * threshold and reward id and wires the click, and SetState records the state and passes it to the
 * state control. A click in state 1 asks the server for the daily reward of that threshold. Any
 * other state opens the reward preview panel with the reward id and a title.
 */
using UnityEngine;

public class UIMissionDailyReward:MonoBehaviour {    
    //奖励物品
    public UISprite image;
    public UIButton button_image;
    public UILabel tag;
    public UIItemEx stateControl;

    public UILabel dailyNumText;

    private int nowState;

    private float nowLiveNum;
    private string nowRewardId;

    private GameObject effectObj;

    public void Init(float liveNum, string rewardId) {
        this.nowLiveNum = liveNum;
        this.nowRewardId = rewardId;

        EventDelegate.Set(button_image.onClick, GetEvent);
    }

    public void SetState(int state) {
        this.nowState = state;
        stateControl.SetState(nowState);
    }
    
    public void SetDailyNum(float dailyNum) {
        dailyNumText.text = dailyNum.ToString();
    }
    
	/// <summary>
	/// Only stores the object; the next click on the chest destroys it before handling the click.
	/// </summary>
	private void GetEffectObj(GameObject go) {
        this.effectObj = go;
    }

    private void GetEvent() {
        if (effectObj != null) {
            Destroy(effectObj);
            effectObj = null;
        }

        if (nowState == 1) {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_open);
            Singleton<missionNetMessage>.Instance.SendGetDailyReward(this.nowLiveNum);
        } else {
            //跳出物品奖励提示框
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            string[] rewardInfoArr = { nowRewardId, StrUtil.GetStr("每日任务奖励") };

            MainThread.instance.nguiManager.ShowPanel(
                UIPanelName.GetPanelName(
                    UIPanelName.PanelNameType.PANEL_VIEW_REWARD
            ), rewardInfoArr, false);
        }
    }
}
