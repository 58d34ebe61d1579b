/*
 * Drives one row of the online-time reward list. InitData stores the row data, shows the title,
 * clears the time text, sets the claim state, fills up to four reward slots, and wires the claim
 * button. UpdateTimeLabel later writes the time text, and SetRequestState decides whether that
 * label is visible.
 */
using System;
using UnityEngine;

public class UIActivityOnlineItemBar : MonoBehaviour {
	public UILabel onlineItemBarTitleLabel;
	public UILabel onlineItemBarTimeLabel;
	public UIActivityOnlineItem[] onlineItems;
	public UIButton requestRewardButton;
	public UISprite requestRewardButtonSprite;
	public UILabel requestLabel;
	public UISprite hasRequestLabel;

	UIActivityOnlineItemBarData mBarData;

	public void InitData(UIActivityOnlineItemBarData itemBarData) {
		if(null == itemBarData) {
			Debuger.LogError("UIActivityOnlineItemBarData itemBarData = null");
			return;
		}
		mBarData = itemBarData;
		onlineItemBarTitleLabel.text = itemBarData.onlineItemBarTitle;
		onlineItemBarTimeLabel.text = string.Empty;
		SetRequestState(itemBarData.getState);
		int itemCount = itemBarData.itemDatas.Length;
		// Slots past the data, up to index 4, are hidden below, so onlineItems needs at least
		// max(itemCount, 4) entries.
		if(itemCount > 4) 
		{
			Debuger.LogError("在线奖励领取物品与副将数目不对,大于4个！");
		}
		int i = 0;
		for(; i < itemCount; i++) 
		{
			UIActivityOnlineItem item = onlineItems[i];
			UIFxClip clip = item.GetComponent<UIFxClip>();
			if(clip)
				clip.mPanel = UIActivityOnlinePanel.instance.onlineScrollView.GetComponent<UIPanel>();
			item.gameObject.SetActive(true);
			UIActivityOnlineItemData itemData = itemBarData.itemDatas[i];
			item.SetData( itemData );
		}
		while(i < 4) 
		{
			onlineItems[i++].gameObject.SetActive(false);
		}
		// Clearing first keeps one click handler when InitData runs again.
		requestRewardButton.onClick.Clear();
		requestRewardButton.onClick.Add(new EventDelegate(RequestReward));
	}

	/// <summary>
	/// Only checks for null; the bar keeps the data and view set by InitData.
	/// </summary>
	public void SetData(UIActivityOnlineItemBarData itemBarData) {
		if(null == itemBarData) {
			Debuger.LogError("UIActivityOnlineItemBarData itemBarData = null");
			return;
		}
	}

	void RequestReward() {
		MainThread.instance.nguiManager.activityAgent.RequestOnlineReward();
	}

	public void UpdateTimeLabel(string timeInfo, UIActivityGetState getState) {
		// Only the text changes; whether the label shows depends on the last SetRequestState call,
		// which makes it visible only in cdGet.
		onlineItemBarTimeLabel.text = timeInfo;
	}

	public void SetRequestState(UIActivityGetState getState) {
		switch(getState) {
			case UIActivityGetState.noneGet:
				requestRewardButton.gameObject.SetActive(false);
				onlineItemBarTimeLabel.gameObject.SetActive (false);
				hasRequestLabel.gameObject.SetActive(false);
			break;
			case UIActivityGetState.cdGet:
				// Hides the claim button and shows the time label but leaves the claim label and
				// claimed mark as they were.
				requestRewardButton.gameObject.SetActive (false);
				onlineItemBarTimeLabel.gameObject.SetActive (true);
			break;
			case UIActivityGetState.canGet:
				requestRewardButton.gameObject.SetActive(true);
				requestLabel.gameObject.SetActive(true);
				hasRequestLabel.gameObject.SetActive(false);
				onlineItemBarTimeLabel.gameObject.SetActive(false);
				requestRewardButtonSprite.enabled = true;
				requestRewardButton.isEnabled = true;
				break;
			// The button stays visible but disabled, the claim label is swapped for the claimed
			// mark, and the time label is hidden.
			case UIActivityGetState.hasGet:
				requestRewardButton.gameObject.SetActive(true);
				requestRewardButtonSprite.enabled = false;
				requestRewardButton.isEnabled = false;
				requestLabel.gameObject.SetActive(false);
				hasRequestLabel.gameObject.SetActive(true);
				onlineItemBarTimeLabel.gameObject.SetActive(false);
				break;
		}
	}

	public UIActivityOnlineItemBarData BarData { get { return mBarData; } }
}
public class UIActivityOnlineItemBarData {
	public UIActivityGetState getState;
     /// <summary>
    ///在线时间档位  100563 老版本 nTimes
     /// </summary>
	public int id;
     /// <summary>
    /// 活动标题  100241
     /// </summary>
	public string onlineItemBarTitle;
    /// <summary>
    /// 奖励ID  100419
    /// </summary>
    public string rewardId;
     /// <summary>
    /// 截至领取时间  64
     /// </summary>
    public System.DateTime onlineEndTime;
	/// <summary>
	/// Defaults to an empty array so a row with no rewards hides all four slots.
	/// </summary>
	public UIActivityOnlineItemData[] itemDatas = new UIActivityOnlineItemData[0];
}
