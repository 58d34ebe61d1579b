/*
 * Plays a ten-item reveal. Init clones oneDrawItem ten times into two grids. SetValue fills the
 * clones and calls Play, which reveals items one at a time on Invoke timers while effect panels
 * fire on a repeating timer. Each item reports back through OnEndOne. After the tenth, End shows a
 * hint listing the extra items, and half a second later OtherEnd runs the caller's onPlayEnd once.
 * curLongType selects the start delay and the effect names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UITenDraw : MonoBehaviour
{



    public UITenDrawItem oneDrawItem;
    public UIGrid gridOne;
    public UIGrid gridTwo;

    public List<UITenDrawItem> drawItemCacheList = new List<UITenDrawItem>();

    Action onPlayEnd;
    public UIPanel fxPanel_0;

    public UIPanel[] fxPanelArr;

    bool isNeedPlayFx;

    /// <summary>
    /// Must run before SetValue. Each call appends ten more items to drawItemCacheList.
    /// </summary>
    public void Init()
    {

        for (int i = 0; i < 10; i++)
        {
            GameObject drawItem;

            drawItem = Instantiate(oneDrawItem.gameObject) as GameObject;

            drawItem.name = i.ToString();

            drawItem.transform.localPosition = Vector3.zero;

            UITenDrawItem item = drawItem.GetComponent<UITenDrawItem>();

            // Even indices go to gridOne at 0.9 scale with depth offset i. Odd ones go to gridTwo
            // at full scale with offset i*2. For example, item 3 gets offset 6 and item 4 gets
            // offset 4.
            if (i % 2 == 0)
            {
                drawItem.transform.parent = gridOne.gameObject.transform;
                drawItem.transform.localScale = new Vector3(0.9f,0.9f,0.9f);
                item.SetLayer(i);
            }
            else
            {
                drawItem.transform.parent = gridTwo.gameObject.transform;
                drawItem.transform.localScale = Vector3.one;
                item.SetLayer(i * 2);
            }

            drawItemCacheList.Add(item);
        }

    

        // Repositions both grids after all items are parented so they lay out their new children.
        gridOne.Reposition();
        gridTwo.Reposition();
    }

    UISlaveDrawLong.LongType curLongType;

    /// <summary>
    /// Only the first min(itemList.Count, cached count) items get data. EndNum is reset so the
    /// ending count starts from zero for this run.
    /// </summary>
    public void SetValue(UISlaveDrawLong.LongType p_curLongType,List<UIPanelDraw.GetItem> itemList, List<UIPanelDraw.GetItem> itemListOther,Action onPlayEnd)
    {
        curLongType = p_curLongType;
        EndNum = 0;
        this.onPlayEnd = onPlayEnd;
        showlistOhter = itemListOther;
        this.gameObject.SetActive(true);
        for(int i=0,len = itemList.Count;i<len;i++)
        {
            if(i < drawItemCacheList.Count)
            {
                drawItemCacheList[i].SetData(itemList[i],OnEndOne);
            }
        }

        Play();
    }

    List<UIPanelDraw.GetItem> showlistOhter;

    int EndNum;

    /// <summary>
    /// Counts item endings and calls End only on the tenth, then resets the count.
    /// </summary>
    void OnEndOne()
    {
        EndNum++;

        if(EndNum == 10)
        {
            EndNum = 0;
            
            End();
        }
    }

    int curIndex = 0;

    int index;

    void Play()
    {
        curIndex = 0;
        float time;
        // The first item appears after 1 s for small or 2.6 s for big.
        if(curLongType == UISlaveDrawLong.LongType.small)
        {
            time = 1f;
        }
        else
        {
            time = 2.6f;
        }

        isNeedPlayFx = true;

        Invoke("PlayItem", time);
    }

    /// <summary>
    /// Each call reveals one item and schedules the next with a shrinking gap of 0.3 -
    /// curIndex*0.025 seconds: 0.275 s after the first item, 0.05 s after the tenth. The extra call
    /// after the last item cancels the loop. The effects start together with the first item.
    /// </summary>
    void PlayItem()
    {
        if(isNeedPlayFx)
        {
            PlayFx();
            isNeedPlayFx = false;
        }

        if (curIndex < drawItemCacheList.Count)
        {
            drawItemCacheList[curIndex].Play();

            curIndex++;
            float time = 0.3f - curIndex * 0.025f;
            Invoke("PlayItem", time);
        }
        else
        {
            CancelInvoke("PlayItem");
        }
    }

    void PlayFx()
    {
        string fxName = "";

        if(curLongType == UISlaveDrawLong.LongType.small)
        {
            fxName = "fx_ui_baoxiang_huoyan";
        }
        else
        {
            fxName = "fx_ui_baoxiang_shuihua_1";
        }



        // After the main effect on fxPanel_0, one effect per panel in fxPanelArr fires every 0.6
        // s, starting 0.6 s in, until the array is used up and the repeat is cancelled.
        UIHelper.ShowUIEffect(fxPanel_0, fxName, false);

        index = 0;

        InvokeRepeating("PlayOneFx", 0.6f, 0.6f);
    }

    void PlayOneFx()
    {
        if (index < fxPanelArr.Length)
        {
            string fxName = "";

            if (curLongType == UISlaveDrawLong.LongType.small)
            {
                fxName = "fx_ui_baoxiang_zhaohuan";
            }
            else
            {
                fxName = "fx_ui_baoxiang_zhaohuan_1";
            }
            
     

            UIHelper.ShowUIEffect(fxPanelArr[index], fxName, false );
            index++;
        }
        else
        {
            CancelInvoke("PlayOneFx");
        }
    }

    void End()
    {
        // OtherEnd is scheduled before the hint is built. The hint appends count, a symbol and the
        // item name for each extra item; English uses a space as the symbol.
        Invoke("OtherEnd",0.5f);

        if (showlistOhter.Count > 0 )
        {
            string hintText = StrUtil.GetStr("抽取顶级宝藏一次，获得");
            string symbol = "个";

            if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
            {
                symbol = " ";
            }
            foreach (UIPanelDraw.GetItem item in showlistOhter)
            {
                hintText += item.count + symbol + MainThread.instance.itemManager.GetItemName(item.itemId, false);
            }

            MainThread.instance.nguiManager.hintPanel.ShowHint(hintText, 0);
        }   
    }

    /// <summary>
    /// onPlayEnd is cleared after the call, so it runs at most once per SetValue.
    /// </summary>
    void OtherEnd()
    {
        if (onPlayEnd != null)
        {
            onPlayEnd();
            onPlayEnd = null;
        }
    }
}
