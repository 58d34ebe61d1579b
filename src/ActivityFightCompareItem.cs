/*
 * Shows one tier row of the combat-power activity. updateItem displays its description, optional
 * progress, one of three states (claimed mark, claim button, locked button) and its reward icons.
 * One button sends FIGHTREWARD_GET with the tier id; the other only shows a hint.
 */
using System;
using UnityEngine;

public class ActivityFightCompareItem : MonoBehaviour
{
    public UILabel m_lbDesc;
	public  UILabel m_lblMaxCount;
	public	UILabel m_lblType;
    public ItemListTemplate m_itemList;

	public	UIButton	m_btnGet;
    public UILabel m_lblGet;
    public UIButton m_btnCantGet;
    public UILabel m_lblCantGet;
    public UISprite m_spHadGet;

    public UiLableAndSprite m_lableSprite;
    public UIItemExGroup m_itemGroup;


	public FightCompareInfo m_fightInfo;

	bool bInit = false;
    public void init()
    {
		if (bInit)
		{
			return;
		}
		bInit = true;

        // m_btnGet sends the claim request, and m_btnCantGet shows the not-reached hint.
        EventDelegate.Set(m_btnGet.onClick, onClickCantGetReward);
        EventDelegate.Set(m_btnCantGet.onClick, onClickGetReward);

    }

    public void onClickCantGetReward()
    {
        JSONObject jsonConten = new JSONObject();
        jsonConten.put("id", m_fightInfo.id);
        Packet packet = new Packet(NetCmd.FIGHTREWARD_GET, (byte)NetType.BUSI_SERVER, jsonConten);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    public void onClickGetReward()
    {
        MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("未达成领取条件，无法领取"), 0);
    }

    public void updateItem(FightCompareInfo fightInfo)
    {
		init();

		m_fightInfo = fightInfo;

        m_lableSprite.SetLable(m_fightInfo.desc,0.5f);

		// Shows the shared current value over this tier's target, e.g. 3200 and 5000 display as
		// "3200/5000".
		if (m_fightInfo.reachType == 2)
		{
			m_lblMaxCount.gameObject.SetActive(true);
            m_lblMaxCount.text = StrUtil.GetStr("{0}/{1}", OperatingActivitiesAgent.curFightNum, m_fightInfo.fight);
		}
		else
		{
			m_lblMaxCount.gameObject.SetActive(false);
		}

        // All three state views are hidden first, so exactly one is shown below; a claimed tier
        // also hides the progress count.
        m_btnGet.gameObject.SetActive(false);
        m_btnCantGet.gameObject.SetActive(false);
        m_spHadGet.gameObject.SetActive(false);
        
        if(fightInfo.haveReward == true)
        {
            m_spHadGet.gameObject.SetActive(true);
			m_lblMaxCount.gameObject.SetActive(false);
        }
        else if (fightInfo.bCanGet == true)
        {
            m_btnGet.gameObject.SetActive(true);

        }
        else
        {
            m_btnCantGet.gameObject.SetActive(true);
        }

        m_itemGroup.SetGroupItemCount(fightInfo.rewardList.Count);
        for (int i = 0; i < fightInfo.rewardList.Count; i++)
        {
            // Each entry is split on '|' and its first two parts are passed to the icon.
            string[] zu = fightInfo.rewardList[i].Split('|');
            m_itemGroup.GetItem<UIItemIcon>(i).Init(zu[0], zu[1], false, ItemTipsType.ItemSmallTips, false);
        }
    }
}
