/*
 * Drives one day tile in the sign-in grid. Init shows its reward, its claimed state and its VIP
 * double label. A click either opens the item tips or, on the claimable tile, sends the claim
 * through the agent. When the agent reports success, ReceiveResult opens the reward panel and
 * registers DelayEnter as its callback. DelayEnter bumps the shared count, disables claiming and
 * marks this tile as claimed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UISignInRewardData : MonoBehaviour {

	public GameObject background_noNow;
	public GameObject background_yes;
	public GameObject itemGou;
	public UILabel itemExtralText;

	public Transform nowAwake;

	UISignInPanel signInPanel;
    UISignInAgent signInAgent;

	public UIItemIcon itemIcon;

	public enum ItemType{
		ITEM,
		SLAVE,
	}
	public ItemType itemType;
    string itemId;
    private int itemNum;

    private bool isNoNow;
	private string des;
    private int thisVipLevel;

	public System.Action FinishSignGuide;

	public void Init(UISignInPanel signInPanel, UISignInAgent signInAgent, int type, string itemId, int itemNum,bool isNoNow,bool isYes, string des, int vipLevel = 0)
    {
        this.signInPanel = signInPanel;
        this.signInAgent = signInAgent;
		this.itemId = itemId;
		this.isNoNow = isNoNow;
        this.itemNum = itemNum;
		this.des = des;
        thisVipLevel = vipLevel;
        background_yes.SetActive(isYes);
        itemGou.SetActive(isYes);
        // Only the claimable tile shows the nowAwake marker, moved under this tile with a small x
        // offset. Init never hides it.
        if (isNoNow)
        {
            nowAwake.transform.parent = this.transform;
            nowAwake.transform.localPosition = new Vector3(2.5f,0,0 );
            nowAwake.gameObject.SetActive(true);
        }
        // Config types are 1-based: 1 becomes ITEM and 2 becomes SLAVE. Any other value matches no
        // case and leaves the icon and itemType as they were.
        switch ((ItemType)(type - 1))
        {
            case ItemType.ITEM:
                itemIcon.Init(itemId, itemNum, false ,false, ItemTipsType.ItemSmallTips);
                itemIcon.gameObject.SetActive(true);
                itemType = ItemType.ITEM;
                break;
            case ItemType.SLAVE:
                itemIcon.gameObject.SetActive(false);
                itemType = ItemType.SLAVE;
                break;
        }
        // A nonzero VIP level shows the label's parent with "V" plus the level and the double
        // text. The space is added only for English.
        if (vipLevel != 0) {
            if (!itemExtralText.transform.parent.gameObject.activeSelf)
            {
                itemExtralText.transform.parent.gameObject.SetActive(true);
            }
            if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
            {
                itemExtralText.text = "[e3f912]V" + vipLevel + " " + StrUtil.GetStr("[ffffff]双倍");
            }
            else
            {
                itemExtralText.text = "[e3f912]V" + vipLevel + StrUtil.GetStr("[ffffff]双倍");
            }
        }
        else if(itemExtralText.transform.parent.gameObject.activeSelf)
        {
            itemExtralText.transform.parent.gameObject.SetActive(false);
        }
        EventDelegate.Set(transform.GetComponent<UIButton>().onClick, GetNext);
    }
    #region private function
    private void GetNext()
    {
        // On a tile that is not claimable, the item tips open. On the claimable one, the claim
        // request goes out with this tile as the receiver.
        if (!isNoNow)
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            UIItemTipsManager.GetTips(itemId,ItemTipsType.ItemSmallTips);
        }
        else
        {
            signInAgent.sendInfms(this);
        }
    }
    #endregion

    /// 从领取财富返回结果
    public void ReceiveResult(bool vipDouble)
    {
        nowAwake.gameObject.SetActive(false);
        // Doubling changes the stored itemNum, so 50 becomes 100 in the reward entry.
        if(vipDouble)
            itemNum = itemNum*2;

        List<string> itemList = new List<string>();
        // Reward entries are "itemId|count" strings.
        itemList.Add(itemId + "|" + itemNum);

        //获得道具面板显示

        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), itemList);
        // The count and tile updates run from this callback, not here.
        UIGetRewardTip.fun = DelayEnter;

        signInPanel.m_redPoint.gameObject.SetActive(false);
    }
    public void ChangeToGeted()
    {
        background_noNow.SetActive(false);
        background_yes.SetActive(true);
        itemGou.SetActive(true);
        isNoNow = false;
    }

    private void DelayEnter()
    {
        // Bumps the static count shared with the panel, then blocks another claim and relabels the
        // panel. Finally it switches the tile to claimed and fires the guide callback.
        UISignInAgent.loginCount++;
        signInAgent.ableGetPrize = false;
        signInPanel.signInNum.text = StrUtil.GetStr("本月已累积签到[ffe4ae]{0}[ffffff]次", UISignInAgent.loginCount.ToString());
        ChangeToGeted();

        if (FinishSignGuide != null)
        {
            FinishSignGuide();
        }
    }
}
