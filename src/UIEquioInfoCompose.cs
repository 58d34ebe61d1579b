/*
 * Drives the equipment advancement list. Tab buttons pick an equipment type. GetEquipList then
 * gathers the player's evolve entries for that type, filters them through the screening panel if
 * it is open, sorts them and feeds them to a cycling UIItemList. The static instance is set in
 * Awake and cleared in OnDestroy. When the panel opens for a given item, Init picks the tab by the
 * item's type and GetEquipList records that item's row. MoveToTargetEquip can then scroll to that
 * row, and MoveEndChoose opens its detail. nowType and nowItemEvolveList are shared by the tab
 * handlers, Refresh and the cell fill callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEquioInfoCompose : MonoBehaviour {
	public static UIEquioInfoCompose instance;
	#region 成员变量
	/// <summary>
	/// 进阶总面板脚本
	/// </summary>
	public UIEquipInfoScreen screenPanel;
	/// <summary>
	/// 常规攻击按钮
	/// </summary>
	public UIButton toNormalAttack;
	/// <summary>
	/// 常规防御按钮
	/// </summary>
	public UIButton toNormalDefense;
	/// <summary>
	/// 饰品按钮
	/// </summary>
	public UIButton toOrnaments;
	/// <summary>
	/// 鞋子按钮
	/// </summary>
	public UIButton toShoes;
	/// <summary>
	/// 筛选按钮
	/// </summary>
	public UIButton toScreening;
	/// <summary>
	/// 当前进阶装备或符文的数据
	/// </summary>
	[HideInInspector]
	public UIEquipComposeItem choosedEquipItemData;
	/// <summary>
	/// ScrollView组件
	/// </summary>
	public UIScrollView scrollDetail;
	/// <summary>
	/// UIItemList脚本
	/// </summary>
	public UIItemList equipItemList;
	/// <summary>
	/// 竖直间隔
	/// </summary>
	public float vertical_y;
	/// <summary>
	/// 当前显示的装备或符文类型
	/// </summary>
	private int nowType;
	/// <summary>
	/// 当前需要显示的装备数据
	/// </summary>
	private List<ItemEvolve> nowItemEvolveList;
	/// <summary>
	/// 是否可以移动
	/// </summary>
	private bool isMove;
	#endregion
	#region 成员方法
	void OnDestroy(){
		UIEquioInfoCompose.instance = null;
	}

	/// <summary>
	/// 初始为打开常规攻击页面或相应页面
	/// </summary>
	public void Init(string itemId = null)
	{
		// NGUI's EventDelegate.Set replaces the existing handler list, so calling Init again does
		// not stack click handlers.
		EventDelegate.Set(this.toNormalAttack.onClick, this.NormalAttack);
		EventDelegate.Set(this.toNormalDefense.onClick, this.NormalDefense);
		EventDelegate.Set(this.toOrnaments.onClick, this.Ornaments);
		EventDelegate.Set(this.toShoes.onClick, this.Shoes);
		EventDelegate.Set(this.toScreening.onClick, this.Screen);

		this.toNormalAttack.GetComponent<UIToggle> ().value = true;
		this.toNormalAttack.GetComponent<UIToggle> ().value = false;
		this.toNormalDefense.GetComponent<UIToggle> ().value = false;
		this.toOrnaments.GetComponent<UIToggle> ().value = false;
		this.toShoes.GetComponent<UIToggle> ().value = false;
		if (itemId == null) {
			this.toNormalAttack.GetComponent<UIToggle> ().value = true;
			this.NormalAttack ();
		} else {
			int equipType = ItemPrototypeLoad.GetTypeByItemId(itemId);
			// Types 0 and 1 both open the attack tab because GetEquipList(0) merges in type 1
			// entries. A type outside 0 to 4 selects no tab and loads no list.
			switch (equipType) {
			case 0:
			case 1:
				this.toNormalAttack.GetComponent<UIToggle> ().value = true;
				this.NormalAttackS (itemId);
				break;
			case 2:
				this.toNormalDefense.GetComponent<UIToggle> ().value = true;
				this.NormalDefenseS (itemId);
				break;
			case 3:
				this.toOrnaments.GetComponent<UIToggle> ().value = true;
				this.OrnamentsS (itemId);
				break;
			case 4:
				this.toShoes.GetComponent<UIToggle> ().value = true;
				this.ShoesS (itemId);
				break;
			}
		}
		
	}
	
	private void NormalAttack()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		this.GetEquipList(0);
		this.nowType = 0;
	}
	
	private void NormalDefense()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		this.GetEquipList(2);
		this.nowType = 2;
	}
	
	private void Ornaments()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		this.GetEquipList(3);
		this.nowType = 3;
	}
	
	private void Shoes()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		this.GetEquipList(4);
		this.nowType = 4;
	}
	
	/// <summary>
	/// The S variants do what the tab handlers do and also pass an item id, so GetEquipList can
	/// preselect that item's row.
	/// </summary>
	private void NormalAttackS(string itemId = null)
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		this.GetEquipList(0, itemId);
		this.nowType = 0;
	}
	
	private void NormalDefenseS(string itemId = null)
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		this.GetEquipList(2, itemId);
		this.nowType = 2;
	}
	
	private void OrnamentsS(string itemId = null)
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		this.GetEquipList(3, itemId);
		this.nowType = 3;
	}
	
	private void ShoesS(string itemId = null)
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		this.GetEquipList(4, itemId);
		this.nowType = 4;
	}
	
	private void Screen()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		this.screenPanel.InitCompose();
	}
	
	public void Refresh()
	{
		// Reloads the current tab with no target item, so selection falls back to the first row.
		this.GetEquipList(this.nowType);
	}
	
	// 设置每一个单元格的信息逻辑
	void SetOneEquipComposeData(GameObject go, int wrapIndex, int index)
	{
		UIEquipComposeItem t = go.GetComponent<UIEquipComposeItem>();
		
		// Cells are recycled, so index is checked against the current data. The name is
		// zero-padded, for example index 4 becomes "005".
		if (t != null && index >= 0 && index < nowItemEvolveList.Count)
		{
			go.name = string.Format("{0:D3}", index + 1);
			t.Init(nowItemEvolveList[index]);
		}
	}
	
	private void GetEquipList(int type, string toItemId = null)
	{
		
		List<ItemEvolve> list = GameData.instance.summoner.roleData.equipAgent.m_resolveAgentNew.GetItemEvoleByType(type);
		int temp = 0;
		// 配置表中普通攻击(武器)对应的类型说明有错误
		if (type == 0) {
			// The attack tab shows type 0 and type 1 entries together.
			list.AddRange(GameData.instance.summoner.roleData.equipAgent.m_resolveAgentNew.GetItemEvoleByType(1));
		}
		if (UIEquipInfoScreen.instance != null){
			list = UIEquipInfoScreen.instance.GetComposeScreen(list);
		}
		list = SortItemDataList(list);
		// The detail panel is hidden while the list is empty.
		if (list.Count == 0) {
			UIEquipInfoComposeDetail.instance.gameObject.SetActive (false);
		} else {
			UIEquipInfoComposeDetail.instance.gameObject.SetActive(true);
		}
		this.nowItemEvolveList = list;
		// temp ends as the index of the first entry whose targetItemId equals toItemId. It stays 0
		// when there is no target, no match, or the match is the first entry.
		for (int i = 0; i < list.Count; i++) {
			if (toItemId != null && toItemId == list [i].targetItemId) {
				temp = i;
				break;
			}
		}
		if(temp>0){
			// Only a nonzero match changes the list's chosen index. Otherwise m_choosedIndex keeps
			// its previous value.
			this.equipItemList.m_choosedIndex = temp;
		}
		this.equipItemList.SetListByCycle (list, this.SetOneEquipComposeData, false);
		
		//修改bug：sotyType为isCanCompose时，如果配表中可进阶的赋值为0的话，刷新时会发生数组越界
		List<UIEquipComposeItem> activeList = this.equipItemList.GetActive<UIEquipComposeItem>();
		
		// With temp 0, the first active row is toggled on and its detail shown right away.
		// Otherwise selection waits for MoveToTargetEquip to scroll to the target.
		if (temp == 0) {
			if (activeList.Count > 0 && list.Count>0)
			{
				activeList[0].GetComponent<UIToggle>().Set(true);
				activeList[0].ToDetail();
			}
			this.isMove = false;
		} else {
			this.isMove = true;
		}
		this.scrollDetail.ResetPosition();
		this.scrollDetail.UpdatePosition();
	}
	
	//移动到指定的Item
	public bool MoveToTargetEquip() {
		// Returns false when no target row was recorded, so the caller knows no scroll was
		// started. When the scroll ends, MoveEndChoose runs.
		if (this.isMove)
		{
			this.equipItemList.wrapContentEx.wrapMoveEndFunc = this.MoveEndChoose;
			this.equipItemList.wrapContentEx.WrapContentToOnePosition(this.equipItemList.m_choosedIndex);
		}
		return this.isMove;
	}
	
	// 选择指定的Item
	void MoveEndChoose() {
		// After scrolling, opens the detail of the first active row whose toggle is on.
		List<UIEquipComposeItem> activeList = this.equipItemList.GetActive<UIEquipComposeItem>();
		foreach (UIEquipComposeItem item in activeList)
		{
			if (item.GetComponent<UIToggle>().value == true)
			{
				item.ToDetail();
				break;
			}
		}
		MainThread.instance.nguiManager.equipInfoAgent.ShowEquipIsMax(null,null);
	}
	
	/// <summary>
	/// 排序进阶列表
	/// </summary>
	/// <returns>排序后的列表</returns>
	/// <param name="itemEvolveList">未排序的列表</param>
	private List<ItemEvolve> SortItemDataList(List<ItemEvolve> itemEvolveList)
	{
		List<ItemEvolve> list = itemEvolveList;

		// The sort happens in place, so the list passed in is itself reordered and returned.
		list.Sort(SortDetail);

		return list;
	}
	

	
	// 排序
	private int SortDetail(ItemEvolve a, ItemEvolve b)
	{
		// Order is: composable entries first, then entries with enough fragments, then lower
		// quality before higher. For example, two composable entries that both have enough
		// fragments, with qualities 3 and 5, put quality 3 first.
		if (GetIsCanCompose(a) && !GetIsCanCompose(b))
		{
			return -1;
		}
		else if (!GetIsCanCompose(a) && GetIsCanCompose(b))
		{
			return 1;
		}
		else
		{
			if (GetSuipianIsEnough(a) && !GetSuipianIsEnough(b)) {
				return -1;
			} else if (!GetSuipianIsEnough(a) && GetSuipianIsEnough(b)) {
				return 1;
			} else {
				if (ItemPrototypeLoad.GetItemPrototype(a.targetItemId).quality > ItemPrototypeLoad.GetItemPrototype(b.targetItemId).quality) {
					return 1;
				} else if (ItemPrototypeLoad.GetItemPrototype(a.targetItemId).quality < ItemPrototypeLoad.GetItemPrototype(b.targetItemId).quality) {
					return -1;
				} else {
					// The last tie-break is the numeric difference of the target ids. For example,
					// "1002" against "1005" gives -3, so the smaller id leads. The ids must parse
					// as integers.
					return int.Parse(a.targetItemId) - int.Parse(b.targetItemId);
				}
			}
		}
	}
	
	private bool GetSuipianIsEnough(ItemEvolve evolve) {
		string suipianId = ItemHomeConfigLoad.GetSuipianIdByItemId(evolve.targetItemId);
		int evolveNum = 0;
		// If the fragment is not among the materials, the requirement is 0, so any held count,
		// including 0, counts as enough.
		if (evolve.materials.ContainsKey(suipianId)) {
			evolveNum = evolve.materials[suipianId];
		}
		int suipianNum = UIGetItemNum.GetitemNum(suipianId);
		return suipianNum >= evolveNum;
	}
	
	/// <summary>
	/// 获得装备是否可以进阶
	/// </summary>
	/// <returns><c>true</c>, if is can compose was gotten, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	private bool GetIsCanCompose(ItemEvolve item)
	{
		bool isCanEvolve = true;
		Dictionary<string, int> dic = item.materials;
		// Equipment materials are counted as equip instances and other materials from the bag. The
		// first short material ends the check, and an empty material list counts as composable.
		foreach (KeyValuePair<string, int> de in dic) {
			if (ItemPrototypeLoad.GetItemPrototype (de.Key).IsEquipType ()) {
				if (GameData.instance.summoner.equip.GetEquipCountByItemId (de.Key).Count < de.Value) {
					isCanEvolve = false;
					break;
				}
			} else if (GameData.instance.summoner.bag.GetItemByID (de.Key) < de.Value) {
				isCanEvolve = false;
				break;
			}
		}
		return isCanEvolve;
	}
	#endregion

	void Awake(){
		UIEquioInfoCompose.instance = this;
	}
}
