/*
 * Pages hot words into an item-list template, showHotWordCount at a time. onReceiveHotWord parses
 * the reply into words split on '|', and vertical drags on the scroll view turn to the next or
 * previous page. The template asks canShowNextHotWord whether to create another item and calls
 * setHotWordItem to fill it, so init must register both before any words arrive.
 */
using UnityEngine;
using System;

public class UIHotWordLayout : MonoBehaviour 
{
    public int showHotWordCount = 9;

    private string[] hotWordDataList;
    private int nPageIndex = 0;
    private int nHasBrowsePageIndex = -1;

    public ItemListTemplate hotWordList;
    public UIScrollView m_svScrollView;
    public string requestKeyWord;
    private System.Action<string> onClickCallBack;
    private Vector3 scrollViewPosition = Vector3.zero;

    public void init(System.Action<string> clickCallBack)
    {
        nPageIndex = 0;
        nHasBrowsePageIndex = -1;
        if (m_svScrollView != null)
        {
            m_svScrollView.onDragStarted = onDragStarted;
            m_svScrollView.onDragFinished = onDragFinished;
        }
        if (hotWordList != null)
        {
            hotWordList.init(canShowNextHotWord, setHotWordItem);
        }
        onClickCallBack = clickCallBack;
    }

    public void onReceiveHotWord(string firstText, string contentText)
    {
        hotWordDataList = getHotWord(contentText);
        if (hotWordList != null)
        {
            hotWordList.updateItem();
        }
        nHasBrowsePageIndex = nPageIndex;
    }

    public int getHotWordCount()
    {
        if (hotWordDataList == null)
        {
            return 0;
        }
        return hotWordDataList.Length;
    }

    private string[] getHotWord(string text)
    {
        string output;
        UtilAllianceElves.StandardText(out output, text);
        output = output.Replace("\n", string.Empty);
        // Line breaks are removed and empty pieces dropped, so "a|\nb||c" gives a, b and c.
        return output.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
    }

    // 回调
    private bool canShowNextHotWord()
    {
        // Words left for the current page: with 20 words, page 2 and 9 per page this gives 20 - 18
        // = 2, so at most 2 items are shown.
        int hotWordLeftCount = hotWordDataList.Length - nPageIndex * showHotWordCount;
        int showItemCount = Math.Min(hotWordLeftCount, showHotWordCount);
        if (hotWordList.currentItemIndex < showItemCount)
        {
            return true;
        }
        return false;
    }

    // 回调
    private void setHotWordItem(GameObject go)
    {
        UIHotWordItem hotWordItem = go.GetComponent<UIHotWordItem>();
        if (hotWordItem != null)
        {
            // currentItemIndex counts from 1 here: on page 1 with 9 per page, currentItemIndex 1
            // picks word index 1 + 9 - 1 = 9.
            int hotWordIndex = hotWordList.currentItemIndex + nPageIndex * showHotWordCount - 1;
            bool showNewMark = true;
            hotWordItem.init(hotWordDataList[hotWordIndex], showNewMark, onClickCallBack);
        }
    }

    private void onDragStarted()
    {
        scrollViewPosition = m_svScrollView.transform.localPosition;
    }

    private void onDragFinished()
    {
        // A drag that moves the view up by more than 130 units turns to the next page, and one
        // that moves it down by more than 120 turns to the previous page; smaller drags change
        // nothing.
        Vector3 deltaPosition = m_svScrollView.transform.localPosition - scrollViewPosition;
        if (deltaPosition.y > 130f)
        {
            this.nextPage();
        }
        else if (deltaPosition.y < -120f)
        {
            this.prePage();
        }
    }

    private void nextPage()
    {
        // Stops on the last page: with 18 words at 9 per page, page 1 is the last because (1+1)*9
        // >= 18.
        if ((nPageIndex + 1) * showHotWordCount >= hotWordDataList.Length)
        {
            return;
        }

        nPageIndex++;
        if (hotWordList != null)
        {
            hotWordList.updateItem();
        }
        // nHasBrowsePageIndex keeps the highest page reached so far.
        if (nPageIndex > nHasBrowsePageIndex)
        {
            nHasBrowsePageIndex = nPageIndex;
        }
    }

    private void prePage()
    {
        if (nPageIndex <= 0)
        {
            return;
        }
        nPageIndex--;
        if (hotWordList != null)
        {
            hotWordList.updateItem();
        }
    }
}
