/*
 * Shows one owned equip as an icon with its slot type name, star count and a level label whose
 * prefix depends on the UI language.
 */
using UnityEngine;

public class UIEquipIconShow : MonoBehaviour
{
	public UIItemIcon equipIcon;
	public UILabel equipLevel;
	public UILabel equipPosition;
	public UIEquipStar equipStar;
	public void Init(Equip equip)
	{
		this.equipIcon.Init(equip, 0, false, false, ItemTipsType.ItemSmallTips);
		this.equipPosition.text = ItemTypeLoad.Get(equip.itemid).typeName;
		this.equipStar.Init((int)equip.star);
        // English uses the "lvl." string key; every other language uses "LV".
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN) {
            this.equipLevel.text =  StrUtil.GetStr("lvl.") + equip.level;
        }
        else {
            this.equipLevel.text = StrUtil.GetStr("LV") + equip.level;
        }
	}
}
