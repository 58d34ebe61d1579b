/*
 * Shows one reward of an online-time bar: SetData logs and ignores null data, otherwise keeps it
 * and fills the icon from its id and count.
 */
using UnityEngine;

public class UIActivityOnlineItem : MonoBehaviour {
	public UIItemIcon itemIcon;
	UIActivityOnlineItemData mItemData;

	public void SetData(UIActivityOnlineItemData itemData) {
		if(null == itemData) {
			Debuger.LogError("UIActivityOnlineItemData itemData = null");
			return;	
		}
		mItemData = itemData;
		itemIcon.Init(itemData.itemId, itemData.itemNum, false, ItemTipsType.ItemSmallTips);
	}
}
public class UIActivityOnlineItemData {
	public string itemFrameBorderName;
	public string itemIconName;
	public string itemNum;
	public string itemId;
}
