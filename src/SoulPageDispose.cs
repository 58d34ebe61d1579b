/*
 * Sub-page that disposes all owned souls of the selected qualities at once. onEnterPanel first
 * tallies owned souls for quality colours 0, 1 and 2 to fill the labels, bars and reward totals.
 * It then calls onChangeToggle, which builds the request map; every toggle change rebuilds that
 * map from scratch. Confirm sends the soul-to-count map, and the soul agent's result callback
 * closes the page, plays the effect with the summed rewards and notifies SoulIllustrated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoulPageDispose : MonoBehaviour
{


	/*
	 * 全部分解子页
	 * 
	 * 
	 */

	public UIToggle m_tgeWhite;
	public UIToggle m_tgeGreen;
	public UIToggle m_tgeBlue;
	public UIButton m_btnConfirm;
	public UIButton m_btnCancel;
	public UIButton m_btnClose;

	public UILabel m_junior_lable;
	public UILabel m_middle_lable;
	public UILabel m_high_lable;
	public List<UILabel> m_list_resolve;
	public List<UISprite> m_list_tiao;

	/// <summary>
	/// Total number of souls selected by the toggles, set by onChangeToggle.
	/// </summary>
	private int disposeSoulCount = 0; 
	private int whileCount = 0;
	private int greenCount = 0;
	private int blueCount = 0;
	private int allThreeCount = 0;

	/// <summary>
	/// Soul ID to owned count for the selected qualities, sent as the request body; only souls with
	/// a positive count are added.
	/// </summary>
	private Dictionary<string, System.Object> disposeSoulMap = new Dictionary<string, System.Object>();

	/// <summary>
	/// Dispose item ID to total reward, summed across souls that share that item; shown by the
	/// effect once the result arrives.
	/// </summary>
	private Dictionary<string, int> disposeItemMap = new Dictionary<string, int>();

	/// <summary>
	/// Per-quality owned counts filled by GetEverySoulNum and used for the reward totals.
	/// </summary>
	private Dictionary<string, int> whileSoul = new Dictionary<string, int>();
	private Dictionary<string, int> greenSoul = new Dictionary<string, int>();
	private Dictionary<string, int> blueSoul = new Dictionary<string, int>();

	public void init()
	{
		m_tgeWhite.value = true;
		m_tgeGreen.value = false;
		m_tgeBlue.value = false;

		EventDelegate.Set(m_btnConfirm.onClick, onClickConfirm);

		EventDelegate.Set(m_btnCancel.onClick, onClosePanel);

		EventDelegate.Set(m_btnClose.onClick, onClosePanel);

		EventDelegate.Set(m_tgeWhite.onChange, onChangeToggle);

		EventDelegate.Set(m_tgeGreen.onChange, onChangeToggle);

		EventDelegate.Set(m_tgeBlue.onChange, onChangeToggle);

		NGUIManager.instance.soulAgent.setReceiveDisposeAllCallBack(onReceiveDisposeAll);
	}

	void EvenyInit()
	{
		GetEverySoulNum();
		UpdateEveryLable();
		UpDataTiao();
		UpdataResolveLableNum();
	}
	private void GetEverySoulNum()
	{
		allThreeCount = 0;
		whileCount = 0;
		greenCount = 0;
		blueCount = 0;
		whileSoul.Clear();
		greenSoul.Clear();
		blueSoul.Clear();

		//拿出每个品质斗魂的数量
		Dictionary<string, ConfigSoul.SoulOdd>.Enumerator enumertor = ConfigSoul.instance.getSoulOddEnumerator();

		while (enumertor.MoveNext())
		{
			string soloid = enumertor.Current.Key;
			ConfigSoul.SoulOdd soulOdd = enumertor.Current.Value;
			// The quality colour id picks the bucket, and colours other than 0, 1 and 2 are not
			// counted. Any soul with a bag entry is added, even at count zero.
			ItemQuality q = ItemQualityLoad.Get(ItemPrototypeLoad.GetItemPrototype(soloid).quality);
			SummonerBag.BagInfo bagInfo = GameData.instance.summoner.bag.GetBagInfo(soloid);
			int hasNum = 0;
			if (q.colorid == 0)
			{
				if (bagInfo != null)
				{
					hasNum = (int)(bagInfo.count);
					whileSoul.Add(soloid, hasNum);
					whileCount = whileCount + hasNum;
					allThreeCount = allThreeCount + hasNum;
				}

			}
			else if (q.colorid == 1)
			{
				if (bagInfo != null)
				{

					hasNum = (int)(bagInfo.count);
					greenSoul.Add(@soloid, hasNum);
					greenCount = greenCount + hasNum;
					allThreeCount = allThreeCount + hasNum;

				}
			}
			else if (q.colorid == 2)
			{
				if (bagInfo != null)
				{
					hasNum = (int)(bagInfo.count);
					blueSoul.Add(@soloid, hasNum);
					blueCount = blueCount + hasNum;
					allThreeCount = allThreeCount + hasNum;
				}
			}
		}
		
	}
	//刷新每个上方显示的label
	private void UpdateEveryLable()
	{
		m_junior_lable.text = whileCount.ToString();
		m_middle_lable.text = greenCount.ToString();
		m_high_lable.text = blueCount.ToString();
	}
	/**
     * 改变标识框的比例
     * */
	private void UpDataTiao()
	{
		// With nothing owned, every bar gets the same fill of 0.133. Otherwise each bar is 0.148
		// plus its share of 0.852, so counts 2, 1 and 1 give 0.574, 0.361 and 0.361.
		if (allThreeCount == 0)
		{
			for (int i = 0; i < m_list_tiao.Count;i++)
			{
				m_list_tiao[i].fillAmount = 0.133f;
			}
			return;
		}
		m_list_tiao[0].fillAmount = ((float)whileCount / (float)allThreeCount) * 0.852f + 0.148f;
		m_list_tiao[1].fillAmount = ((float)greenCount / (float)allThreeCount) * 0.852f + 0.148f;
		m_list_tiao[2].fillAmount = ((float)blueCount / (float)allThreeCount) * 0.852f + 0.148f;
	}
	/**
* 黄色分解数量的lable总数
* */
	private void UpdataResolveLableNum()
	{

		m_list_resolve[0].text = num(whileSoul.GetEnumerator()).ToString();
		m_list_resolve[1].text = num(greenSoul.GetEnumerator()).ToString();
		m_list_resolve[2].text = num(blueSoul.GetEnumerator()).ToString();

	}

	/// <summary>
	/// Sums disposeItemNum times owned count over every soul, even when the souls give different
	/// dispose items: counts 2 and 3 at 4 and 1 per soul give 11.
	/// </summary>
	private int num(IEnumerator<KeyValuePair<string, int>> enumeratorSoul)
	{

		int rewardTotal = 0;

		while (enumeratorSoul.MoveNext())
		{

			string id = enumeratorSoul.Current.Key;

			ConfigSoul.SoulOdd soulOdd = ConfigSoul.instance.getSoulOdd(id);
			rewardTotal = rewardTotal + (soulOdd.disposeItemNum * enumeratorSoul.Current.Value);

		}
		return rewardTotal;
	}

	void onChangeToggle()
	{
		// All three outputs are cleared first, so the result reflects only the current toggle
		// states; with no toggle on they stay empty.
		disposeSoulCount = 0;
		disposeSoulMap.Clear();
		disposeItemMap.Clear();

		List<int> listQuality = new List<int>();

		if (m_tgeWhite.value)
		{
			listQuality.Add(0);
		}

		if (m_tgeGreen.value)
		{
			listQuality.Add(1);
		}

		if (m_tgeBlue.value)
		{
			listQuality.Add(2);
		}

		if (listQuality.Count > 0)
		{
			//拿出每个品质斗魂的数量
			Dictionary<string, ConfigSoul.SoulOdd>.Enumerator enumertor = ConfigSoul.instance.getSoulOddEnumerator();

			while (enumertor.MoveNext())
			{
				string soloid = enumertor.Current.Key;
				ConfigSoul.SoulOdd soulOdd = enumertor.Current.Value;

				ItemQuality q = ItemQualityLoad.Get(ItemPrototypeLoad.GetItemPrototype(soloid).quality);

				

				// White, green and blue map to colour ids 0, 1 and 2, matching the buckets in
				// GetEverySoulNum.
				if (listQuality.Contains(q.colorid))
				{

					SummonerBag.BagInfo bagInfo = GameData.instance.summoner.bag.GetBagInfo(soloid);
					int hasNum = 0;
					if (bagInfo != null)
					{
						hasNum = (int)(bagInfo.count);
					}

					if (hasNum > 0)
					{

						disposeSoulCount = disposeSoulCount + hasNum;
						disposeSoulMap.Add(soloid, hasNum);
						
						int gainNum = soulOdd.disposeItemNum * hasNum;

						// Souls that share a dispose item add into one entry.
						if (disposeItemMap.ContainsKey(soulOdd.disposeItemId))
						{
							disposeItemMap[soulOdd.disposeItemId] = disposeItemMap[soulOdd.disposeItemId] + gainNum;
						}
						else
						{
							disposeItemMap.Add(soulOdd.disposeItemId, gainNum);
						}
					}
				}
			}
		}

	}

	void onClickConfirm()
	{
		// With nothing selected it only shows a hint and closes; no request is sent.
		if (disposeSoulMap.Count <= 0)
		{
			NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("当前没有符合条件的斗魂"));
			onClosePanel();
			return;
		}

		JSONObject sendData = new JSONObject();
		JSONObject jsonSoulMap = new JSONObject(disposeSoulMap);
		
		sendData.put("disposeSoulMap", jsonSoulMap);

		// Request code 4 on the Summoner command, answered through onReceiveDisposeAll.
		Packet packet = new Packet(4, (byte)CommandCodeManage.Summoner, sendData);
		if (MainThread.instance != null)
		{
			MainThread.instance.net.SocketSend(packet);
		}
	}

	void onReceiveDisposeAll()
	{
		
		onClosePanel();

		SndManage.PlayUISnd(SndManage.UISndType.ui_hero_gone);

		UIPanelHintEffect.HintType parm = new UIPanelHintEffect.HintType();
		parm.effectPanel = null;
		parm.effectType = UIPanelHintEffect.EffectType.DisposeSoul;
		parm.onCloseCallback = null;
		
		parm.itemIDAndCount = disposeItemMap;

		UIPanelBase.Show<UIPanelHintEffect>(parm, false);

		SoulIllustrated.ShowDisposeMessage();
	}

	public void onEnterPanel()
	{

		this.gameObject.SetActive(true);
		

		// The tallies refresh the display, and onChangeToggle rebuilds the selection from the
		// current toggles and bag, so confirm works even if no toggle changes.
		EvenyInit();
		onChangeToggle();
	}

	public void onClosePanel()
	{
		this.gameObject.SetActive(false);
	}

	public void updateDisposeSoulCount()
	{
	
	}
}
