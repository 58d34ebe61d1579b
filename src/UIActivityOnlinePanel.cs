/*
 * Builds the online-time reward list and scrolls it toward the first claimable bar. CreateItemBars
 * must come first: it instantiates one prefab per item at fixed spacing and stores the bars by id,
 * and SetBarState and the scroll logic depend on that array. SetData replays each bar's state,
 * then works out how far the list can scroll and which bar to start at. On each enable, a
 * coroutine repositions the grid, waits one frame and applies that scroll. The bar whose countdown
 * label should be updated is handed to UIActivityManager as activityOnlineTimeUpdateHandle.
 */
using UnityEngine;
using System.Collections;

public class UIActivityOnlinePanel : MonoBehaviour
{
    public GameObject onlineItemBarRoot;
    [PackTool.Pack]
    public GameObject onlineItemBarPrefab;
    public UIGrid m_grid;
    public UIScrollView onlineScrollView;

	/// <summary>
	/// Reassigned on each enable and each CreateItemBars call, so the most recently used instance
	/// wins.
	/// </summary>
	public static UIActivityOnlinePanel instance;

    /// <summary>
    /// Vertical distance between bars. PosStartY keeps its default of 0 here, so the bar at loop
    /// index 2 sits at y = -248.
    /// </summary>
    private float heightGap = 124f;
    private float PosStartY;

    /// <summary>
    /// A negative value means no scroll is applied.
    /// </summary>
    private int currentDragIndex = -1;
    private int visualIndex = -1;
    /// <summary>
    /// Number of bars visible at once; visualIndex = count - visualCount is the furthest scroll
    /// step.
    /// </summary>
    private int visualCount = 3;
    private bool isDataInit;

    private float dragValue;
    private bool isCanDrag;

    private UIActivityOnlineItemBar[] itemBars;

    void OnEnable()
    {
        if(MainThread.instance != null)
        {
            // The coroutine runs on MainThread; if that is missing, no scroll happens, but
            // instance is still set.
            MainThread.instance.StartCoroutine(WaitActiveScroll());
        }

        instance = this;
    }

    void OnDisable()
    {
    }

    IEnumerator WaitActiveScroll()
    {
        if(m_grid != null)
        {
            m_grid.Reposition();
        }

        onlineScrollView.ResetPosition();
        // Waits one frame after resetting the grid and scroll view so the drag amount is applied
        // to the final layout.
        yield return 0;

        ScrollDrag();
    }

    public void CreateItemBars(UIActivityOnlinePanelData panelData)
	{
		instance = this;
		if(panelData == null)
        {
            Debuger.LogError ("UIActivityLevelData levelData = null");
			return;
        }

        int itemBarCount = panelData.itemBarDatas.Count;
        itemBars = new UIActivityOnlineItemBar[itemBarCount];

        for(int index = 0; index < itemBarCount; index++)
        {
            var itemBarGo = NGUITools.AddChild(onlineItemBarRoot, onlineItemBarPrefab);

            var itemTransform = itemBarGo.transform;
            itemTransform.localPosition = new Vector3(0, PosStartY - heightGap * index, 0);

            var itemBar = itemBarGo.GetComponent<UIActivityOnlineItemBar>();
            var barData = panelData.itemBarDatas[index];
            itemBar.InitData(barData);
            // Bars are stored at id-1, so ids must be exactly 1..count and distinct, or this index
            // goes out of range or overwrites a slot.
            itemBars[barData.id - 1] = itemBar;

            // The bar for the current online period gets the countdown callback.
            if (barData.id == UIActivityManager.Instance.activityPanelData.currentOnlineTimeIndex)
            {
                UIActivityManager.Instance.activityOnlineTimeUpdateHandle = new UIActivityManager.ActivityOnlineTimeUpdateDelegate(itemBar.UpdateTimeLabel);
            }
        }
    }

    /// <summary>
    /// With 3 or fewer bars there is nothing to scroll, so the method returns early and leaves
    /// isDataInit false. With 8 bars, visualIndex is 5 and dragValue is 0.2 per step.
    /// </summary>
    void InitDragValue(int barCount)
    {
        if(barCount <= visualCount)
        {
            return;
        }

        visualIndex = barCount - visualCount;

        dragValue = 1 / (float)visualIndex;

        InitCurrentDragIndex();
    }
    
    void InitCurrentDragIndex()
    {
        // Finds the smallest id whose state is canGet or cdGet. The drag index is two below that
        // id, so the bar just before it appears at the top; id 4 gives currentDragIndex 2. If no
        // bar matches, the result is huge and later clamps to visualIndex.
        int currentId = int.MaxValue;

        foreach(var itemBar in itemBars)
        {
            var barData = itemBar.BarData;
            
            if(barData.getState == UIActivityGetState.canGet ||
                barData.getState == UIActivityGetState.cdGet)
            {
                if(currentId >= barData.id)
                {
                    currentId = barData.id;
                }
            }
        }

        currentDragIndex = currentId - 1;
        currentDragIndex--;

        isDataInit = true;
    }

    void AdjustCurrentDragIndex()
    {
        // A negative index, such as id 1 giving -1, turns scrolling off; a larger one is clamped
        // to the last scroll step.
        if(currentDragIndex < 0)
        {
            isCanDrag = false;
            return;
        }

        if(currentDragIndex > visualIndex)
        {
            currentDragIndex = visualIndex;
        }

        isCanDrag = true;
    }

    void UpdateScrollBar()
    {
        if(isCanDrag)
        {
            // Vertical drag amount between 0 and 1; index 2 with dragValue 0.2 gives 0.4.
            onlineScrollView.SetDragAmount(0, currentDragIndex * dragValue, false);
        }
    }

    void ScrollDrag()
    {
        AdjustCurrentDragIndex();
        UpdateScrollBar();
    }

    public void SetData(UIActivityOnlinePanelData onlineData)
    {
        if(onlineData == null)
        {
            Debuger.LogError("UIActivityOnlinePanelData onlineData = null");
            return;
        }

        // Cleared so that replaying states below cannot move currentDragIndex; InitDragValue
        // recomputes it afterwards.
        isDataInit = false;

        var itemBarCount = onlineData.itemBarDatas.Count;
        for(int dataIndex = 0; dataIndex < itemBarCount; dataIndex++)
        {
            SetBarState(onlineData.itemBarDatas[dataIndex].id, onlineData.itemBarDatas[dataIndex].getState);
        }

        InitDragValue(itemBarCount);
    }

    public void SetBarState(int index, UIActivityGetState getState)
    {
        // index is the bar id, so it is 1-based.
        var itemBar = itemBars[index - 1];
        
        if (getState == UIActivityGetState.cdGet)
        {
            // A bar in cooldown takes over the countdown callback; if several are in cooldown, the
            // last one processed keeps it.
            UIActivityManager.Instance.activityOnlineTimeUpdateHandle = new UIActivityManager.ActivityOnlineTimeUpdateDelegate(itemBar.UpdateTimeLabel);
        }

        itemBar.SetRequestState(getState);

        if(isDataInit)
        {
            if (getState == UIActivityGetState.hasGet)
            {
                // After init, a newly claimed bar becomes the drag target; it takes effect the
                // next time WaitActiveScroll runs.
                currentDragIndex = index - 1;
            }
        }
    }
}
