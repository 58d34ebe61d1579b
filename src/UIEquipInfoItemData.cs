/*
 * A list row for one equip: icon, the wearer's portrait only when it is worn, a language-specific
 * level label and stars. Clicking records the row as chosen in UIEquipInfoUpgrade and opens the
 * upgrade detail for that equip.
 */
using UnityEngine;
public class UIEquipInfoItemData : MonoBehaviour
{
	public GameObject equipHeroIcon;
	public UISpriteEx equipHeroImage;
	public UILabel level;
	public UIEquipStar star;
	public Equip equipData;
	public UIButton toDetail;
	public UIItemIcon itemIconS;
	public void Init(Equip equipData)
	{
		this.equipData = equipData;
		this.itemIconS.Init(equipData, 0, false, false, ItemTipsType.ItemSmallTips);
		if (equipData.roleData == null)
		{
			if (this.equipHeroIcon.activeSelf)
			{
				this.equipHeroIcon.SetActive(false);
			}
		}
		else
		{
			UIHelper.SetUISpriteTexture(this.equipHeroImage, equipData.roleData.m_rolePrototype.icon, false, null);
			if (!this.equipHeroIcon.gameObject.activeSelf)
			{
				this.equipHeroIcon.gameObject.SetActive(true);
			}
		}
        // English shows "lvl." and every other language shows "Lv", both as literals here.
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN) {
            this.level.text = "lvl." + equipData.level.ToString();
        }
        else {
            this.level.text = "Lv" + equipData.level.ToString();
        }
		this.star.Init((int)equipData.star);
		EventDelegate.Set(this.toDetail.onClick, new EventDelegate.Callback(this.ToDetail));
	}
	public void ToDetail()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		// The chosen row is recorded before the detail view is initialised.
		UIEquipInfoUpgrade.instance.choosedItemData = this;
		UIEquipInfoUpgradeDetail.instance.Init(this.equipData);
	}
}
