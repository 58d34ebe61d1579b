/*
 * Drives one row of the seven-day reward list. InitData wires the claim, go-to-charge and
 * cannot-claim buttons. SetData stores the row data, shows the title and claim state, and fills up
 * to four reward slots, while SetProgress writes the "claimed/total" text. The click handlers read
 * the stored data, so SetData must run before any button is clicked.
 */
using UnityEngine;

public class UIActivity7DaysItemBar : MonoBehaviour {
	public UILabel itemTitleLabel;
	public UIButton requestButton;
	public UILabel requestLabel;
	public UISprite hasRequestLabel;
	public UILabel textProgress;
	public UISprite requestButtonSprite;
	//不可领取
	public UIButton btnCantGet;
	//前往充值
	public UIButton btnGoCharge;

	public UiLableAndSprite m_lableSprite;
	public UIActivity7DaysItem[] days7Items;

	UIActivity7DaysItemBarData mBarData;
	/// <summary>
	/// Returns the stored claim state, or noneGet while SetData has stored no data yet.
	/// </summary>
	public UIActivityGetState getItemBarData() {   
        if (mBarData != null) {
            return mBarData.getState;
        }
        return UIActivityGetState.noneGet;
    }

	public void InitData(UIActivity7DaysItemBarData itemBarData) {
        if(null == itemBarData) {
			return;
		}
        // Clearing first keeps one handler per button if InitData runs again, so one click sends
        // one request.
        requestButton.onClick.Clear();
        requestButton.onClick.Add(new EventDelegate(RequestReward));
        btnGoCharge.onClick.Clear();
        btnGoCharge.onClick.Add(new EventDelegate(GoToCharge));

		if(btnCantGet != null)
		{
			EventDelegate.Set (btnCantGet.onClick, CantGetReward);
		}
	}

    public void SetData(UIActivity7DaysItemBarData itemBarData) {
		if(null == itemBarData) {
			return;
		}
		// Hides every slot first; the loop below re-shows only the ones that have data.
		InitItems();
		mBarData = itemBarData;
        m_lableSprite.SetLable(itemBarData.itemTitle, 0.5f);		
		SetRequestState(itemBarData);
		int itemCount = itemBarData.itemDatas.Length;
		if(itemCount > 4) 
		{
			Debuger.LogError("七日奖励领取物品与副将数目不对,大于4个！");
		}
		// Slots with data are shown and filled, then the rest up to index 4 are hidden, so
		// days7Items needs at least max(itemCount, 4) entries; 2 rewards show slots 0–1 and hide
		// 2–3.
		int i = 0;
		for(; i < itemCount; i++) 
		{
			UIActivity7DaysItem item = days7Items[i];
			// Points any UIFxClip on the slot at the scroll view's UIPanel; this reads
			// UIActivity7DaysPanel.instance, which the panel's SetData sets before it calls here.
			UIFxClip clip = item.GetComponent<UIFxClip>();
			if(clip)
				clip.mPanel = UIActivity7DaysPanel.instance.days7ScrollView.GetComponent<UIPanel>();
			item.gameObject.SetActive(true);
			UIActivity7DaysItemData itemData = itemBarData.itemDatas[i];
			item.SetData( itemData );
		}
		while(i < 4) 
		{
			days7Items[i++].gameObject.SetActive(false);
		}
	}

    public void SetProgress(int currentGetIndex) {
        // The total is the event's day count; with no data the total is zero and the progress
        // shows "0/0".
        int totalCount = mBarData == null ? 0 : UIActivityManager.Instance.Days7Num();
        // A negative index is shown as 1, then the value is capped at the total; 9 with a total of
        // 7 shows "7/7".
        if (currentGetIndex < 0)
        {
            currentGetIndex = 1;
        }
        currentGetIndex = Mathf.Min(currentGetIndex, totalCount);
        if (textProgress != null)
        {
            textProgress.text = currentGetIndex + "/" + totalCount;
        }
    }

	private void InitItems() {
		foreach(UIActivity7DaysItem item in days7Items) {
			item.gameObject.SetActive(false);
		}
	}
     /// <summary>
    /// 领取七日奖励
    /// </summary>
	private void RequestReward() {
        // The reward request carries 2 for a charge row and 1 for a free row, together with the
        // row's dayIndex.
        int hasChargeVal = 0;
        if (mBarData.isCharge)//充值玩家
        {
            hasChargeVal = 2;
        }
        else
        {
            hasChargeVal = 1;
        }
		MainThread.instance.nguiManager.activityAgent.Request7DaysReward(mBarData.dayIndex, hasChargeVal);
	}

    /// <summary>
    /// 不可领取
    /// </summary>
    private void CantGetReward()
    {
        // Charge rows show a fixed hint; free rows show a text formatted with the row's dayIndex.
        if (mBarData.isCharge) 
        {
            ClientCodeMessage.DefaultHint("seven_charge_hit");
        }
        else
        {
            NGUIManager.instance.hintPanel.ShowHint(ClientCodeMessage.GetText("seven_days_cantgetreward", mBarData.dayIndex), 0);
        }
    }

	public void SetRequestState(UIActivity7DaysItemBarData itemBarData) {
        //不管什么样的状态，都隐藏不可领取和前往充值
        if (btnCantGet != null)
        {
            btnCantGet.gameObject.SetActive(false);
        }
        if (btnGoCharge != null)
        {
            btnGoCharge.gameObject.SetActive(false);
        }
        // Only noneGet turns one of the two extra buttons back on; a state not listed here leaves
        // the claim button as it was.
        switch(itemBarData.getState) {
			case UIActivityGetState.noneGet:
				requestButton.gameObject.SetActive(false);
				hasRequestLabel.gameObject.SetActive(false);
				// A charge row offers go-to-charge only when its dayIndex equals the activity's
				// current day; any other charge row, and every free row, gets the cannot-claim
				// button instead.
				if (itemBarData.isCharge)
				{//充值
					if (itemBarData.dayIndex == UIActivityManager.Instance.activityPanelData.current7DaysIndex) 
					{
						if (btnGoCharge != null)
						{
							btnGoCharge.gameObject.SetActive(true);
						}
					}
					else
					{
						if(btnCantGet != null)
						{
							btnCantGet.gameObject.SetActive(true);
						}
					}
				}
				else
				{//免费
					if(btnCantGet != null)
					{
						btnCantGet.gameObject.SetActive(true);
					}
				}
				break;
			case UIActivityGetState.canGet:
				requestButton.gameObject.SetActive(true);
				requestLabel.gameObject.SetActive(true);
				hasRequestLabel.gameObject.SetActive(false);
				requestButtonSprite.enabled = true;
				requestButton.isEnabled = true;
				break;
			// The button stays in place but disabled with its sprite off, and the claim label is
			// swapped for the already-claimed mark.
			case UIActivityGetState.hasGet:
				requestButton.gameObject.SetActive(true);
				requestLabel.gameObject.SetActive(false);
				hasRequestLabel.gameObject.SetActive(true);
				requestButtonSprite.enabled = false;
				requestButton.isEnabled = false;
				break;
		}
	}

    public void GoToCharge()
    {
        UIPanelBase activePanels1 = NGUIManager.instance.GetPanel("yunying");
        if (activePanels1 != null && activePanels1.gameObject.activeInHierarchy)
        {
            activePanels1.gameObject.SetActive(false);
        }
        MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE);
    }


    public  UIActivity7DaysItemBarData BarData { get { return mBarData; } }
}
public class UIActivity7DaysItemBarData {
     /// <summary>
    /// 7日活动天数  100563  老版本nTimes
    /// </summary>
	public int id;
    /// <summary>
    /// 领取活动天数  100420
    /// </summary>
	public int dayIndex;
    /// <summary>
    /// 领取活动状态  100424
    /// </summary>
	public UIActivityGetState getState;
    /// <summary>
    /// 领取活动奖励名称  100241
    /// </summary>
	public string itemTitle;
    /// <summary>
    /// 是否已经已经领取 100424
    /// </summary>
    public bool hasGet;
	/// <summary>
	/// Defaults to an empty array so bars read Length as 0 and hide every slot when no rewards are
	/// set.
	/// </summary>
	public UIActivity7DaysItemData[] itemDatas = new UIActivity7DaysItemData[0];
    
     /// <summary>
     /// 获取奖励ID  100419
     /// </summary>
    public string rewardId;
    /// <summary>
    /// 是否是充值玩家 100424
    /// </summary>
    public bool isCharge;
}
