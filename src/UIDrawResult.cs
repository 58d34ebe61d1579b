/*
 * Shows the outcome of a draw, either one item with a timed reveal or a ten-item grid, together
 * with the dragon model and the cost of drawing again. UIPanelDraw calls Init once, then one
 * SetData overload per result. Both overloads hide the action buttons and show the camera. The
 * item views call OnPlayAnimationEnd when they finish, which brings the buttons back. OK closes
 * the view and restores the panel; Again repeats the last draw through the drawAgain callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDrawResult : MonoBehaviour
{
	public GameObject backGo;
	public UIButton button_ok;
	public UIButton button_again;
	private MainThread mainthread;
	public UITenDrawItem oneDrawItem;
	public GameObject jb;
	public GameObject zs;
	public UITenDraw tenDraw;
	private Action drawAgain;
	public UILabel label_gold_count;
	public UILabel label_rmb_count;
	public UILabel gold_count;
	public UILabel rmb_count;
	public UILabel itemCost_count;
	public UIClipSprite itemCostImage;
	public UIButton button_addGold;
	public UIButton button_addRmb;
	public UIItemEx buttonEx;

	//释放召唤镜头
	private UIPanelDraw drawPanel;
	public DrawResultCamera drawResultCamera;
	public GameObject drawResultAnchor;
	public UITexture ballTexture;
	
	public UIPanel oneDrawFxPanel;
	private string oneDrawFxName = string.Empty;

	private UISlaveDrawLong.LongType nowLongType;

	public void Init(MainThread thread, Action drawAgain, UIPanelDraw drawPanel)
	{
		this.drawPanel = drawPanel;
		mainthread = thread;
		this.drawAgain = drawAgain;
		tenDraw.Init();
		// Add appends handlers, while the two Set calls below replace any handler already there.
		EventDelegate.Add(button_ok.onClick, OnOkButtonClick);
		EventDelegate.Add(button_again.onClick, OnAgainButtonClick);

		EventDelegate.Set(button_addGold.onClick, OnAddGold);
		EventDelegate.Set(button_addRmb.onClick, OnAddRMB);
	}

	private void OnAddRMB()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW);
	}

	private void OnAddGold()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
	}

	public void SetData(UIPanelDraw.GetItem item, Money price, UISlaveDrawLong.LongType longType)
	{
		nowLongType = longType;
		SetButtonActive(false);
		gameObject.SetActive(true);
		tenDraw.gameObject.SetActive(false);
		drawResultCamera.gameObject.SetActive(true);
		switch (longType)
		{
			case UISlaveDrawLong.LongType.small:
				oneDrawFxName = "fx_ui_baoxiang_zhaohuan";
				// State 0 shows the gold price and state 1 the rmb price; the ten-draw overload
				// also uses state 2 for an item cost.
				buttonEx.SetState(0, true, true);
				gold_count.text = price.GetMainValueForShow().ToString();
				label_gold_count.text = Money.GetGoldShow(GameData.instance.summoner.money.GetById(0), 1000000);
				break;
			case UISlaveDrawLong.LongType.big:
				oneDrawFxName = "fx_ui_baoxiang_zhaohuan_1";
				buttonEx.SetState(1, true, true);
				rmb_count.text = price.GetMainValueForShow().ToString();
				label_rmb_count.text = GameData.instance.summoner.money.GetById(1).ToString();
				break;
		}

		drawResultCamera.playAndShow(longType);
		oneDrawItem.gameObject.SetActive(true);

		oneDrawItem.SetData(item, OnPlayAnimationEnd);
		// The reveal waits for the model animation: 1.4 s for small and 2.6 s for big. The effect
		// follows 0.3 s later, so a small draw shows its effect at 1.7 s.
		float waitTime;
		if (longType == UISlaveDrawLong.LongType.small)
		{
			waitTime = 1.4f;
		}
		else
		{
			waitTime = 2.6f;
		}

		Invoke("OneDrawItemPlay", waitTime);
		
		// Asks the panel for fresh draw data, so its free counts and timers follow this draw.
		drawPanel.RequestPanelDate();
	}

	private void OneDrawItemPlay(){
		
		oneDrawItem.Play();

		// Chains the effect 0.3 s after the item starts playing.
		Invoke("OneDrawItemFx", 0.3f);
	}

	private void OneDrawItemFx(){

		UIHelper.ShowUIEffect(oneDrawFxPanel, oneDrawFxName, false, 1);

	}


	public void SetData(List<UIPanelDraw.GetItem> getItemList, List<UIPanelDraw.GetItem> getItemListOther, Money price, UISlaveDrawLong.LongType longType)
	{
		nowLongType = longType;
		SetButtonActive(false);
		oneDrawItem.gameObject.SetActive(false);
		gameObject.SetActive(true);
		drawResultCamera.gameObject.SetActive(true);
		
		drawResultCamera.playAndShow(longType);


		switch (longType)
		{
			case UISlaveDrawLong.LongType.small:
				buttonEx.SetState(0, true, true);
				gold_count.text = price.GetMainValueForShow().ToString();
				label_gold_count.text = Money.GetGoldShow(GameData.instance.summoner.money.GetById(0), 1000000);
				break;
			case UISlaveDrawLong.LongType.big:
				
				// For big, the item cost set on pub 3 replaces the rmb price when enough of that
				// item is held. With no item configured, the button and labels are left as they
				// were.
				Pub.GetCostItem costItem = Pub.Get(3).costItem;

				if(!string.IsNullOrEmpty(costItem.itemId)){
					string itemId = costItem.itemId;
					int itemHave = UIGetItemNum.GetitemNum(itemId);
					if(itemHave >= costItem.itemNum){
						buttonEx.SetState(2, true, true);


						UIHelper.AutoSetItemIconByID(itemCostImage, itemId, true);
						itemCost_count.text = costItem.itemNum.ToString();
						label_rmb_count.text = GameData.instance.summoner.money.GetById(1).ToString();
					}else{
						buttonEx.SetState(1, true, true);
						rmb_count.text = price.GetMainValueForShow().ToString();
						label_rmb_count.text = GameData.instance.summoner.money.GetById(1).ToString();		
					}
					
				}
							
				break;
		}

		// The grid calls OnPlayAnimationEnd when its animation ends, which restores the buttons.
		tenDraw.SetValue(longType, getItemList,getItemListOther, OnPlayAnimationEnd);
		drawPanel.RequestPanelDate();
	}

	private void OnPlayAnimationEnd()
	{
		SetButtonActive(true);
	}

	/// <summary>
	/// Both currency markers are hidden first, then only the one for nowLongType is shown, and only
	/// when state is true.
	/// </summary>
	private void SetButtonActive(bool state)
	{
		if (state)
		{
			// Showing the buttons lets a paused guide continue.
			UIGuideMgr.ContinueGuide();
		}
		jb.SetActive(false);
		zs.SetActive(false);
		button_again.gameObject.SetActive(state);
		button_ok.gameObject.SetActive(state);
		switch (nowLongType)
		{
			case UISlaveDrawLong.LongType.small:
				jb.SetActive(state);
				break;
			case UISlaveDrawLong.LongType.big:
				zs.SetActive(state);
				break;
		}
	}

	private void OnOkButtonClick()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		// Closing also hides the model and releases its render texture through HideModle.
		gameObject.SetActive(false);
		drawResultCamera.gameObject.SetActive(false);
		//界面显示
		drawPanel.ShowLong();
		drawPanel.HideModle();
	}

	private void OnAgainButtonClick()
	{
		// When ShowEquipIsMax returns true, ToClick and the icon-effect toggle are passed to it as
		// callbacks instead of drawing now.
		if (mainthread.nguiManager.equipInfoAgent.ShowEquipIsMax(ToClick, HideOrActiveIconEffect))
		{
			return;
		}
		else
		{
			ToClick();
		}
	}

	private void ToClick()
	{
		// Clicks are ignored while a guide is playing.
		if (UIGuideMgr.IsGuidePlaying)
		{
			return;
		}
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		if (drawAgain != null)
		{
			drawAgain.Invoke();
			//界面显示
			drawPanel.ShowLong();
		}
	}


	/// <summary>
	/// Flips each cached ten-draw icon's effect between shown and hidden.
	/// </summary>
	private void HideOrActiveIconEffect()
	{
		foreach (UITenDrawItem i in tenDraw.drawItemCacheList)
		{
			UIItemIcon temp = i.itemIcon;

			temp.effectEx.gameObject.SetActive(!temp.effectEx.gameObject.activeSelf);
		}
	}
}
