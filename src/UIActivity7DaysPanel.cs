/*
 * Builds and scrolls the seven-day reward list. CreateItems instantiates one bar per entry,
 * heightGap apart, and wires its buttons. SetData then records this panel as the static instance
 * the bars read, fills each bar, picks a starting scroll row, and updates every bar's progress
 * text. On each enable a coroutine repositions the grid, resets the scroll view and, a frame
 * later, applies that row as a drag amount.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class UIActivity7DaysPanel : MonoBehaviour {
	[PackTool.Pack] public GameObject days7ItemBarPrefab;
	public GameObject days7ItemBarRoot;
	public UIGrid m_grid;
	public UIScrollView days7ScrollView;

	private int PosStartY;
	private UIActivity7DaysItemBar[] itemBars;
	private bool isDataInit;
	private float dragValue;
	private bool isCanDrag;

	public static UIActivity7DaysPanel instance;
	 private int heightGap = 124;
	private int currentDragIndex = -1;
	private int visualIndex = -1;
	private int visualCount = 3;



	void OnEnable() {
			// Started on MainThread.instance, so deactivating this panel does not stop the
			// coroutine.
			MainThread.instance.StartCoroutine(WaitActiveScroll());
	}
	void OnDisable() {
	}



	private IEnumerator WaitActiveScroll()
	{
		if (m_grid != null) {
			m_grid.Reposition();
		}
		days7ScrollView.ResetPosition();
		yield return 0;
		ScrollDrag();
	}

	public void CreateItems(UIActivity7DaysPanelData days7Data) {
		if(null == days7Data) 
		{
			Debuger.LogError("UIActivityLevelData levelData = null");
			return;
		}
		int barCount = days7Data.itemBarDatas.Count;
		itemBars = new UIActivity7DaysItemBar[barCount];
		for(int i = 0 ; i < barCount ; i++) 
		{
			GameObject newGameObj = NGUITools.AddChild(days7ItemBarRoot, days7ItemBarPrefab);
			Transform newGameObjTs = newGameObj.transform;
			newGameObjTs.localPosition = new Vector3(0f, PosStartY - heightGap * i, 0f);
			UIActivity7DaysItemBar itemBar = newGameObj.GetComponent<UIActivity7DaysItemBar>();
			UIActivity7DaysItemBarData itemBarData = days7Data.itemBarDatas[i];
			itemBar.InitData(itemBarData);
			itemBars[i] = itemBar;
		}
	}
	private void InitDragValue(int barCount) 
	{
		// With three bars or fewer no row is chosen and isDataInit stays false.
		if(barCount <= visualCount) 
		{
			return;
		}
		// dragValue is the drag amount per row: 7 bars give visualIndex 4 and 0.25 per row.
		visualIndex = barCount - visualCount;
		dragValue = 1.0f/visualIndex;
		InitCurrentDragIndex();
	}
	/// <summary>
	/// Picks the scroll row: the smallest claimable dayIndex minus 2, else the largest claimed
	/// dayIndex minus 1, else int.MinValue. A first claimable day of 4 gives row 2, a drag amount
	/// of 0.5 with 7 bars.
	/// </summary>
	private void InitCurrentDragIndex() {
		int minIndex = int.MaxValue;
		foreach(UIActivity7DaysItemBar itemBar in itemBars) {
			UIActivity7DaysItemBarData barData = itemBar.BarData;
			if(barData.getState == UIActivityGetState.canGet && minIndex >= barData.dayIndex) {
				minIndex = barData.dayIndex;
			}
		}
		if(minIndex == int.MaxValue) {
			minIndex = int.MinValue;
			foreach(UIActivity7DaysItemBar itemBar in itemBars) {
				UIActivity7DaysItemBarData barData = itemBar.BarData;
				if(barData.getState == UIActivityGetState.hasGet && minIndex <= barData.dayIndex) {
					minIndex = barData.dayIndex;
				}
			}
			currentDragIndex = minIndex;
		} else {
			currentDragIndex = minIndex - 1;
		}
		if(currentDragIndex != int.MinValue) {
			currentDragIndex--;
		}
		isDataInit = true;
	}
	private void AdjustCurrentDragIndex() {
		// A negative row turns scrolling off; a row past visualIndex is clamped to the last page.
		if(currentDragIndex < 0) {
			isCanDrag = false;
		} else {
			if(currentDragIndex > visualIndex) {
				currentDragIndex = visualIndex;
			}
			isCanDrag = true;
		}
	}
	private void UpdateScrollBar()
	{
		if(isCanDrag) {
			days7ScrollView.SetDragAmount (0.0f, currentDragIndex * dragValue, false);
        }
	}
	private void ScrollDrag() {
		AdjustCurrentDragIndex();
		UpdateScrollBar();
	}

	public void SetData(UIActivity7DaysPanelData days7Data) {
		instance = this;
		if(null == days7Data) {
			Debuger.LogError("UIActivity7DaysPanelData days7Data = null");
			return;
		}
		isDataInit = false;
		int barCount = days7Data.itemBarDatas.Count;
		for(int i = 0 ; i < barCount ; i++) {
			// Each entry's id is used as its itemBars index, so ids must run 0..count-1 in the
			// order CreateItems used.
			SetBarData(days7Data.itemBarDatas[i].id, days7Data.itemBarDatas[i]);
		}
		InitDragValue(barCount);
        SetProgress();
	}

	public void SetBarState(int index, UIActivity7DaysItemBarData getData) {
		UIActivity7DaysItemBar barItem = itemBars[index];
		barItem.SetRequestState(getData);
		if(isDataInit) {
			if(getData.getState == UIActivityGetState.hasGet) {
				// Only the row is recorded here; the view scrolls to it on the next enable.
				currentDragIndex = index;
			}
		}
	}

    public void SetProgress()
    {
        // Passes the scroll row plus one, plus one more if the bar at that position is claimable:
        // row 2 with bar 3 claimable gives 4 to every bar.
        int currentGetIndex = currentDragIndex < 0 ? 0 : currentDragIndex + 1;
        if (currentGetIndex < 7 && itemBars[currentGetIndex].getItemBarData() == UIActivityGetState.canGet)
        {
            currentGetIndex++;
        }

        foreach (UIActivity7DaysItemBar item in itemBars)
        {
            item.SetProgress(currentGetIndex);
        }
    }

	public void SetBarData(int index, UIActivity7DaysItemBarData barData) {
		UIActivity7DaysItemBar barItem = itemBars[index];
		barItem.SetData(barData);
	}
}
