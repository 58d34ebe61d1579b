/*
 * Shows one reward of a level-reward bar: SetData logs and ignores null data, otherwise keeps it
 * and fills the icon from its id and count.
 */
using UnityEngine;

public class UIActivityLevelItem : MonoBehaviour {
	public UIButton itemShowButton;
	public UIItemIcon itemIcon;
	UIActivityLevelItemData mItemData;

	public void SetData(UIActivityLevelItemData itemData) {
		if(null == itemData) {
			Debuger.LogError("UIActivityLevelItemData itemData = null");
			return;	
		}
		mItemData = itemData;
		itemIcon.Init(itemData.itemId, itemData.itemNum, false, ItemTipsType.ItemSmallTips);
	}
}
public class UIActivityLevelItemData {
	public string itemFrameBorderName;
	public string itemIconName;
	public string itemNum;
	public string itemId;
	public int itemIndex;
}
