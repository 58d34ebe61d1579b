/*
 * Fills one entry of an equipment choice list and opens the change panel when its button is
 * pressed. Init unpacks a SlotEquipData into InitData, which stores the slot, candidate item,
 * comparison item and panel, then sets the icon, markers, level and stars. ToChange later passes
 * those stored values on, so InitData must run first.
 */
using UnityEngine;

public class UIHeroInfoItemData : MonoBehaviour
{
    public UIItemIcon itemIcon;
    public GameObject heroHead;
    public UISpriteEx equipHeroImage;
    public UILabel level;
    public UIEquipStar star;

    public Equip equipData;

    public UIButton toChange;

    public GameObject tuijian;

    public GameObject equipedTag;       //已装备标记

    UIHeroInfoEquipChange changePanel;
    Equip equipCompare;
    UIHeroInfoEquipItemSlot nowSlotEquip;
    int nowSlotIndex;

    public void Init(SlotEquipData slotEquipData)
    {
        InitData(slotEquipData.slotIndex, slotEquipData.slotEquip, slotEquipData.equipData , slotEquipData.equipCompare , slotEquipData.changePanel , slotEquipData.isRecom);
    }

    public void InitData(int slotIndex, UIHeroInfoEquipItemSlot slotEquip, Equip equipData, Equip equipCompare, UIHeroInfoEquipChange changePanel ,bool isRecom)
    {
        nowSlotIndex = slotIndex;
        this.equipData = equipData;
        this.changePanel = changePanel;
        this.equipCompare = equipCompare;
        nowSlotEquip = slotEquip;
        itemIcon.Init(equipData, 0, false, false, ItemTipsType.ItemSmallTips);

        // A null roleData means no hero wears the item, so the hero head and equipped tag are
        // hidden; otherwise they show that hero's icon. The activeSelf checks toggle only objects
        // whose state differs.
        if (equipData.roleData == null)
        {
            if (heroHead.activeSelf)
                heroHead.SetActive(false);
            if (equipedTag.activeSelf)
                equipedTag.SetActive(false);
        }
        else
        {
            UIHelper.SetUISpriteTexture(equipHeroImage, equipData.roleData.m_rolePrototype.icon);
            if (heroHead.activeSelf == false)
                heroHead.SetActive(true);
            if (!equipedTag.activeSelf)
                equipedTag.SetActive(true);
        }
        if (isRecom)
            tuijian.SetActive(true);
        else
            tuijian.SetActive(false);

		// English shows "lvl." before the number and other languages show "Lv"; e.g. level 12
		// gives "lvl.12" or "Lv12".
		if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
		{
			level.text = "lvl." + equipData.level.ToString();
		}
		else
		{
			level.text = "Lv" + equipData.level.ToString();
		}
        
        star.Init((int)equipData.star);
        // Set replaces the button's earlier click delegates, so re-initialising a reused entry
        // does not stack handlers.
        EventDelegate.Set(toChange.onClick, ToChange);
    }

    public void ToChange()
    {
       SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
	    changePanel.Init(nowSlotIndex, nowSlotEquip, equipData , equipCompare);
    }

    /// <summary>
    /// True only when some hero wears the item, not merely when equipData is set.
    /// </summary>
    public bool HasEquip() {
        if (equipData != null && equipData.roleData != null) {
            return true;
        }
        return false;
    }

    public int GetItemQuality()
    {
        if (equipData != null && equipData.prototype != null) {
            return equipData.prototype.quality;
        }
        return 0;
    }

}
