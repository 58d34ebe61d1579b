using UnityEngine;

public class UIEquipCanComposeItem : MonoBehaviour {
	#region 成员变量
	/// <summary>
	/// 材料的图标
	/// </summary>
	public UIItemIcon itemIcon;
	/// <summary>
	/// 查看物品按钮
	/// </summary>
	public UIButton toTips;
	/// <summary>
	/// 当前物品的id
	/// </summary>
	private string nowItemId;
	#endregion

	#region 成员方法
	public void Init(string itemId)
	{
		this.nowItemId = itemId;
		this.itemIcon.Init (itemId, 0, false, false, ItemTipsType.ItemSmallTips);
	}
	#endregion
}
