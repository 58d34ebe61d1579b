/*
 * Fills an equipment upgrade panel and handles its buttons. Init stores the equipment, sets both
 * icons and the success callback, binds the three buttons and calls InitData. InitData, which
 * Refresh also reruns, rebuilds the level text, stars, type name, attribute rows, buff rows and
 * gold cost. Attribute and buff rows are pooled: Awake seeds each list with its template, and
 * InitData hides every row, then reuses or clones rows as needed. instance is set on enable and
 * cleared only on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHeroInfoEquipUpgrade : MonoBehaviour
{
	public delegate void function();

	/// <summary>
	/// Still refers to the panel after it is hidden, since ClosePanel only deactivates the object.
	/// </summary>
	public static UIHeroInfoEquipUpgrade instance;

	public UIItemIcon itemIcon;

	public UIItemIcon itemIconOther;

	public UILabel level;

	public UILabel levelOther;

	public UILabel equipTypeText;

	public UIEquipStar star;

	public UIButton enterUpgrade;

	public UIButton upgradeToMax;

	public UIButton button_close;

	public Transform attribute_normal;

	public Transform attribute_special;

	public UISprite consumeIcon;

	public UIClipSprite consumeImage;

	public UILabel consumeNum;

	public UIScrollView view1;

	public string normalAttriColor1;

	public string normalAttriColor2;

	/// <summary>
	/// Vertical spacing between attribute rows, measured down from the template's position.
	/// </summary>
	public float normalAttriVertivalY;

	/// <summary>
	/// Gap between the last attribute row and the first buff row.
	/// </summary>
	public float normalToSpecialY;

	public float specialAttriVerticalY;

	public UIItemIcon itemIconS;

	private Equip nowEquip;

	/// <summary>
	/// Index 0 of each pool is the scene template itself; clones are appended after it and kept for
	/// later calls.
	/// </summary>
	private List<Transform> attributeNormalList = new List<Transform>();

	private List<Transform> attributeSpecialList = new List<Transform>();

	/// <summary>
	/// Run after a successful upgrade, once the panel has refreshed.
	/// </summary>
	public function fun;

	private bool isTriggerGuide;

	private void OnDestroy()
	{
		instance = null;
	}

	public void Init(Equip equip, function fun, bool isTriggerGuide = true)
	{
		nowEquip = equip;
		itemIcon.Init(equip, 0, false, false, ItemTipsType.ItemSmallTips);
		itemIconOther.Init(equip, 0, false, false, ItemTipsType.ItemSmallTips);
		this.isTriggerGuide = isTriggerGuide;
		InitData(nowEquip);
		this.fun = fun;
		// EventDelegate.Set replaces the existing handlers, so calling Init again does not stack
		// clicks.
		EventDelegate.Set(enterUpgrade.onClick, EnterUpgrade);
		EventDelegate.Set(upgradeToMax.onClick, UpgradeToMax);
		EventDelegate.Set(button_close.onClick, ClosePanel);
	}

	public void Refresh()
	{
		InitData(nowEquip);
	}

	private void InitData(Equip equip)
	{
		if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
		{
			level.text = "lvl." + equip.level;
			levelOther.text = "lvl." + equip.level;
		}
		else
		{
			level.text = "Lv" + equip.level;
			levelOther.text = "Lv" + equip.level;
		}
		star.Init(equip.star);
		equipTypeText.text = ItemTypeLoad.Get(equip.itemid).typeName;
		// Hides every pooled row first, so rows left over from equipment with more attributes stay
		// hidden.
		for (int i = 0; i < attributeNormalList.Count; i++)
		{
			if (attributeNormalList[i].gameObject.activeSelf)
			{
				attributeNormalList[i].gameObject.SetActive(false);
			}
		}
		EquipTip tip = equip.GetTip();
		// Each row holds the attribute name, its current value and its value at the next level; an
		// empty third entry clears the preview.
		List<string[]> compareTips = EquipTip.CompareTipByChangLevel(equip, equip.level + 1);
		int normalCount = 0;
		foreach (string[] tipRow in compareTips)
		{
			string dataColor = normalAttriColor1;
			// Clones the template once the pool runs out; the clone's y is overwritten below.
			if (normalCount >= attributeNormalList.Count)
			{
				GameObject clone = Object.Instantiate(attribute_normal.gameObject) as GameObject;
				clone.transform.parent = attribute_normal.transform.parent;
				clone.transform.localScale = Vector3.one;
				clone.transform.localPosition = attribute_normal.transform.localPosition;
				attributeNormalList.Add(clone.transform);
			}
			attributeNormalList[normalCount].FindChild("data").GetComponent<UILabel>().text = tipRow[0];
			attributeNormalList[normalCount].FindChild("dataNum").GetComponent<UILabel>().text = dataColor + "+" + tipRow[1];
			if (!string.IsNullOrEmpty(tipRow[2]))
			{
				attributeNormalList[normalCount].FindChild("preview").GetComponent<UILabel>().text = normalAttriColor2 + "+" + tipRow[2];
			}
			else
			{
				attributeNormalList[normalCount].FindChild("preview").GetComponent<UILabel>().text = string.Empty;
			}
			// Rows stack downward from the template: with the template at y 100 and spacing 30,
			// row 2 sits at y 40.
			attributeNormalList[normalCount].localPosition = new Vector3(attributeNormalList[normalCount].transform.localPosition.x, attribute_normal.localPosition.y - (float)normalCount * normalAttriVertivalY, attributeNormalList[normalCount].transform.localPosition.z);
			if (!attributeNormalList[normalCount].gameObject.activeSelf)
			{
				attributeNormalList[normalCount].gameObject.SetActive(true);
			}
			normalCount++;
		}
		for (int i = 0; i < attributeSpecialList.Count; i++)
		{
			if (attributeSpecialList[i].gameObject.activeSelf)
			{
				attributeSpecialList[i].gameObject.SetActive(false);
			}
		}
		float lastNormalY = 0f;
		float specialStartY = 0f;
		// With no attribute rows, the buff rows start at y 0 rather than below the template.
		if (normalCount > 0)
		{
			lastNormalY = attributeNormalList[normalCount - 1].localPosition.y;
			// Example: a last attribute row at 40 and a gap of 50 put the first buff row at -10.
			specialStartY = lastNormalY - normalToSpecialY;
		}
		List<string> buffTips = tip.buffTips;
		for (int i = 0; i < buffTips.Count; i++)
		{
			// Reuses an existing row when the pool has one, otherwise clones the template and
			// appends it, placing it by the same formula.
			if (i < attributeSpecialList.Count)
			{
				attributeSpecialList[i].FindChild("text").GetComponent<UILabel>().text = buffTips[i];
				attributeSpecialList[i].localPosition = new Vector3(attributeSpecialList[i].localPosition.x, specialStartY - (float)i * specialAttriVerticalY, attributeSpecialList[i].localPosition.z);
				if (!attributeSpecialList[i].gameObject.activeSelf)
				{
					attributeSpecialList[i].gameObject.SetActive(true);
				}
				continue;
			}
			GameObject specialClone = Object.Instantiate(attribute_special.gameObject) as GameObject;
			specialClone.transform.parent = attribute_special.transform.parent;
			specialClone.transform.localScale = Vector3.one;
			specialClone.transform.localPosition = attribute_special.transform.localPosition;
			specialClone.transform.FindChild("text").GetComponent<UILabel>().text = buffTips[i];
			specialClone.transform.localPosition = new Vector3(specialClone.transform.localPosition.x, specialStartY - (float)i * specialAttriVerticalY, specialClone.transform.localPosition.z);
			attributeSpecialList.Add(specialClone.transform);
			if (!specialClone.activeSelf)
			{
				specialClone.SetActive(true);
			}
		}
		// Resets the scroll view after the rows have been laid out and shown.
		view1.ResetPosition();
		// The price for the current level is compared with the gold held: the text is green when
		// the price is affordable and red when not, shown as held/price.
		int price = ItemUpgradeLoad.GetPriceByLevel(equip.level).GetById(0);
		int gold = GameData.instance.summoner.money.GetById(0);
		string color = string.Empty;
		color = ((gold >= price) ? "[7ed259]" : "[ff4242]");
		string goldText = color + Money.GetGoldShow(gold) + "[ffffff]/" + Money.GetGoldShow(price);
		itemIconS.Init(Money.GoldItemId, goldText, false, ItemTipsType.ItemBigTips, false);
		// Hands the current gold amount and Refresh to the icon's CheckIsRefresh component.
		itemIconS.GetComponent<CheckIsRefresh>().Init(Money.GoldItemId, gold, Refresh);
	}

	private void EnterUpgrade()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_confirm);
		Singleton<UpgradeNetMessge>.Instance.EquipUpgradeToNext(nowEquip);
	}

	private void UpgradeToMax()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		// Equipment level may not pass the summoner level, so at or above it only a hint is shown.
		if (nowEquip.level >= GameData.instance.summoner.level)
		{
			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("该装备已经达到召唤师当前的等级"), 0f);
			return;
		}
		int[] canUpgradeData = GameData.instance.summoner.roleData.equipAgent.m_upgradeAgentNew.GetCanUpgradeData(nowEquip.level, GameData.instance.summoner.level);
		// A null result is reported as not enough gold.
		if (canUpgradeData != null)
		{
			UIPanelBase.Show<UIEquipEnterUpgradeToMax>(nowEquip, false);
		}
		else
		{
			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("金币不足"), 0f);
		}
	}

	/// <summary>
	/// Closes the upgrade-to-max panel and rebuilds the display before running the callback and
	/// showing the upgrade effect.
	/// </summary>
	public void UpgradeSuccess(int level)
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);
		UIEquipEnterUpgradeToMax.Close();
		Refresh();
		if (fun != null)
		{
			fun();
		}
		UIPanelHintEffect.HintType hintType = new UIPanelHintEffect.HintType();
		hintType.effectPanel = null;
		hintType.effectType = UIPanelHintEffect.EffectType.Upgrade;
		hintType.onCloseCallback = null;
		hintType.itemIDAndCount = null;
		UIPanelHintEffect.HintType msg = hintType;
		UIPanelBase.Show<UIPanelHintEffect>(msg, false);
	}

	public void UpgradeFail()
	{
		MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("升级失败"), 0f);
	}

	private void ClosePanel()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
		base.gameObject.SetActive(false);
		// Guides are checked only when Init allowed it and no guide is playing. The advance guide
		// takes priority over the awaken guide, and at most one starts.
		if (isTriggerGuide && !UIGuideMgr.IsGuidePlaying)
		{
			if (SystemManager.IsModuleOpened(SystemManager.SystemEnum.equipAdvanced) && ItemQualityLoad.GetQualityIDByItemId(nowEquip.itemid) >= UIEquipForwardConfigLoad.needMinQuality && nowEquip.level >= UIEquipForwardConfigLoad.needMinLevel && nowEquip.star >= UIEquipForwardConfigLoad.needMinStar && UIGuideCheckFinish.IsUnfinishGuide("13005"))
			{
				UIGuideMgr.PlayGuideImmidiately("13005");
			}
			else if (SystemManager.IsModuleOpened(SystemManager.SystemEnum.EquipAwaken) && ItemQualityLoad.GetQualityIDByItemId(nowEquip.itemid) >= UIEquipAwakenConfigValueLoad.configValue.continuousAwakenEndQuality && nowEquip.level >= UIEquipAwakenConfigValueLoad.configValue.AwakenLevelLimit[0] && UIGuideCheckFinish.IsUnfinishGuide("13003"))
			{
				UIGuideMgr.PlayGuideImmidiately("13003");
			}
		}
	}

	private void Awake()
	{
		// Seeding the pools with the templates makes each template row 0, so the first row is
		// never cloned.
		attributeNormalList.Add(attribute_normal);
		attributeSpecialList.Add(attribute_special);
	}

	private void OnEnable()
	{
		instance = this;
	}
}
