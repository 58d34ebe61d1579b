/*
 * Shows the detail panel for one soul. It reads a "soulID [showcompose]" parameter, shows how many
 * of the soul are owned and how far the fragments are toward composing it, and lists every soul
 * chain that contains the soul using a pool of companion items. Compose sends a request and waits
 * for the soul agent's callback. Dispose opens the SoulPageConfirmDispose sub-page, which reports
 * back through updateCallback. Either action sets needCallback, so closing the panel refreshes
 * SoulIllustrated and UIPanelSoul, while each UpdatePanel call clears the flag again.
 */
using UnityEngine;
using System.Collections.Generic;
public class SoulInformation : UIPanelBase
{

	/*
	 * 斗魂信息界面
	 * 
	 */

	public UIItemIcon m_SoulIcon;//斗魂图标
	public UILabel m_lblSoulCount;//斗魂数量
	public UILabel m_lblSoulFragmentCount;//碎片数量
	public UIButton m_btnDisposeSoul;//分解按钮
	public UIButton m_btnUnDisposeSoul;//分解按钮
	public UIButton m_btnComposeSoul;//合成按钮
	public UIButton m_btnUnComposeSoul;//合成按钮
	public UIButton m_btnSoulFragmentInformation;//斗魂碎片信息按钮
	public UISprite m_sreSoulFragmentCount;//碎片信息前景
	public UIGrid m_gidGrid;//队友信息
	public UIScrollView m_svScrollView;//滚动视图
	public GameObject m_objFragment;//碎片
	public UIButton m_btnGetSoul;//获取斗魂按钮



	/// <summary>
	/// Sub-page bound once in InitImp with the soul ID known at that point; its confirmed result
	/// comes back through updateCallback.
	/// </summary>
	public SoulPageConfirmDispose m_SoulPageConfirmDispose;//分解页

	/// <summary>
	/// True only when the parameter's second token is exactly "showcompose"; it decides whether
	/// either dispose button appears.
	/// </summary>
	private bool isShowComposeSoul;//是否显示合成情况
	private string soulID;


	public SoulCompanionItem m_itemTemplate;//蛋魂伴侣item

	/// <summary>
	/// Pool of companion items whose first entry is the scene template itself, so the template is
	/// reused before any clone is made.
	/// </summary>
	private List<SoulCompanionItem> m_SoulCompanionList;

	/// <summary>
	/// Number of pool entries handed out by the current updateSoulInformation pass; entries from
	/// this index onward get hidden.
	/// </summary>
	private int m_nSoulCompanionItemUseCount = 0;

	/// <summary>
	/// Set after a compose request or a completed dispose and read in OnClosePanel.
	/// </summary>
	private bool needCallback = false;

	public override void OnClosePanel()
	{
		if (needCallback)
		{
			SoulIllustrated.updateOnReopen();
			UIPanelSoul.updateOnReopen();
		}
	}

	protected override void InitImp( MainThread thread, System.Object parms)
	{
		isCanActiveLast = false;

		// Setup runs only on the first init, and the null list marks that it has not run yet.
		// parseParm runs before the sub-page init so that soulID is set when the sub-page reads
		// its count.
		if (m_SoulCompanionList == null)
		{

	
			m_SoulCompanionList = new List<SoulCompanionItem>();

			m_SoulCompanionList.Add(m_itemTemplate);

			EventDelegate.Set(m_btnDisposeSoul.onClick, onClickDisposeSoul);

			EventDelegate.Set(m_btnComposeSoul.onClick, onClickComposeSoul);

			EventDelegate.Set(m_btnUnDisposeSoul.onClick, onClickUnDisposeSoul);

			EventDelegate.Set(m_btnUnComposeSoul.onClick, onClickUnComposeSoul);

			EventDelegate.Set(m_btnSoulFragmentInformation.onClick, onClickSoulFragmentInformation);

			parseParm(parms);

			EventDelegate.Set(m_btnGetSoul.onClick, onClickGetSoul);


			m_SoulPageConfirmDispose.init(updateCallback, soulID);


		}



	}

	void updateCallback()
	{
		updatePanel();
		needCallback = true;
	}

	/// <summary>
	/// Splits on single spaces: "X showcompose" gives soulID "X" with compose mode on, and "X"
	/// alone leaves compose mode off. When parms is not a string, soulID keeps its old value.
	/// </summary>
	void parseParm(System.Object parms)
	{
		isShowComposeSoul = false;



		if(parms != null && parms is string)
		{
			string parm = parms as string;
			string[] strSplit = parm.Split(' ');

			int len = strSplit.Length;
			if (len > 0)
			{
				soulID = strSplit[0];
			}

			if (len > 1)
			{
				if (strSplit[1] == "showcompose")
				{
					isShowComposeSoul = true;
				}
			}
		}
	}

	public override void UpdatePanel(System.Object parms)
	{
		parseParm(parms);
		// The compose result handler is registered again on every update so that it points at this
		// panel.
		NGUIManager.instance.soulAgent.setReceiveComposeSoulCallBack(onReceiveComposeSoul);
		m_SoulPageConfirmDispose.gameObject.SetActive(false);
		updatePanel();

		updateSoulInformation();
		needCallback = false;
	}

	void updatePanel()
	{
		// Without config for the soul nothing is refreshed, and earlier values stay on screen.
		ConfigSoul.SoulOdd soulOdd = ConfigSoul.instance.getSoulOdd(soulID);
		if (soulOdd == null)
		{
			return;
		}

		if (m_SoulIcon != null)
		{
			m_SoulIcon.Init(soulID, 0, false, false, ItemTipsType.ItemSmallTips);
		}

		int nSoulCount = 0;
		SummonerBag.BagInfo bagInfo = GameData.instance.summoner.bag.GetBagInfo(soulID);
		if (bagInfo != null)
		{
			nSoulCount = (int)(bagInfo.count);
		}
		m_lblSoulCount.text = StrUtil.GetStr("[c48d51]拥有：{0}张", nSoulCount);

		// Outside compose mode both dispose buttons hide. In compose mode, when none are owned the
		// greyed-out button, whose click only shows a hint, takes the place of the real one.
		if (isShowComposeSoul)
		{
			if (nSoulCount <= 0)
			{
				m_btnDisposeSoul.gameObject.SetActive(false);
				m_btnUnDisposeSoul.gameObject.SetActive(true);

			}
			else
			{
				m_btnDisposeSoul.gameObject.SetActive(true);
				m_btnUnDisposeSoul.gameObject.SetActive(false);
			}
		}
		else
		{
			m_btnDisposeSoul.gameObject.SetActive(false);
			m_btnUnDisposeSoul.gameObject.SetActive(false);
		}

		// A compose item ID of "-1" means the soul has no fragment recipe, so the fragment block
		// is hidden and the get-soul button shows instead.
		if (soulOdd.composeItemId == "-1")
		{
			m_objFragment.SetActive(false);
			m_btnGetSoul.gameObject.SetActive(true);
		}
		else
		{
			m_objFragment.SetActive(true);
			m_btnGetSoul.gameObject.SetActive(false);
			int nFragmentCount = 0;
			bagInfo = GameData.instance.summoner.bag.GetBagInfo(soulOdd.composeItemId);
			if (bagInfo != null)
			{
				nFragmentCount = (int)(bagInfo.count);
			}
			else
			{
				nFragmentCount = 0;
			}

			m_lblSoulFragmentCount.text = nFragmentCount + "/" + soulOdd.composeItemNum;

			if (nFragmentCount >= soulOdd.composeItemNum)
			{
				m_sreSoulFragmentCount.gameObject.SetActive(false);
			}
			else
			{
				m_sreSoulFragmentCount.gameObject.SetActive(true);
				// Width shrinks by integer math as fragments build up: 3 of 10 gives 170 - 510/10
				// = 119. The sprite is hidden once the count reaches the required number.
				m_sreSoulFragmentCount.width = 170 - 170 * nFragmentCount / soulOdd.composeItemNum;
			}

			if (nFragmentCount < soulOdd.composeItemNum)
			{
				m_btnComposeSoul.gameObject.SetActive(false);
				m_btnUnComposeSoul.gameObject.SetActive(true);
			}
			else
			{
				m_btnComposeSoul.gameObject.SetActive(true);
				m_btnUnComposeSoul.gameObject.SetActive(false);
			}
		}
	}

	void updateSoulInformation()
	{
		// Walks every soul chain and gives a pool item to each chain that names this soul in any
		// of its four slots, then hides leftover items and lays out the grid again.
		m_nSoulCompanionItemUseCount = 0;

		Dictionary<int, ConfigSoul.SoulChain>.Enumerator enumertor = ConfigSoul.instance.getSoulChainEnumerator();
		while (enumertor.MoveNext())
		{
			ConfigSoul.SoulChain soulChain = enumertor.Current.Value;
			if (soulID == soulChain.soul1 || soulID == soulChain.soul2 || soulID == soulChain.soul3 || soulID == soulChain.soul4)
			{
				SoulCompanionItem item = showItem();
				item.init(soulChain);
			}
		}

		// Items past the used count hold a previous soul's chains; when nothing matches, even the
		// template is hidden.
		for (int i = m_nSoulCompanionItemUseCount; i < m_SoulCompanionList.Count; ++i)
		{
			m_SoulCompanionList[i].gameObject.SetActive(false);
		}

		m_gidGrid.Reposition();
		if (m_svScrollView != null)
		{
			m_svScrollView.ResetPosition();
		}
	}

	SoulCompanionItem showItem()
	{
		SoulCompanionItem item;

		if (m_nSoulCompanionItemUseCount < m_SoulCompanionList.Count)
		{
			item = m_SoulCompanionList[m_nSoulCompanionItemUseCount];
			item.gameObject.SetActive(true);
		}
		else
		{
			// The pool is used up, so the template is cloned under the same parent with an
			// identity local transform. The clone is named with the new pool size, e.g. "4" when
			// three items already exist.
			GameObject obj = GameObject.Instantiate(m_itemTemplate.gameObject) as GameObject;
			obj.name = (m_SoulCompanionList.Count + 1).ToString();

			item = obj.GetComponent<SoulCompanionItem>();
			item.transform.parent = m_itemTemplate.transform.parent;
			item.transform.localPosition = Vector3.zero;
			item.transform.localRotation = Quaternion.identity;
			item.transform.localScale = Vector3.one;

			m_SoulCompanionList.Add(item);
		}

		++m_nSoulCompanionItemUseCount;

		return item;
	}


	void onReceiveComposeSoul()
	{
		// Plays the compose effect listing one of this soul, then refreshes the counts; the chain
		// list is not rebuilt.
		UIPanelHintEffect.HintType parm = new UIPanelHintEffect.HintType();
		parm.effectPanel = null;
		parm.effectType = UIPanelHintEffect.EffectType.ComposeSoul;


		Dictionary<string, int> dicItem = new Dictionary<string, int>();
		dicItem.Add(soulID, 1);


		parm.itemIDAndCount = dicItem;

		UIPanelBase.Show<UIPanelHintEffect>(parm, false);

		
		updatePanel();
	}

    void onClickDisposeSoul()
    {
		m_SoulPageConfirmDispose.gameObject.SetActive(true);
		m_SoulPageConfirmDispose.updatePanel(soulID);
    }

    void onClickComposeSoul()
    {
		needCallback = true;

		JSONObject jsondata = new JSONObject();
		jsondata.put("soulId", soulID);
		// Request code 5 on the Summoner command carries only the soul ID; the result arrives
		// through onReceiveComposeSoul.
		Packet packet = new Packet(5, (byte)CommandCodeManage.Summoner, jsondata);
		if (MainThread.instance != null)
		{
			MainThread.instance.net.SocketSend(packet);
		}
    }

	void onClickUnDisposeSoul()
	{
		ClientCodeMessage.DefaultHint("slave_cant_huahun");
	}

	void onClickUnComposeSoul()
	{
		ClientCodeMessage.DefaultHint("slave_cant_hecheng");
	}

	void onClickSoulFragmentInformation()
	{
		ConfigSoul.SoulOdd soulOdd = ConfigSoul.instance.getSoulOdd(soulID);
		if (soulOdd == null)
		{
			return;
		}
		UIItemTipsManager.GetTips(soulOdd.composeItemId, ItemTipsType.ItemBigTips);	
		// After the tips open, the static UIItemGetWay.fun hook is pointed at this panel's
		// ClosePanel; onClickGetSoul does the same for the soul itself.
		UIItemGetWay.fun = ClosePanel;
	}

	void onClickGetSoul()
	{
		UIItemTipsManager.GetTips(soulID, ItemTipsType.ItemBigTips);	
		UIItemGetWay.fun = ClosePanel;
	}

}
