/*
 * Drives one row of the level reward list. InitData stores the row data, shows its title and claim
 * state, fills the reward slots with their decorations, and wires the claim and cannot-claim
 * buttons. SetData and SetProgress later refresh the "level/required" text from the player's
 * current level. Both click handlers use the row's required level.
 */
using UnityEngine;

public class UIActivityLevelItemBar : MonoBehaviour {
	public UILabel levelNeedTitleLabel;
	public UILabel levelProgressInfoLabel;
	public UIButton requestRewardButton;
	public UISprite requestRewardButtonSprite;
	public UILabel requestRewardButtonLabel;
	public UISprite hasRequestRewardButtonLabel;
	public UIButton btnCantGet;
	public UIActivityLevelItem[] levelItems;
	public GameObject[] springList;
	public GameObject[] kuangList;


	UIActivityLevelItemBarData mBarData;

	public void InitData(UIActivityLevelItemBarData itemBarData) {
		if(null == itemBarData) {
			Debuger.LogError("UIActivityLevelItemBarData itemBarData = null ");
			return;
		}
		mBarData = itemBarData;
		levelNeedTitleLabel.text = itemBarData.levelTitle;
		SetRequestState(itemBarData.getState);
		int itemCount = itemBarData.levelItemDatas.Length;
		UIActivityLevelItem item = null;
		UIActivityLevelItemData itemData = null;

		int i = 0;
		// Slots with data are shown and filled and every remaining slot in levelItems is hidden;
		// this reads UIActivityLevelPanel.instance, which CreateItemBars sets before calling
		// InitData.
		for(; i < itemCount; i++) 
		{
			item = levelItems[i];
			UIFxClip clip = item.GetComponent<UIFxClip>();
			if(clip)
				clip.mPanel = UIActivityLevelPanel.instance.levelScrollView.GetComponent<UIPanel>();
			item.gameObject.SetActive(true);
			itemData = itemBarData.levelItemDatas[i];
			item.SetData(itemData);
		}
		while (i < levelItems.Length) {
			levelItems [i++].gameObject.SetActive (false);
		}
		// Only the slot at itemCount-1 gets its springList object and loses its kuangList one; all
		// others get the reverse, so 3 rewards turn spring 2 on and kuang 2 off. A null springList
		// entry is skipped and its kuangList entry left untouched.
		for (int j = 0; j < springList.Length; j++) {
			if(springList [j] != null)
			{
				if (j == itemCount -1) {
					springList [j].SetActive (true);
					if(kuangList[j] != null)
					{
						kuangList [j].SetActive (false);
					}
				} else {
					springList [j].SetActive (false);
					if(kuangList[j] != null)
					{
						kuangList [j].SetActive (true);
					}
				}
			}
		}

		// Handlers are cleared or replaced, so re-running InitData keeps one handler per button.
		requestRewardButton.onClick.Clear();
		requestRewardButton.onClick.Add(new EventDelegate(RequestAward));
		if(btnCantGet != null)
		{
			EventDelegate.Set (btnCantGet.onClick, CantGetReward);
		}
	}

	public void SetData(UIActivityLevelItemBarData itemBarData) {
		if(null == itemBarData) {
			Debuger.LogError("UIActivityLevelItemBarData itemBarData = null ");
			return;
		}
		mBarData = itemBarData;
        SetProgress();
	}

    public void SetProgress()
    {
        int level = (int)GameData.instance.summoner.level;
        // Shows the player's level, raised to at least 1 and capped at the required level: 0 with
        // 30 required shows "1/30", and 35 shows "30/30".
        level = level <= 0 ? 1 : level;
        level = Mathf.Min(level, mBarData.level);
        levelProgressInfoLabel.text = level + "/" + mBarData.level;
    }
	
	public void ShowRequestAward(bool isShow) {
		requestRewardButton.gameObject.SetActive(isShow);
		requestRewardButton.isEnabled = isShow;
	}

	void RequestAward() {
		MainThread.instance.nguiManager.activityAgent.RequestLevelReward(mBarData.level);
	}
    /// <summary>
    /// 不可领取
    /// </summary>
    private void CantGetReward()
    {
        NGUIManager.instance.hintPanel.ShowHint(ClientCodeMessage.GetText("level_faster_cantgetreward", mBarData.level), 0);
    }
	public void SetRequestState(UIActivityGetState getState) {
		// The cannot-claim button is hidden first and only noneGet shows it again; a state not
		// listed leaves the claim button unchanged.
		if (btnCantGet != null)
		{
			btnCantGet.gameObject.SetActive(false);
		}
		switch(getState) {
			case UIActivityGetState.noneGet:
				requestRewardButton.gameObject.SetActive(false);
				if (btnCantGet != null)
				{
					btnCantGet.gameObject.SetActive(true);
				}
				hasRequestRewardButtonLabel.gameObject.SetActive(false);
				break;
			case UIActivityGetState.canGet:
				requestRewardButton.gameObject.SetActive(true);
				requestRewardButtonLabel.gameObject.SetActive(true);
				hasRequestRewardButtonLabel.gameObject.SetActive(false);
				requestRewardButtonSprite.enabled = true;
				requestRewardButton.isEnabled = true;
				break;
			case UIActivityGetState.hasGet:
				requestRewardButton.gameObject.SetActive(true);
				requestRewardButtonLabel.gameObject.SetActive(false);
				requestRewardButtonSprite.enabled = false;
				requestRewardButton.isEnabled = false;
				hasRequestRewardButtonLabel.gameObject.SetActive(true);
				break;
		}
	}

	public UIActivityLevelItemBarData BarData { get { return mBarData; } }
}
public class UIActivityLevelItemBarData {
    /// <summary>
    /// 升级有礼领取奖励ID  100419
    /// </summary>
    public string rewardId;
    /// <summary>
    /// 升级有礼升阶领取奖励ID100425
    /// </summary>
    public string yearRewardId;
     /// <summary>
    /// 领取状态  100424
     /// </summary>
	public UIActivityGetState getState;
    /// <summary>
    /// 是否已经已经领取 100424
    /// </summary>
    public bool hasGet;

	/// <summary>
	/// 级别序号 100563
	/// </summary>
    public int index;
     /// <summary>
    /// 需要等级    100405
     /// </summary>
	public int level;

	public float levelProgressValue;
     /// <summary>
    /// 活动提示     100241
     /// </summary>
	public string levelTitle;
	public string levelProgress;
	/// <summary>
	/// Defaults to an empty array so an entry with no rewards hides every slot.
	/// </summary>
	public UIActivityLevelItemData[] levelItemDatas = new UIActivityLevelItemData[0];
}
