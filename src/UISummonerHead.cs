/*
 * Runs the head picker. Init stores the update callback and uses the prefab itself as the first
 * pooled cell. Show builds one cell per key of SummonerHeadPictrue.allHeadPicture, reusing cells,
 * cloning new ones and hiding spares. A click sends the head id through
 * SummonerAgent.RequestSetSummonerImg with this picker as the target. The agent later calls
 * ReceiveChangeHeadResult, and on success this picker runs the callback and hides; on failure it
 * stays open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UISummonerHead : MonoBehaviour
{
	public UIButton button_close;
	public UIScrollView scrollview;
	public UIGrid grid;
	public UISummonerHeadItem prefab;
    private Action onUpdateHead;
	private List<UISummonerHeadItem> svCacheList = new List<UISummonerHeadItem>();

    public void Init(Action onUpdateHead)
	{
        this.onUpdateHead = onUpdateHead;
        EventDelegate.Add(this.button_close.onClick, new EventDelegate.Callback(this.Hide));
        this.prefab.Init(OnChangeHead);
        // The prefab counts as cell 0, so it shows a head too, and clones are parented next to it.
        this.svCacheList.Add(this.prefab);
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
		UpdateScrollview();
	}

	private void UpdateScrollview()
	{
        var ds = SummonerHeadPictrue.allHeadPicture;
        int i = 0;
        foreach (var key in ds.Keys)
        {
            if (i < this.svCacheList.Count)
            {
                this.svCacheList[i].gameObject.SetActive(true);
                this.svCacheList[i].gameObject.name = i.ToString().PadLeft(2, '0');
                this.svCacheList[i].SetData(key);
            }
            else
            {
                GameObject go = UnityEngine.Object.Instantiate(this.prefab.gameObject) as GameObject;
                UISummonerHeadItem item = go.GetComponent<UISummonerHeadItem>();
                go.name = i.ToString().PadLeft(2, '0');
                go.transform.parent = this.prefab.transform.parent;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                item.Init(OnChangeHead);
                item.SetData(key);
                this.svCacheList.Add(item);
            }
            i++;
        }
        // Cells beyond the number of heads are hidden, not destroyed, so they can be reused later.
        for(int k = ds.Count;k<this.svCacheList.Count;k++)
        {
            this.svCacheList[k].gameObject.SetActive(false);
        }
        this.grid.Reposition();
        this.scrollview.ResetPosition();
        return;
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
    private void OnChangeHead(string headId)
    {
        MainThread.instance.nguiManager.summonerAgent.RequestSetSummonerImg(this, headId);
    }
    public void ReceiveChangeHeadResult(bool result)
    {
        if (result)
        {
            if (this.onUpdateHead != null)
                this.onUpdateHead();
            this.Hide();
        }
    }
}
