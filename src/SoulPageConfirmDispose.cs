/*
 * Sub-page for disposing a chosen number of one soul. The count starts at the full owned amount
 * and the player can step it between 1 and that amount; the page previews disposeItemNum times the
 * count and sends the dispose request. When the soul agent reports the result, it plays the reward
 * effect, hides itself and calls the owner's update callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoulPageConfirmDispose : MonoBehaviour
{
	/*
	 * 斗魂分解子页
	 * 
	 */

	public UIButton m_btnIncrease;//增加按钮
	public UIButton m_btnDecrease;//减少按钮
	public UIButton m_btnConfirm;//确定按钮
	public UIButton m_btnCancel;//取消按钮

	public UISprite m_sreItem;//分解品物品
	public UILabel m_lblDisposeNumber;//分解数量
	public UILabel m_lblItemNumber;//物品数量

	private string soulID;
	private int m_nSoulCount;
	private int m_nDisposeCount;

	public delegate void UpdateCallBack();

	private UpdateCallBack m_UpdateCallBack;

	public void init(UpdateCallBack updateCallBack, string soulid)
	{
		m_UpdateCallBack = updateCallBack;

		EventDelegate.Set(m_btnIncrease.onClick,onClickIncrease);

		EventDelegate.Set(m_btnDecrease.onClick, onClickDecrease);

		EventDelegate.Set(m_btnConfirm.onClick, onClickConfirm);

		EventDelegate.Set(m_btnCancel.onClick, onClickCancel);

		// Registers with the soul agent, so the most recent init decides which page handles
		// dispose results.
		NGUIManager.instance.soulAgent.setReceiveDisposeCallBack(onReceiveDispose);

		m_nDisposeCount = 0;

		updatePanel(soulid);
	}

	public void updatePanel(string soulid)
	{
		soulID = soulid;

		SummonerBag.BagInfo bagInfo = GameData.instance.summoner.bag.GetBagInfo(soulID);
		if (bagInfo != null)
		{
			m_nSoulCount = (int)(bagInfo.count);
		}
		else
		{
			m_nSoulCount = 0;
		}

		// Starts at the full owned count. With none owned this is 0, which confirm refuses.
		m_nDisposeCount = m_nSoulCount;

		updateSoulNumber();
	}

	void updateSoulNumber()
	{
		m_lblDisposeNumber.text = m_nDisposeCount.ToString();

		ConfigSoul.SoulOdd soulOdd = ConfigSoul.instance.getSoulOdd(soulID);

		string strSpr = MainThread.instance.itemManager.GetSmallIconByItemId(soulOdd.disposeItemId);
		UIHelper.SetItemIcon(m_sreItem, strSpr);


		// The preview is the per-soul reward times the count: 5 per soul with 3 chosen shows "X
		// 15".
		int nNumber = soulOdd.disposeItemNum * m_nDisposeCount;

		m_lblItemNumber.text = "X " + nNumber.ToString();
	}

	void onClickIncrease()
	{
		if (m_nDisposeCount < m_nSoulCount)
		{
			++m_nDisposeCount;
			updateSoulNumber();
		}
	}

	void onClickDecrease()
	{
		if (m_nDisposeCount > 1)
		{
			--m_nDisposeCount;
			updateSoulNumber();
		}
	}

	void onClickConfirm()
	{
		// The count is checked again against the owned count read at the last updatePanel.
		if (m_nDisposeCount <= 0 || m_nDisposeCount > m_nSoulCount)
		{
			NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("斗魂数量不正确"));
		}
		else
		{
			JSONObject jsondata = new JSONObject();
			jsondata.put("soulId", soulID);
			jsondata.put("num", m_nDisposeCount);
			Packet packet = new Packet(2, (byte)CommandCodeManage.Summoner, jsondata);
			if (MainThread.instance != null)
			{
				MainThread.instance.net.SocketSend(packet);
			}
		}
	}

	void onClickCancel()
	{
		this.gameObject.SetActive(false);
	}

	void onReceiveDispose()
	{
		ConfigSoul.SoulOdd soulOdd = ConfigSoul.instance.getSoulOdd(soulID);
		if (soulOdd != null)
		{
			UIPanelHintEffect.HintType parm = new UIPanelHintEffect.HintType();
			parm.effectPanel = null;
			parm.effectType = UIPanelHintEffect.EffectType.DisposeSoul;
			parm.onCloseCallback = null;

			Dictionary<string, int> dicItem = new Dictionary<string, int>();
			// The reward amount is computed from the current count the same way as the preview.
			dicItem.Add(soulOdd.disposeItemId, soulOdd.disposeItemNum * m_nDisposeCount);

			parm.itemIDAndCount = dicItem;

			UIPanelBase.Show<UIPanelHintEffect>(parm, false);
		}

		this.gameObject.SetActive(false);

		if (m_UpdateCallBack != null)
		{
			m_UpdateCallBack();
		}
	}

}
