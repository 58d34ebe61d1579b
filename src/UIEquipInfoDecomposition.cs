/*
 * Lists every equip not worn by a role in a cycling UIItemList for decomposition, sorted by
 * quality, star, level and item id. Each rebuild also resets equipItemIsChooseDic to false for
 * every listed equip key and clears UIEquipWillDecompItemManager. Rows are named by their 1-based
 * data index so the row components can be sorted back into data order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UIEquipInfoDecomposition : MonoBehaviour
{
	public static UIEquipInfoDecomposition instance;
	public UIScrollView scrollDetail;
	public float vertical_y;
	public UIItemList equipItemList;
	public List<Equip> equipDataList = new List<Equip>();
	private List<UIEquipDecompositionItemData> equipItemDataList = new List<UIEquipDecompositionItemData>();
	public List<UIEquipDecompositionItemData> m_equipItemDataList
	{
		get
		{
			return this.equipItemDataList;
		}
	}
	public Dictionary<int, bool> equipItemIsChooseDic = new Dictionary<int, bool>();
	private void Awake()
	{
		UIEquipInfoDecomposition.instance = this;
	}
	public void Init()
	{
		this.GetEquipList();
	}
	public void Refresh()
	{
		this.GetEquipList();
	}
	public void GetEquipList()
	{
		Dictionary<int, Equip> dictionary = GameData.instance.summoner.equip.GetEquips();
		var list = EditEquipList(dictionary);
		this.equipDataList = list;
		this.equipItemList.SetListByCycle<Equip>(list, new Action<GameObject, int, int>(this.SetOneEquipDecomposition), true);
		// Row components come from the item list, and sorting by the names set in
		// SetOneEquipDecomposition puts them in data order.
		this.equipItemDataList = this.equipItemList.Get<UIEquipDecompositionItemData>();
		this.equipItemDataList.Sort(new Comparison<UIEquipDecompositionItemData>(this.SortByName));
		UIEquipWillDecompItemManager.instance.Clear();
		this.scrollDetail.ResetPosition();
	}
	private int SortByName(UIEquipDecompositionItemData a, UIEquipDecompositionItemData b)
	{
		return string.Compare(a.gameObject.name, b.gameObject.name);
	}
	private void SetOneEquipDecomposition(GameObject go, int wrapIndex, int index)
	{
		UIEquipDecompositionItemData itemData = go.GetComponent<UIEquipDecompositionItemData>();
		if (itemData != null && index >= 0 && index < this.equipDataList.Count)
		{
			// Zero-padding makes string order match index order, e.g. index 0 becomes "001" and
			// index 11 becomes "012".
			go.name = string.Format("{0:D3}", index + 1);
			itemData.Init(this.equipDataList[index]);
		}
	}
	private List<Equip> EditEquipList(Dictionary<int, Equip> equipList)
	{
		List<Equip> list = new List<Equip>();
		this.equipItemIsChooseDic.Clear();
		foreach (KeyValuePair<int, Equip> pair in equipList)
		{
			// Only unworn equips are listed, and each starts unchosen.
			if (pair.Value.roleData == null) //未装备在英雄身体
			{
				list.Add(pair.Value);
				this.equipItemIsChooseDic.Add(pair.Key, false);
			}
		}
		list = this.SortItemDataList(list);
		return list;
	}
	private List<Equip> SortItemDataList(List<Equip> equipList)
	{
		List<Equip> list = equipList;
		// Sorts in place, so the list passed in is the one returned.
		list.Sort(new Comparison<Equip>(this.SortDetail));
		return list;
	}
    //排序规则: 品质 -> 星级 -> 等级 -> 物品ID
	private int SortDetail(Equip a, Equip b)
	{
		// Same quality: more stars first, then higher level, then the higher numeric item id, so
		// item ids must parse as integers.
		int quality = a.prototype.quality;
		int quality2 = b.prototype.quality;
		if (quality == quality2)
		{
			if (a.star == b.star)
			{
				if (a.level != b.level)
				{
					return b.level - a.level;
				}
				return int.Parse(b.itemid) - int.Parse(a.itemid);
			}
			else
			{
				return b.star - a.star;
			}
		}
		else
		{
			// When both qualities are 2 or below the higher one comes first, e.g. 2 before 1. In
			// every other case the lower one comes first, e.g. 3 before 4 and 1 before 3.
			if (quality <= 2 && quality2 <= 2)
			{
				return quality2.CompareTo(quality);
			}
			if (quality > 2 && quality2 > 2)
			{
				return quality.CompareTo(quality2);
			}
			return quality.CompareTo(quality2);
		}
	}
}
