/*
 * Activity-column hot-word item. It passes the word by ref to GetMatchText, casts the result to
 * int to pick the stateEx state, then shows and stores the word as GetMatchText left it.
 */
using UnityEngine;
using System;

public class UIActivityCollumnItem : UIHotWordItem
{
    public override void init(string hotWord, bool isShowNewMark, Action<string> clickCallBack)
    {
        int nType = (int)GetMatchText(ref hotWord);

        if (m_lblHotWord != null)
            m_lblHotWord.text = hotWord;

        stateEx.SetState(nType, true, true);

        content = hotWord;

        if (m_btnAsk != null)
            EventDelegate.Set(m_btnAsk.onClick, askHotWord);

        onClickCallBack = clickCallBack;
    }
}
