/*
 * Shows one reward of a seven-day bar: SetData logs and ignores null data, otherwise keeps it and
 * fills the item icon from its id and count.
 */
using UnityEngine;

public class UIActivity7DaysItem : MonoBehaviour {
	public UIItemIcon itemIcon;
	UIActivity7DaysItemData mItemData;

	public void SetData(UIActivity7DaysItemData itemData) {
		if(null == itemData) {
			Debuger.LogError("UIActivity7DaysItemData itemData = null");
			return;	
		}
		mItemData = itemData;
		itemIcon.Init(itemData.itemId, itemData.itemNum, false, ItemTipsType.ItemSmallTips);
	}
}
public class UIActivity7DaysItemData {
	public string itemFrameBorderName;
	public string itemIconName;
	public string itemNum;
	public string itemId;
}
