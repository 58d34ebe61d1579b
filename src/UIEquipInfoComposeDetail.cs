/*
 * Shows the compose view for one ItemEvolve target: its level-1 stat and buff rows, the material
 * slots, and a compose or "not enough" button. InitData rebuilds everything from
 * nowEquipItemEvolve and fills the consume lists that ToEvolve later sends or shows for
 * confirmation. Refresh(true) plays the compose effect instead. The start callback fills the
 * animation with material ids and the target icon. The finish callback shows a result hint, and
 * closing that hint hides the effect and runs InitData again. Awake registers the attribute and
 * buff templates as pool entry 0 and sets the static instance, which OnDestroy clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PackTool;
public class UIEquipInfoComposeDetail : MonoBehaviour
{
	public static UIEquipInfoComposeDetail instance;
	public UIButton button_toEvolveYes;
	public UIButton button_toEvolveNo;
	public UIButton button_canEvolve;
    public Transform attributeData;
    public Transform specialData;
	public UILabel noEvolveTip;
	public UIEquipCanConposeData canComposeData;
	public UIEquipComposeTip composeEnterTip;
	public UIScrollView attriView;
	public UIEquipInfoPanel infoPanel;
	[Pack]
	public GameObject itemIcon;
	public float attriVertical_y;
	public float normalToSpecial_y;
	public float SpecialVertical_y;
	public float waitTime;
	public Vector3 firstPosition;
	public float firstPositionVertical_x;
	public float activePositionVertical_x;
	public UIPanel texiaoPanel;
	public UIPanel tipPanel;
	public UILabel weaponFlagNum;
	public UILabel ArmorFlagNum;
	public UILabel ornamentsFlagNum;
    public UILabel shoesFlagNum;
	public List<UIEquipComposeMaterialItem> materialItemList = new List<UIEquipComposeMaterialItem>();
    /// <summary>
    /// Stat row pool; index 0 is the attributeData template added in Awake. Rows are cloned on
    /// demand and only hidden, never removed.
    /// </summary>
    private List<Transform> attributeDataList = new List<Transform>();
	private List<Transform> specialDataList = new List<Transform>();
	/// <summary>
	/// Rebuilt from the material slots on each InitData and read by ToEvolve; both are cleared
	/// first so an earlier target's consumption never carries over.
	/// </summary>
	private List<Equip> consumeEquipList = new List<Equip>();
	private List<string[]> consumeItemList = new List<string[]>();
	private ItemEvolve nowEquipItemEvolve;
	private bool isTX;
	private void OnDestroy()
	{
		instance = null;
	}
	/// <summary>
	/// Both evolve buttons call ToEvolve, which decides from the tip text whether materials
	/// suffice. The "can evolve" button appears only when the target has entries to view.
	/// </summary>
	public void Init(ItemEvolve equipItemEvolve)
	{
		this.nowEquipItemEvolve = equipItemEvolve;
		this.InitData(this.nowEquipItemEvolve);

		this.button_canEvolve.gameObject.SetActive(UIEquipCanConposeData.GetIsHaveCanEvolve(equipItemEvolve.targetItemId));
		EventDelegate.Set(this.button_canEvolve.onClick, new EventDelegate.Callback(this.ViewCanEvolve));
		EventDelegate.Set(this.button_toEvolveYes.onClick, new EventDelegate.Callback(this.ToEvolve));
		EventDelegate.Set(this.button_toEvolveNo.onClick, new EventDelegate.Callback(this.ToEvolve));
	}
	/// <summary>
	/// With the effect, the view is rebuilt later through the effect's callbacks rather than here.
	/// </summary>
	public void Refresh(bool isTexiao)
	{
		if (isTexiao)
		{
			if (this.composeEnterTip.gameObject.activeSelf)
			{
				this.composeEnterTip.gameObject.SetActive(false);
			}
			this.texiaoPanel.gameObject.SetActive(true);
			UIHelper.PlayerEffect(this.texiaoPanel.gameObject, "fx_hecheng_1", 4000, new Action<GameObject>(this.playEffect), new Action<GameObject>(this.finishEffect));
		}
		else
		{
			this.InitData(this.nowEquipItemEvolve);
		}
	}
	/// <summary>
	/// Makes sure go has a UIItemIcon and wires its sprites from go and the optional "image" and
	/// "suipian" children; a missing child leaves that field unassigned.
	/// </summary>
	private UIItemIcon addItemCompone(GameObject go)
	{
		UIItemIcon uIItemIcon = go.GetComponent<UIItemIcon>();
		if (uIItemIcon == null)
		{
			uIItemIcon = go.AddComponent<UIItemIcon>();
		}
		Transform transform = go.transform;
		uIItemIcon.itemIcon = go.GetComponent<UISprite>();
		Transform transform2 = transform.FindChild("image");
		if (transform2 != null)
		{
			uIItemIcon.itemImage = transform2.GetComponent<UIClipSprite>();
		}
		transform2 = transform.FindChild("suipian");
		if (transform2 != null)
		{
			uIItemIcon.suipianTag = transform2.GetComponent<UISprite>();
		}
		return uIItemIcon;
	}
	private void WaitTimeSound()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_star);
	}
	private void playEffect(GameObject go)
	{
		// MonoBehaviour.Invoke delays the star sound by waitTime seconds.
		base.Invoke("WaitTimeSound", this.waitTime);
		Transform root = go.transform;
		Transform child = root.FindChild("animation");
		UIEquipComposeAni composeAni = go.GetComponent<UIEquipComposeAni>();
		if (composeAni != null)
		{
			List<string[]> materialIds = new List<string[]>();
			for (int i = 0; i < this.materialItemList.Count; i++)
			{
				// InitData empties nowItemId on unused slots, so only the current target's
				// materials are animated, each with count "1".
				if (string.IsNullOrEmpty(this.materialItemList[i].nowItemId))
				{
                    continue;
				}
				materialIds.Add(new string[]
				{
					this.materialItemList[i].nowItemId,
					"1"
				});
			}
			composeAni.Init(materialIds);
		}
		child = root.FindChild("qianghua_off");
		if (child != null)
		{
			child = child.FindChild("itemIcon_4");
			if (child != null)
			{
				// The effect prefab's "itemIcon_4" gets a UIItemIcon so the target can be drawn
				// inside the animation.
				UIItemIcon targetIcon = this.addItemCompone(child.gameObject);
				targetIcon.Init(this.nowEquipItemEvolve.targetItemId, 0, false, false, ItemTipsType.ItemSmallTips);
			}
		}
		child = root.FindChild("mod_tiejianchui_QH/model/Object02");
		if (child != null)
		{
			UIRenderQueue renderQueue = child.gameObject.GetComponent<UIRenderQueue>();
			if (renderQueue != null)
			{
				UnityEngine.Object.Destroy(renderQueue);
			}
		}
	}
	private void finishEffect(GameObject go)
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);
		// The hint shows one unit of the target; closing it calls TanchuIcon.
		UIPanelHintEffect.HintType type = new UIPanelHintEffect.HintType
		{
			effectPanel = null,
			effectType = UIPanelHintEffect.EffectType.Compose,
			onCloseCallback = new UIPanelHintEffect.Callback(this.TanchuIcon),
			itemIDAndCount = new Dictionary<string, int>
			{

				{
					this.nowEquipItemEvolve.targetItemId,
					1
				}
			}
		};
		UIPanelBase.Show<UIPanelHintEffect>(type, false);
	}
	private void TanchuIcon()
	{
		this.texiaoPanel.gameObject.SetActive(false);
		// Rebuilding after the effect refreshes material counts and button state after the
		// compose.
		this.InitData(this.nowEquipItemEvolve);
	}
	public void InitData(ItemEvolve equipItemEvolve)
	{
		// A null evolve only logs, leaving the previous target's UI and lists untouched.
		if (equipItemEvolve == null)
		{
			Debuger.LogError("equipItemEvolve == null");
			return;
		}

        this.consumeEquipList.Clear();
        this.consumeItemList.Clear();
		if (this.composeEnterTip.gameObject.activeSelf)
		{
			this.composeEnterTip.gameObject.SetActive(false);
		}
		// Hide every pooled row first; the loop below reactivates only as many as there are tips.
		for (int i = 0; i < this.attributeDataList.Count; i++)
		{
			if (this.attributeDataList[i].gameObject.activeSelf)
			{
				this.attributeDataList[i].gameObject.SetActive(false);
			}
		}
		EquipTip equipTip = new EquipTip(ItemPrototypeLoad.GetItemPrototype(equipItemEvolve.targetItemId), 1, 0, new Dictionary<int, AwakenData>(), -1, 0);
		int j = 0;
		foreach (AttributeTip.Tip tip in equipTip.tips)
		{
			string valueColor = "[3caff1]";
			if (j < this.attributeDataList.Count)
			{
				this.attributeDataList[j].GetComponent<UILabel>().text = string.Concat(new string[]
				{
					tip.uitext,
					": ",
					valueColor + "+",
					tip.uiValue
				});
				// Reused rows are repositioned on every rebuild: row j goes j * attriVertical_y
				// below the template, e.g. j = 3 with a spacing of 24 is 72 lower.
				this.attributeDataList[j].localPosition = new Vector3(this.attributeDataList[j].transform.localPosition.x, this.attributeData.localPosition.y - (float)(j * this.attriVertical_y), this.attributeDataList[j].transform.localPosition.z);
				if (!this.attributeDataList[j].gameObject.activeSelf)
				{
					this.attributeDataList[j].gameObject.SetActive(true);
				}
			}
			else
			{
				GameObject attributeGo = UnityEngine.Object.Instantiate(this.attributeData.gameObject) as GameObject;
				attributeGo.transform.parent = this.attributeData.transform.parent;
				attributeGo.transform.localScale = Vector3.one;
				attributeGo.transform.localPosition = this.attributeData.transform.localPosition;
				attributeGo.transform.GetComponent<UILabel>().text = string.Concat(new string[]
				{
					tip.uitext,
					": ",
					valueColor + "+",
					tip.uiValue
				});
				attributeGo.transform.localPosition = new Vector3(attributeGo.transform.localPosition.x, this.attributeData.localPosition.y - (float)(j * this.attriVertical_y), attributeGo.transform.localPosition.z);
				this.attributeDataList.Add(attributeGo.transform);
				if (!attributeGo.activeSelf)
				{
					attributeGo.SetActive(true);
				}
			}
			j++;
		}
		// Reads row j-1, the last stat row; with no stat tip it reads row 0, the template.
		float y = this.attributeDataList[Math.Max(j - 1, 0)].transform.localPosition.y - this.normalToSpecial_y;
		for (int k = 0; k < this.specialDataList.Count; k++)
		{
			if (this.specialDataList[k].gameObject.activeSelf)
			{
				this.specialDataList[k].gameObject.SetActive(false);
			}
		}
		int buffIndex = 0;
		foreach (string buffTip in equipTip.buffTips)
		{
			string key = buffTip;
			if (buffIndex < this.specialDataList.Count)
			{
				this.specialDataList[buffIndex].GetComponent<UILabel>().text = key;
				// Buff row k goes k * SpecialVertical_y below y, so the buffs follow the last stat
				// row.
				this.specialDataList[buffIndex].transform.localPosition = new Vector3(this.specialDataList[buffIndex].transform.localPosition.x, y - (float)(buffIndex * this.SpecialVertical_y), this.specialDataList[buffIndex].transform.localPosition.z);
				if (!this.specialDataList[buffIndex].gameObject.activeSelf)
				{
					this.specialDataList[buffIndex].gameObject.SetActive(true);
				}
			}
			else
			{
				GameObject specialDataGo = UnityEngine.Object.Instantiate(this.specialData.gameObject) as GameObject;
				specialDataGo.transform.parent = this.specialData.transform.parent;
				specialDataGo.transform.localScale = Vector3.one;
				specialDataGo.transform.localPosition = this.specialData.transform.localPosition;
				specialDataGo.transform.GetComponent<UILabel>().text = key;
				specialDataGo.transform.localPosition = new Vector3(specialDataGo.transform.localPosition.x, this.specialData.localPosition.y - (float)(buffIndex * this.SpecialVertical_y), specialDataGo.transform.localPosition.z);
				this.specialDataList.Add(specialDataGo.transform);
				if (!specialDataGo.activeSelf)
				{
					specialDataGo.SetActive(true);
				}
			}
			buffIndex++;
		}
		// Scroll back to the top after the content height changes.
		this.attriView.ResetPosition();

        Dictionary<string, int> materials = equipItemEvolve.materials;
		// The first slot is shifted left by (count - 1) * firstPositionVertical_x, and slot m adds
		// m * activePositionVertical_x. With 3 materials, firstPosition.x = 0 and spacings of 50
		// and 100, the slots land at -100, 0 and 100, which centres them.
		Vector3 firstSlotPos = new Vector3(this.firstPosition.x - (float)(materials.Count - 1) * this.firstPositionVertical_x, this.firstPosition.y, this.firstPosition.z);
		bool enoughMaterials = true;

		int m = 0;
		foreach (KeyValuePair<string, int> pair in materials)
        {
			if (m < this.materialItemList.Count) {
				if (!this.materialItemList[m].gameObject.activeSelf) {
					this.materialItemList[m].gameObject.SetActive(true);
				}
				this.materialItemList[m].transform.localPosition = new Vector3(firstSlotPos.x + (float)m * this.activePositionVertical_x, firstSlotPos.y, firstSlotPos.z);
				this.materialItemList[m].Init(pair.Key, pair.Value);
				// Each slot reports the owned equips and the item data it would consume, and
				// GetActive returning false marks that material as short.
				this.consumeEquipList.AddRange(this.materialItemList[m].GetConsumeEquipList());
				if (this.materialItemList[m].GetConsumeItemData() != null)
				{
					this.consumeItemList.Add(this.materialItemList[m].GetConsumeItemData());
				}
				if (!this.materialItemList[m].GetActive())
				{
					enoughMaterials = false;
				}
			}
			m++;
		}

		// Unused slots are hidden and their ids emptied, which playEffect relies on to skip them.
		for (int j3 = m; j3 < this.materialItemList.Count; j3++)
		{
			this.materialItemList[j3].nowItemId = string.Empty;
			if (this.materialItemList[j3].gameObject.activeSelf)
			{
				this.materialItemList[j3].gameObject.SetActive(false);
			}
		}
		// The tip text also serves as the state ToEvolve checks, so both must use the same string
		// key.
		if (!enoughMaterials)
		{
			this.button_toEvolveYes.gameObject.SetActive(false);
			this.button_toEvolveNo.gameObject.SetActive(true);
			this.noEvolveTip.text = StrUtil.GetStr("合成材料不足");
		}
		else
		{
			this.button_toEvolveYes.gameObject.SetActive(true);
			this.button_toEvolveNo.gameObject.SetActive(false);
			this.noEvolveTip.text = StrUtil.GetStr("所消耗装备会依其等级和星级返还对应金币及强化石");
		}
		this.infoPanel.SetCanComposeData();
		// Badges show the agent's per-type counts as they stand after SetCanComposeData.
		this.TypeFlagState();
	}
	/// <summary>
	/// Each label's parent object is a badge that is shown with the count when the count is above
	/// zero and hidden when it is zero.
	/// </summary>
	private void TypeFlagState()
	{
		UIEquipInfoAgent equipInfoAgent = MainThread.instance.nguiManager.equipInfoAgent;
		if (equipInfoAgent.weaponFlagNum > 0)
		{
			this.weaponFlagNum.text = equipInfoAgent.weaponFlagNum.ToString();
			this.weaponFlagNum.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			this.weaponFlagNum.transform.parent.gameObject.SetActive(false);
		}
		if (equipInfoAgent.ArmorFlagNum > 0)
		{
			this.ArmorFlagNum.text = equipInfoAgent.ArmorFlagNum.ToString();
			this.ArmorFlagNum.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			this.ArmorFlagNum.transform.parent.gameObject.SetActive(false);
		}
		if (equipInfoAgent.ornamentsFlagNum > 0)
		{
			this.ornamentsFlagNum.text = equipInfoAgent.ornamentsFlagNum.ToString();
			this.ornamentsFlagNum.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			this.ornamentsFlagNum.transform.parent.gameObject.SetActive(false);
		}
		if (equipInfoAgent.shoesFlagNum > 0)
		{
			this.shoesFlagNum.text = equipInfoAgent.shoesFlagNum.ToString();
			this.shoesFlagNum.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			this.shoesFlagNum.transform.parent.gameObject.SetActive(false);
		}
	}
	private void ViewCanEvolve()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		this.canComposeData.gameObject.SetActive(true);
		this.canComposeData.Init(this.nowEquipItemEvolve.targetItemId);
	}
    //点击合成装备
	private void ToEvolve()
	{
		// Runs for both buttons; any tip text other than the shortage key means materials suffice.
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		if (this.noEvolveTip.text != StrUtil.GetStr("合成材料不足"))
		{
			bool active = false;
			for (int i = 0; i < this.consumeEquipList.Count; i++)
			{
				// A consumed equip that is worn by a role, above level 1 or starred needs the
				// confirmation tip; otherwise the request is sent directly.
				if (this.consumeEquipList[i].roleData != null || this.consumeEquipList[i].level > 1 || this.consumeEquipList[i].star > 0)
				{
					active = true;
					break;
				}
			}
			if (active)
			{
				this.composeEnterTip.gameObject.SetActive(true);
				this.composeEnterTip.Init(this.nowEquipItemEvolve.targetItemId, this.consumeEquipList, this.consumeItemList);
			}
			else
			{
				Singleton<EvolveNetMessage>.Instance.SendComposeRequest(this.nowEquipItemEvolve.targetItemId, this.consumeEquipList);
			}
		}
		else
		{
			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("合成材料不足"), 0f);
		}
	}
	private void Awake()
	{
		// Templates become pool entry 0 here; InitData reads entry 0 even when a target has no
		// stat tips, so Awake must run first.
		instance = this;
		this.attributeDataList.Add(this.attributeData);
        this.specialDataList.Add(this.specialData);
	}
}
