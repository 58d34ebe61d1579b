/*
 * Builds and scrolls the level reward list. CreateItemBars creates one bar per entry and files it
 * under its 1-based index. SetData refreshes each bar's claim state and progress and picks a
 * starting scroll row, and SetBarState moves that row on to a claimable bar after a claim.
 * Enabling the panel repositions the grid and, a frame later, applies the row as a drag amount.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class UIActivityLevelPanel : MonoBehaviour { 
	[PackTool.Pack] public GameObject levelItemBarPrefab;
	public GameObject itemRootGO;
	public UIGrid m_grid;
	public UIScrollView levelScrollView;
	

	private int PosStartY;
	private UIActivityLevelItemBar[] itemBars;
	private UIActivityLevelPanelData mPanelData;
	private bool isDataInit;
	private float dragValue;
	private bool isCanDrag;

	public static UIActivityLevelPanel instance;
	 private int heightGap = 124;
	private int currentDragIndex = -1;
	private int visualIndex = -1;
	private int visualCount = 3;

	void OnEnable() {
		MainThread.instance.StartCoroutine(WaitActiveScroll());
		instance = this;
	}
	void OnDisable() {
	}

	private IEnumerator WaitActiveScroll()
	{
		if (m_grid != null) {
			m_grid.Reposition();
		}
		levelScrollView.ResetPosition();
		yield return 0;
		ScrollDrag();
	}


	public void CreateItemBars(UIActivityLevelPanelData levelData) {
		instance = this;
		if(null == levelData) 
		{
			Debuger.LogError("UIActivityLevelData levelData = null");
			return;
		}
		int barCount = levelData.itemBarDatas.Count;
		itemBars = new UIActivityLevelItemBar[barCount];
		for(int i = 0 ; i < barCount ; i++) 
		{
			GameObject newGameObj = NGUITools.AddChild(itemRootGO, levelItemBarPrefab);
			Transform newGameObjTs = newGameObj.transform;
			newGameObjTs.localPosition = new Vector3(0f, PosStartY - heightGap * i, 0f);
			UIActivityLevelItemBar itemBar = newGameObj.GetComponent<UIActivityLevelItemBar>();
			UIActivityLevelItemBarData itemBarData = levelData.itemBarDatas[i];
			itemBar.InitData(itemBarData);			
			// Bars are filed at index - 1, so indexes must be 1..count and distinct; a duplicate
			// overwrites a bar and leaves another slot null.
			itemBars[itemBarData.index - 1] = itemBar;
		}
	}
	private void InitDragValue(int barCount) 
	{
		// Three bars or fewer leave no row chosen and isDataInit false.
		if(barCount <= visualCount) {
			return;
		}
		visualIndex = barCount - visualCount;
		dragValue = 1.0f/visualIndex;
		InitCurrentDragIndex();
	}
	/// <summary>
	/// Picks the scroll row: the smallest claimable index minus 2, else the largest claimed index
	/// minus 1, else int.MinValue, which turns scrolling off. A first claimable index of 5 with 10
	/// bars gives row 3 of visualIndex 7, a drag amount of 3/7.
	/// </summary>
	private void InitCurrentDragIndex() {
		int minIndex = int.MaxValue;
		foreach(UIActivityLevelItemBar itemBar in itemBars) {
			UIActivityLevelItemBarData barData = itemBar.BarData;
			if(barData.getState == UIActivityGetState.canGet && minIndex >= barData.index) {
				minIndex = barData.index;
			}
		}
		if(minIndex == int.MaxValue) {
			minIndex = int.MinValue;
			foreach(UIActivityLevelItemBar itemBar in itemBars) {
				UIActivityLevelItemBarData barData = itemBar.BarData;
				if(barData.getState == UIActivityGetState.hasGet && minIndex <= barData.index) {
					minIndex = barData.index;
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
		if(currentDragIndex < 0) {
			isCanDrag = false;
		} else {
			if(currentDragIndex > visualIndex) {
				currentDragIndex = visualIndex;
			}
			isCanDrag = true;
		}
	}
	private void UpdateScrollBar() {
		if(isCanDrag) {
			float dragValueDegree = currentDragIndex * dragValue;

			levelScrollView.SetDragAmount(0.0f, dragValueDegree, false);
		}
	}
	private void ScrollDrag() {
		AdjustCurrentDragIndex();
		UpdateScrollBar();
	}

	public void SetData(UIActivityLevelPanelData levelData) {
		if(null == levelData) {
			Debuger.LogError("UIActivityLevelData levelData = null");
			return;
		}
		isDataInit = false;
        mPanelData = levelData;
		int barCount = levelData.itemBarDatas.Count;
		for(int i = 0 ; i < barCount ; i++) 
		{
			SetBarState(levelData.itemBarDatas[i].index, levelData.itemBarDatas[i].getState);
		}
		InitDragValue(barCount);
	}
	
	public void SetBarState(int index, UIActivityGetState getState) {
		UIActivityLevelItemBar barItem = itemBars[index - 1];
		barItem.SetRequestState(getState);
        barItem.SetProgress();
		// A claim moves the scroll row only after SetData has chosen an initial one.
		if(isDataInit) {
			if(getState == UIActivityGetState.hasGet) {
				currentDragIndex = index;
				//滑动到下一个可以领取的、或最小等级未领取
				SetBarStateCurrentScrollIndex();
			}
		}
	}

	/// <summary>
	/// Takes the highest claimable index above the claimed one, minus 2; claiming 4 with 6 and 8
	/// claimable gives row 6. If none lies above, it uses the smallest claimable index minus 2;
	/// with none at all the row becomes int.MaxValue - 2, which AdjustCurrentDragIndex clamps to
	/// the last page on the next enable.
	/// </summary>
	private void SetBarStateCurrentScrollIndex() {
		int tempIndex = currentDragIndex;
		foreach(UIActivityLevelItemBar itemBar in itemBars) {
			UIActivityLevelItemBarData barData = itemBar.BarData;
			if(barData.getState == UIActivityGetState.canGet && currentDragIndex < barData.index 
				&& tempIndex < barData.index) {
				tempIndex = barData.index;
			}
		}
		if(tempIndex == currentDragIndex) {
			int minIndex = int.MaxValue;
			foreach(UIActivityLevelItemBar itemBar in itemBars) {
				UIActivityLevelItemBarData barData = itemBar.BarData;
				if(barData.getState == UIActivityGetState.canGet && minIndex >= barData.index) {
					minIndex = barData.index;
				}
			}
			currentDragIndex = minIndex - 1;
		} else {
			currentDragIndex = tempIndex - 1;
		}
		currentDragIndex--;
	}

    public void SetProgress()
    {
        // Refreshes the level text on every bar from the current player level.
        for (int i = 0, dataLen = itemBars.Length; i < dataLen; i++)
        {
            UIActivityLevelItemBar item = itemBars[i];
            item.SetProgress();
        } 
    }
}
