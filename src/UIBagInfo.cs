/*
 * Shows the bag sub-panel: the gold and RMB totals plus a grid of item stacks. Show activates the
 * panel and calls UpdateBag, which sets the two labels and starts the UpdateScrollview coroutine.
 * Over several frames the coroutine splits each bag entry into stacks, sorts them, grows a
 * reusable pool of cells in rows of seven, fills the cells and blanks the rest, then repositions
 * the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class UIBagInfo : MonoBehaviour
{
	public UIButton button_close;
	public UIScrollView scrollview;
	public UIGrid grid;
	public UIBagInfoItem prefab;
	public UILabel label_gold;
	public UILabel label_RMB;
	public UIButton button_addGold;
	public UIButton button_addRMB;
	/// <summary>
	/// A pool of cells kept across openings. It only grows; cells past the current stack count are
	/// given null so they show as empty.
	/// </summary>
	public List<UIBagInfoItem> svCacheList = new List<UIBagInfoItem>();

	/// <summary>
	/// Each call adds another click handler, so this runs once, from UIPanelSummonerInfo.InitImp.
	/// </summary>
	public void Init()
	{
		EventDelegate.Add(button_close.onClick, new EventDelegate.Callback(this.Hide));
		EventDelegate.Add(button_addGold.onClick, new EventDelegate.Callback(this.OnAddGold));
		EventDelegate.Add(button_addRMB.onClick, new EventDelegate.Callback(this.OnAddRMB));
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
		this.UpdateBag();
	}

	private void OnAddRMB()
	{
		MainThread.instance.nguiManager.ClosePanelImmediate(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SUMMONER_INFO));
		MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE, null);
	}

	private void OnAddGold()
	{
		MainThread.instance.nguiManager.ClosePanelImmediate(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SUMMONER_INFO));
		NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_SHOP, null, false);
	}

	public void UpdateBag()
	{
		// Money id 0 is shown through Money.GetGoldShow and id 1 as a plain number. Each label is
		// written only when its text differs.
		int byId = GameData.instance.summoner.money.GetById(0);
		string goldShow = Money.GetGoldShow(byId, 99999);
		if (this.label_gold.text != goldShow)
		{
			this.label_gold.text = goldShow;
		}
		byId = GameData.instance.summoner.money.GetById(1);
		goldShow = byId.ToString();
		if (this.label_RMB.text != goldShow)
		{
			this.label_RMB.text = goldShow;
		}
		// Every call starts a new coroutine, so two quick calls run two refreshes over the same
		// pool.
		base.StartCoroutine(this.UpdateScrollview());
	}

	private IEnumerator UpdateScrollview()
	{
		Dictionary<string, SummonerBag.BagInfo> bag = GameData.instance.summoner.bag.GetBag();
		List<SummonerBag.BagInfo> bagList = new List<SummonerBag.BagInfo>();
		foreach (SummonerBag.BagInfo bagInfo in bag.Values)
		{
			ItemPrototype prototype;
			// An item with no prototype is logged and left out of the grid.
			ItemPrototype itemPrototype = prototype = ItemPrototypeLoad.GetItemPrototype(bagInfo.itemid);
			if (prototype == null)
			{
				Debuger.LogError("UIRoleBags error.cannot find itemPrototype.id=" + bagInfo.itemid);
			}
			else
			{
				if (!prototype.IsNeedShowInBag())
				{
					continue;
				}
                // Splits an entry into full stacks of prototype.forlder plus a remainder. For
                // example, a count of 25 with forlder 10 gives two stacks of 10 and one of 5.
                int fullStacks = bagInfo.count / prototype.forlder;
                int remainder = bagInfo.count % prototype.forlder;
				for (int i = 0; i < fullStacks; i++)
				{
					SummonerBag.BagInfo stack = new SummonerBag.BagInfo();
					stack.count = prototype.forlder;
					stack.itemid = bagInfo.itemid;
					bagList.Add(stack);
				}
				if (remainder > 0)
				{
					SummonerBag.BagInfo remainderStack = new SummonerBag.BagInfo();
					remainderStack.itemid = bagInfo.itemid;
					remainderStack.count = remainder;
					bagList.Add(remainderStack);
				}
			}
		}
        // Each yield return 0 waits one frame, which spreads the build, the sort and the fill
        // across frames.
        yield return 0;
        // Sorts by item type sort index, then by numeric item id within a type. Ids are parsed as
        // ints, so "9" sorts before "10", and an id that is not numeric makes int.Parse throw.
        bagList.Sort(delegate(SummonerBag.BagInfo o1, SummonerBag.BagInfo o2)
        {
            int itemTypeSortIndex = ItemTypeLoad.GetItemTypeSortIndex(o1.itemid);
            int itemTypeSortIndex2 = ItemTypeLoad.GetItemTypeSortIndex(o2.itemid);
            if (itemTypeSortIndex == itemTypeSortIndex2)
            {
                int id1 = int.Parse(o1.itemid);
                int id2 = int.Parse(o2.itemid);
                return id1.CompareTo(id2);
            }
            return itemTypeSortIndex.CompareTo(itemTypeSortIndex2);
        });
        yield return 0;
        int maxIndex = 0;
        if (bagList.Count > this.svCacheList.Count)
        {
            // Adds whole rows of seven so that the pool ends larger than the stack count. For
            // example, 15 stacks with 7 cells gives (2 - 1 + 1) * 7 = 14 new cells, 21 in all.
            int cellsToAdd = (bagList.Count / 7 - this.svCacheList.Count / 7 + 1) * 7;
            for (int i = 0; i < cellsToAdd; i++)
            {
                GameObject cell = UnityEngine.Object.Instantiate(this.prefab.gameObject) as GameObject;
                cell.SetActive(true);
                UIBagInfoItem cellItem = cell.GetComponent<UIBagInfoItem>();
                cell.name = (this.svCacheList.Count + i).ToString().PadLeft(2, '0');
                cell.transform.parent = this.grid.transform;
                cell.transform.localScale = Vector3.one;
                cell.transform.localPosition = Vector3.zero;
                this.svCacheList.Add(cellItem);
            }
        }
        maxIndex = svCacheList.Count;
        for (int j = 0; j < bagList.Count; j++)
        {
            if (j < maxIndex)
            {
                // Cells are renamed by their position, so the names follow the sorted order.
                this.svCacheList[j].gameObject.name = j.ToString().PadLeft(2, '0');
                this.svCacheList[j].SetData(bagList[j]);
            }
            else
            {
                Debuger.LogError("计算有误:" + maxIndex);
            }
        }
        // Leftover cells from a larger earlier bag are cleared rather than destroyed.
        for (int k = bagList.Count; k < maxIndex; k++)
        {
            this.svCacheList[k].SetData(null);
        }
        yield return 0;
        // Runs a frame after the data is set, then resets the scroll position to the start.
        this.grid.Reposition();
        this.scrollview.ResetPosition();
    }

    public void Hide()
	{
		base.gameObject.SetActive(false);
	}
}
