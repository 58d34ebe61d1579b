/*
 * Fills a pool of item GameObjects from a list, a JSON array or a dictionary, handing each entry
 * to its object by SendMessage with methodName. Objects left over are hidden or destroyed. SetItem
 * reuses pool slots by position and clones itemObj when the pool runs short, while SetItemOther
 * adds itemObjPrefab under prefabParent. Long lists can be paged: a window of chunks shifts as the
 * scroll view is dragged past either end. Lists can also be cycled through UIWrapContentEX with a
 * fixed number of objects. Toggle items record the selected index in choosedIndex through a
 * validator.
 */
using System.Collections.Generic;
using UnityEngine;
using PackTool;

public class UIItemList : MonoBehaviour {

	public enum PositionType{

		Horizontal,
		Vertical,
	}

	/// <summary>
	/// Spacing between items. It is used for manual placement when no grid is set, and as the row
	/// height in the paging scroll checks.
	/// </summary>
	public float vertical;
	public PositionType positionType;
	public UIScrollView scrollView;
	public UIGrid grid;
	public string methodName;
	/// <summary>
	/// lineNum divides the spacing in the scroll thresholds. ver is the extra margin subtracted in
	/// SetListByCache's bottom check.
	/// </summary>
	public int lineNum=1;
	public int ver= 200;

	public OptScrollCustom optScrollCustom;

	public UIWrapContentEX wrapContentEx;
	
	public GameObject itemObj;
	[Pack]
	public GameObject itemObjPrefab;
	public GameObject prefabParent;
	public List<GameObject> itemObjList;

	private int cacheNums=20;
	/// <summary>
	/// Paging window size, set to twice cacheNum; cacheNum 10 gives a window of 20 items.
	/// </summary>
	private int cacheMaxNum;
	public int m_cacheMaxNum
	{
		get
		{
			return cacheMaxNum;
		}
	}
	public int cacheNum;
	/// <summary>
	/// Most objects that SetListByCycle fills.
	/// </summary>
	public int cycleMaxNum;

	private int nowCacheNum;

	/// <summary>
	/// Data range currently placed in the pool by paging, from startIndex up to but not including
	/// targetIndex.
	/// </summary>
	private int startIndex;
	private int targetIndex;
	/// <summary>
	/// Selected item index, written by the toggle validators and compared with each toggle's
	/// chooseIndex.
	/// </summary>
	private int choosedIndex;
	public int m_choosedIndex{
		get { return choosedIndex; }
		set { choosedIndex = value; }
	}

	public System.Action func;
	/// <summary>
	/// Name prefix for pooled objects, taken from the template in Awake or "item" when there is
	/// none.
	/// </summary>
	private string firstName;

	private int itemListCount;
	private int cycleListCount;

	void Awake()
	{
		if(itemObj!=null)
		{
			firstName = itemObj.name;
		}else
		{
			firstName = "item";
		}
	}

	/// <summary>
	/// Starts paging. It stores the callback that FuncAction calls after shifting the window, and
	/// starts with the first 2*cacheNum items, or the whole list if it is shorter. With cacheNum 10
	/// over 35 items the window is 0..20.
	/// </summary>
	public void InitListByCache<T>(List<T> itemList, System.Action fun)
	{
		func = fun;
		
		cacheMaxNum = 2 * cacheNum;
		
		startIndex = 0;
		targetIndex = cacheMaxNum>= itemList.Count? itemList.Count : cacheMaxNum;

		if (scrollView != null)
		{
			scrollView.onDragFinished = FuncAction;
		}
		
		SetListByCache (itemList);
	}

	/// <summary>
	/// Fills pool slots from 0 with the current window, passing each item's absolute index so
	/// toggle selection holds across pages.
	/// </summary>
	public List<GameObject> SetListByCache<T>(List<T> itemList)
	{
		itemListCount = itemList.Count;

		// Clamps the window end to the list length; a window of 20..40 over 35 items becomes
		// 20..35.
		targetIndex = targetIndex > itemList.Count ? itemList.Count : targetIndex;

		int i = 0;
		for(int if_i = startIndex; if_i < targetIndex; if_i++)
		{
			var item = itemList[if_i];
			SetItem(item, i, if_i);
			i++;
		}

		for (int if_i = i; if_i < itemObjList.Count; if_i++)
		{
			if (itemObjList[if_i].gameObject.activeSelf)
			{
				itemObjList[if_i].gameObject.SetActive(false);
			}
		}

		// When the pool is larger than one chunk, the scroll is reset and then moved by its old
		// offset plus one chunk's height, keeping the same items in view. With cacheNum 10,
		// vertical 100 and lineNum 2, a chunk is 500 high, so y -10 moves up 490.
		if (itemObjList.Count <= cacheNum)
		{
			ResetPosition();
		}else
		{
			float lineFloat = 1 / (float)lineNum;
			if (scrollView.transform.localPosition.y < -2)
			{
				Vector3 vT = (Vector3.up * (scrollView.transform.localPosition.y + cacheNum * vertical * lineFloat));
				ResetPosition();
				scrollView.MoveRelative(vT);
			}
			else if(scrollView.transform.localPosition.y > (itemObjList.Count * vertical * lineFloat - scrollView.panel.baseClipRegion.w-ver))
			{
				Vector3 vT = (Vector3.up * (scrollView.transform.localPosition.y - cacheNum * vertical * lineFloat));
				ResetPosition();
				scrollView.MoveRelative(vT);
			}
		}

		return itemObjList;
	}
	
	/// <summary>
	/// Called when a drag ends. Past the top, the window moves back one chunk. Within 80 of the
	/// bottom, it moves forward one chunk if the window end is chunk-aligned and short of the list
	/// end. func is then called.
	/// </summary>
	private void FuncAction()
	{
		float lineFloat = 1 / (float)lineNum;
		if (scrollView.transform.localPosition.y < -4)
		{
			if (startIndex - cacheNum < 0)
			{
				return;
			}
			startIndex -= cacheNum;
			// The window end drops by its remainder when not chunk-aligned, otherwise by a full
			// chunk. With cacheNum 10, 20..35 becomes 10..30, and 20..40 also becomes 10..30.
			targetIndex -= targetIndex % cacheNum != 0 ? targetIndex % cacheNum : cacheNum;
			func();
		}
		else if(scrollView.transform.localPosition.y > (itemObjList.Count * vertical * lineFloat - scrollView.panel.baseClipRegion.w-80))
		{
			// A window end that is not aligned was clamped to the list length, so there is nothing
			// further; with 35 items, a window ending at 35 does not advance.
			if (targetIndex % cacheNum != 0 || targetIndex >= itemListCount)
			{
				return;
			}
			
			startIndex += cacheNum;
			targetIndex += cacheNum;
			
			func();
		}

	}

	/// <summary>
	/// Returns the UIWidget of every pooled object, active or not, in pool order. An entry is null
	/// where an object has no UIWidget.
	/// </summary>
	public List<UIWidget> GetShowList()
	{
		List<UIWidget> showList = new List<UIWidget> (itemObjList.Count);
		foreach (var item in itemObjList)
		{
			showList.Add (item.GetComponent<UIWidget>());
		}
		return showList;
	}

	/// <summary>
	/// Fills at most cycleMaxNum objects and lets UIWrapContentEX recycle them over indices
	/// 0..count-1. Each item shown is passed to FuncCallBack. choosedIndex is reset to 0 unless
	/// isResetChoosedIndex is false.
	/// </summary>
	public List<GameObject> SetListByCycle<T>(List<T> itemList, System.Action<GameObject, int, int> FuncCallBack, bool isResetChoosedIndex=true)
	{
		if (isResetChoosedIndex)
		{
			choosedIndex = 0;
		}

		this.FuncCallBack = FuncCallBack;
		
		int i = 0;

		foreach (var item in itemList)
		{
			if (i < cycleMaxNum)
			{
				SetItem(item, i);
			}
			else
			{
				break;
			}
			
			i++;
		}

		for (int if_i = i; if_i < itemObjList.Count; if_i++)
		{
			if (itemObjList[if_i].gameObject.activeSelf)
			{
				itemObjList[if_i].gameObject.SetActive(false);
			}
		}

		if (wrapContentEx != null)
		{
			wrapContentEx.onInitializeItem = wrapContentExCallBack;
			wrapContentEx.minIndex = 0;
			wrapContentEx.maxIndex = itemList.Count - 1;
			
			if (!wrapContentEx.isFirstTime())
			{
				wrapContentEx.SortAlphabetically();
			}
		}

		cycleListCount = itemList.Count;

		return itemObjList;
	}

	private System.Action<GameObject, int, int> FuncCallBack;
	/// <summary>
	/// Indices outside the list are ignored. For an in-range item, a toggle gets a validator once
	/// and takes realIndex as its chooseIndex. It is switched on only when realIndex matches
	/// choosedIndex, and the item then goes to FuncCallBack.
	/// </summary>
	private void wrapContentExCallBack(GameObject go, int wrapIndex, int realIndex)
	{

		if (realIndex >= 0 && realIndex < cycleListCount)
		{
			UIToggle itemToggle = go.GetComponent<UIToggle>();
			if (itemToggle != null)
			{
				if (itemToggle.validator == null)
				{
					itemToggle.validator = (bool isChoosed) => {
						if (isChoosed)
						{
							choosedIndex = itemToggle.chooseIndex;
						}
						return true;
					};
				}

				itemToggle.chooseIndex = realIndex;
				if (choosedIndex == realIndex)
				{
					itemToggle.Set(true);
				}
				else
				{
					itemToggle.Set(false);
				}
			}

			FuncCallBack(go, wrapIndex, realIndex);
		}
		else
		{

		}
		

	}

	/// <summary>
	/// Fills by array position. Objects past the array length are hidden, not removed.
	/// </summary>
	public List<GameObject> SetList(JSONArray array)
	{
		int i = 0;
		for (int if_i = 0; if_i < array.Count(); if_i++)
		{
			var item = array.getJSONObject(if_i);
			SetItem(item, if_i);
			i++;
		}
		for (int if_i = i; if_i < itemObjList.Count; if_i++)
		{
			if (itemObjList[if_i].gameObject.activeSelf)
			{
				itemObjList[if_i].gameObject.SetActive(false);
			}
		}

		return itemObjList;
	}
	
	/// <summary>
	/// No toggle index is passed here, so every toggle item is switched off.
	/// </summary>
	public List<GameObject> SetList<T>(List<T> itemList)
	{
		int i = 0;
		foreach (var item in itemList)
		{
			SetItem(item, i);
			i++;
		}

		for (int if_i = i; if_i < itemObjList.Count; if_i++)
		{
			if (itemObjList[if_i].gameObject.activeSelf)
			{
				itemObjList[if_i].gameObject.SetActive(false);
			}
		}

		return itemObjList;
	}


	/// <summary>
	/// New objects come from itemObjPrefab. Surplus objects are destroyed and removed, so the pool
	/// size matches the list. optScrollCustom is then given GetShowList to read the widgets.
	/// </summary>
	public List<GameObject> SetListOther<T>(List<T> itemList)
	{
		int i = 0;
		foreach (var item in itemList)
		{
			SetItemOther(item, i);
			i++;
		}

		int minLen = itemObjList.Count;
		for (int if_i = i; if_i < minLen; if_i++)
		{
			GameObject itemObj = itemObjList[if_i];
			Destroy(itemObj);
		}
		itemObjList.RemoveRange(i, itemObjList.Count - i);

		if (optScrollCustom != null)
		{
			optScrollCustom.Set(GetShowList);
		}

		return itemObjList;
	}
	
	/// <summary>
	/// Entries are filled in the dictionary's enumeration order, using values only.
	/// </summary>
	public List<GameObject> SetList<S, T>(Dictionary<S, T> itemDic)
	{
		int i = 0;
		foreach (var item in itemDic)
		{
			SetItem(item.Value, i);
			i++;
		}
		
		for (int if_i = i; if_i < itemObjList.Count; if_i++)
		{
			if (itemObjList[if_i].gameObject.activeSelf)
			{
				itemObjList[if_i].gameObject.SetActive(false);
			}
		}

		return itemObjList;
	}


	/// <summary>
	/// Reuses slot i if the pool has it, otherwise adds a new child under prefabParent. Without a
	/// grid, a new object is offset by i*vertical; i 3 with vertical 120 in Vertical mode moves
	/// down 360. It is named "_" plus the two-digit index, such as "_03".
	/// </summary>
	private void SetItemOther<T>(T item, int i, int itemIndex = -1)
	{
		if (i < itemObjList.Count)
		{
			UIToggle itemToggle = itemObjList[i].GetComponent<UIToggle>();
			if (itemToggle != null)
			{
				// instantTween is forced on, so toggle state changes apply without a tween.
				if (!itemToggle.instantTween)
				{
					itemToggle.instantTween = true;
				}
				
				if (itemIndex != -1)
				{
					// Only a toggle given a real index takes part in selection. A toggle that has
					// just received its validator starts off. One that already had a validator is
					// on only when its index matches choosedIndex.
					if (itemToggle.validator == null)
					{
						itemToggle.validator = (bool isChoosed) => {
							if (isChoosed)
							{
								choosedIndex = itemToggle.chooseIndex;
							}
							return true;
						};

						itemToggle.chooseIndex = itemIndex;
						itemToggle.Set(false);
					}
					else
					{
						itemToggle.chooseIndex = itemIndex;
						if (choosedIndex == itemIndex)
						{
							itemToggle.Set(true);
						}else
						{
							itemToggle.Set(false);
						}
					}
				}else
				{
					itemToggle.Set(false);
				}
			}

			itemObjList[i].gameObject.SetActive(true);
			itemObjList[i].SendMessage(methodName, item);
		}
		else
		{
			GameObject obj = NGUITools.AddChild(prefabParent, itemObjPrefab);
			
			UIToggle itemToggle = obj.GetComponent<UIToggle>();
			if (itemToggle != null)
			{
				if (!itemToggle.instantTween)
				{
					itemToggle.instantTween = true;
				}
				
				if (itemIndex != -1)
				{
					if (itemToggle.validator == null)
					{
						itemToggle.validator = (bool isChoosed) => {
							if (isChoosed)
							{
								choosedIndex = itemToggle.chooseIndex;
							}
							return true;
						};
						
						itemToggle.chooseIndex = itemIndex;
						itemToggle.Set(false);
					}
					else
					{
						itemToggle.chooseIndex = itemIndex;
						if (choosedIndex == itemIndex)
						{
							itemToggle.Set(true);
						}
						else
						{
							itemToggle.Set(false);
						}
					}
				}
				else
				{
					itemToggle.Set(false);
				}
			}
			
			if(grid == null)
			{
				switch (positionType)
				{
				case PositionType.Horizontal:
					obj.transform.localPosition = new Vector3(obj.transform.localPosition.x + i * vertical, obj.transform.localPosition.y, obj.transform.localPosition.z);
					break;
				case PositionType.Vertical:
					obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - i * vertical, obj.transform.localPosition.z);
					break;
				}
			}
			
			obj.name = "_" + i.ToString().PadLeft(2,'0');
			
			if (!obj.activeSelf)
			{
				obj.SetActive(true);
			}
			obj.SendMessage(methodName, item);
			
			itemObjList.Add(obj);
		}
	}
	

	
	/// <summary>
	/// Same slot logic as SetItemOther, but here a toggle matches choosedIndex as soon as its
	/// validator is set. Every object is named with firstName, such as "item_07".
	/// </summary>
	private void SetItem<T>(T item, int i, int itemIndex = -1)
	{
		if(i < itemObjList.Count)
		{
			UIToggle itemToggle = itemObjList[i].GetComponent<UIToggle>();
			if(itemToggle != null)
			{
				if (!itemToggle.instantTween)
				{
					itemToggle.instantTween = true;
				}
				
				if (itemIndex != -1)
				{
					if (itemToggle.validator == null)
					{
						itemToggle.validator = (bool isChoosed) => {
							if (isChoosed)
							{
								choosedIndex = itemToggle.chooseIndex;
							}
							return true;
						};
						
						itemToggle.chooseIndex = itemIndex;
						itemToggle.Set(choosedIndex == itemIndex);
					}
					else
					{
						itemToggle.chooseIndex = itemIndex;
						if (choosedIndex == itemIndex)
						{
							itemToggle.Set(true);
						}else
						{
							itemToggle.Set(false);
						}
					}
				}else
				{
					itemToggle.Set(false);
				}
			}

			itemObjList[i].gameObject.name = firstName + "_" + i.ToString().PadLeft(2,'0');
			itemObjList[i].gameObject.SetActive(true);
			itemObjList[i].SendMessage(methodName, item);
		}
		else
		{
			GameObject obj = Instantiate(itemObj.gameObject) as GameObject;
			
			UIToggle itemToggle = obj.GetComponent<UIToggle>();
			if (itemToggle != null)
			{
				if (!itemToggle.instantTween)
				{
					itemToggle.instantTween = true;
				}

				if (itemIndex != -1)
				{
					if (itemToggle.validator == null)
					{
						itemToggle.validator = (bool isChoosed) => {
							if (isChoosed)
							{
								choosedIndex = itemToggle.chooseIndex;
							}
							return true;
						};

						itemToggle.chooseIndex = itemIndex;
						itemToggle.Set(choosedIndex == itemIndex);
					}
					else
					{
						itemToggle.chooseIndex = itemIndex;
						if (choosedIndex == itemIndex)
						{
							itemToggle.Set(true);
						}
						else
						{
							itemToggle.Set(false);
						}
					}
				}
				else
				{
					itemToggle.Set(false);
				}
			}
			
			// A clone is placed beside the template under its parent, at the origin with unit
			// scale, before any manual offset.
			obj.transform.parent = itemObj.transform.parent;
			obj.transform.localPosition = Vector3.zero;;
			obj.transform.localScale = Vector3.one;
			
			if(grid == null)
			{
				switch (positionType)
				{
				case PositionType.Horizontal:
					obj.transform.localPosition = new Vector3(obj.transform.localPosition.x + i * vertical, obj.transform.localPosition.y, obj.transform.localPosition.z);
					break;
				case PositionType.Vertical:
					obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - i * vertical, obj.transform.localPosition.z);
					break;
				}
			}
			
			obj.name = firstName + "_" + i.ToString().PadLeft(2,'0');
			
			if (!obj.activeSelf)
			{
				obj.SetActive(true);
			}
			obj.SendMessage(methodName, item);
			
			itemObjList.Add(obj);
		}
	}
	
	/// <summary>
	/// Lays out the grid first, then resets the scroll view; either step is skipped when its
	/// component is not set.
	/// </summary>
	public void ResetPosition()
	{
		if (grid != null)
		{
			grid.Reposition();
		}
		if (scrollView != null)
		{
			scrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Returns the V of every pooled object that has one, active or not.
	/// </summary>
	public List<V> Get<V>() where V : MonoBehaviour
	{
		List<V> vList = new List<V>();
		foreach (var item in itemObjList)
		{
			V v = item.GetComponent<V>();
			if (v != null)
			{
				vList.Add(v);
			}else
			{
			}
		}
		return vList;
	}
	
	/// <summary>
	/// Like Get but for active objects only. GetOneActive indexes this list, so its i counts active
	/// items: with slots 0 and 2 active, i 1 is slot 2.
	/// </summary>
	public List<V> GetActive<V>() where V : MonoBehaviour
	{
		List<V> vList = new List<V>();
		foreach (var item in itemObjList)
		{
			V v = item.GetComponent<V>();
			if (v != null)
			{
				if (item.activeSelf)
				{
					vList.Add(v);
				}
			}else
			{
			}
		}
		return vList;
	}
	
	public V GetOneActive<V>(int i) where V : MonoBehaviour
	{
		List<V> vList = GetActive<V>();
		return vList[i];
	}
}
