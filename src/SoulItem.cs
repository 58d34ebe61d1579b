/*
 * A reusable soul card. update shows a soul, or with isFragment its fragment item, either as a
 * bare icon that turns gray when none are owned (negative num) or with a given count. init binds
 * the click callback and subscribes to bag refreshes. After that, FreshEvent replays the last
 * update with fresh counts and fires SOUL_PLAYER_BAG_FRESH, and OnDestroy drops the subscription.
 */
using UnityEngine;
using System;
using CE;

public class SoulItem : MonoBehaviour
{
	/*
	 * 斗魂item 父类
	 * 
	 */

	public string m_soulID
	{
		get;
		set;
	}

	public UIItemIcon m_item;//斗魂
	public UIButton m_btnButton;//按钮
	public UISprite m_sreComposedMark;//碎片合成标志
	private Action<SoulItem> m_ClickButton;

	void Start()
	{

		if (m_textTure != null)
		{
			int swid = Screen.width;
			int shei = Screen.height;
			
			// Ratio of the screen's aspect to 1.775. At 1920x1080 the 82-pixel size stays almost
			// unchanged; at 1024x768 the ratio is 0.751 and the size becomes about 109 pixels.
			float scaleTo1920 = (float)swid / (float)shei / 1.775f;

			m_textTure.width = (int)(withSpr / scaleTo1920);
			m_textTure.height = (int)(hightSpr / scaleTo1920);
		}
	}

	public void init(Action<SoulItem> callback = null,Texture texture = null)
	{
		m_ClickButton = callback;

		if (m_btnButton != null)
		{
			EventDelegate.Set(m_btnButton.onClick, onClickButton);
		}

		if (m_sreComposedMark != null)
		{
           
			UITexture temp = m_sreComposedMark.GetComponentInChildren<UITexture>();
			if (temp)
			{
				temp.mainTexture = texture;
			}
		}

		// A card initialised again drops its earlier bag refresh, so it holds only one.
		if (m_bagFreshCon != null)
		{
			m_bagFreshCon.disconnect();
		}
		m_bagFreshCon = GlobalEventSet.SubscribeEvent(eEventType.PLAYER_BAG_FRESH, FreshEvent, -1);

	}

	private Connection<int> m_bagFreshCon;

	void OnDestroy()
	{
		if (m_bagFreshCon != null)
		{
			m_bagFreshCon.disconnect();
			m_bagFreshCon = null;
		}
	}


    bool FreshEvent(CE.EventArgs eventArgs)
    {
        // lastSoulId stays null until update has run once. The replay uses the saved fragment and
        // no-count flags and reads the count of the displayed item, which is the fragment when
        // nowIsFragment is set.
        if (lastSoulId != null)
        {

            SummonerBag.BagInfo bagInfo = GameData.instance.summoner.bag.GetBagInfo(lastSoulId);
            if (bagInfo != null)
            {
                update(m_soulID, nowNoCount ? -1 : (int)GameData.instance.summoner.bag.GetBagInfo(lastSoulId).count, nowIsFragment);
            }

                
        }
        GlobalEventSet.FireEvent(eEventType.SOUL_PLAYER_BAG_FRESH, null);
        return true;
    }

	private bool nowIsFragment;

	private bool nowNoCount;

	private string lastSoulId;
	public int withSpr = 82;//图片宽
	public int hightSpr = 82;//图片高
    public void update(string soulId, int num, bool isFragment)
	{
		m_soulID = soulId;
		nowIsFragment = isFragment;
		// Any negative num selects icon-only mode, which FreshEvent keeps by passing -1.
		nowNoCount = num < 0;

		if (m_sreComposedMark != null)//介于碎片和原本宝石差别
		{
			m_sreComposedMark.gameObject.SetActive(false);
		}

		// In fragment mode the composed mark shows once enough fragments are held. The displayed
		// item then switches to the fragment ID, while m_soulID keeps the soul.
		if (isFragment)
		{
			ConfigSoul.SoulOdd soulOdd = ConfigSoul.instance.getSoulOdd(m_soulID);

			SummonerBag.BagInfo bagInfo = GameData.instance.summoner.bag.GetBagInfo(soulOdd.composeItemId);
			int nFragmentCount = 0;
			if (bagInfo != null)
			{
				nFragmentCount = (int)(bagInfo.count);
			}

			if (m_sreComposedMark != null && nFragmentCount >= soulOdd.composeItemNum)
			{
				m_sreComposedMark.gameObject.SetActive(true);
			}

			soulId = soulOdd.composeItemId;
		}

		lastSoulId = soulId;

		if (num < 0)
		{
			m_item.Init(soulId, 0, false, false, ItemTipsType.ItemSmallTips);
			if (m_item.itemImage != null)
			{
				 
				SummonerBag.BagInfo bagInfo = GameData.instance.summoner.bag.GetBagInfo(soulId);
				int hasNum = 0;
				if (bagInfo != null)
				{
					hasNum = (int)(bagInfo.count);
				}

				// Unowned items get the gray shader and an uncoloured name, and owned ones get the
				// colour shader back, because cards are reused.
				if (hasNum <= 0)//灰色
				{
					m_item.itemImage.shader = Shader.Find("Unlit/Transparent Colored Gray");
					m_item.itemIcon.shader = Shader.Find("Unlit/Transparent Colored Gray");
					m_item.itemName.text = "[f0f0f0]" + MainThread.instance.itemManager.GetItemNameNoCorlor(soulId);
				}
				else
				{   //彩色
					m_item.itemImage.shader = Shader.Find("Unlit/Transparent Colored");
					m_item.itemIcon.shader = Shader.Find("Unlit/Transparent Colored");
				}
			}
		}
		else
		{
			m_item.Init(soulId, num.ToString(), false, ItemTipsType.ItemSmallTips, true);
		}
	}

	public UITexture m_textTure;//修改图片大小

	void onClickButton()
	{
		if (m_ClickButton != null)
		{
			m_ClickButton(this);
		}
	}

}
