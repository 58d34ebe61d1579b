/*
 * One clickable hot-word entry: init strips a hot or new marker from the word and picks the item's
 * visual state from it. It then shows the cleaned text and passes that text to the callback when
 * the button is clicked.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;

public class UIHotWordItem : MonoBehaviour
{
    public UIButton m_btnAsk;
    public UILabel m_lblHotWord;
    public GameObject m_objNewMark;
    public UIItemEx stateEx;

    public enum TipType
    {
        Normal,
        Hot,
        New,
    }

    protected Action<string> onClickCallBack;
    protected string content;

    public virtual void init(string hotWord, bool isShowNewMark, Action<string> clickCallBack)
    {
        int state = (int)GetMatchText(ref hotWord);
        if (m_lblHotWord != null)
        {
            m_lblHotWord.text = hotWord;
        }
        stateEx.SetState(state);
        content = hotWord;

        if (m_btnAsk != null)
        {
            EventDelegate.Set(m_btnAsk.onClick, askHotWord);
        }
        onClickCallBack = clickCallBack;
    }

    protected void askHotWord()
    {
        if (null != onClickCallBack)
        {
            onClickCallBack(content);
        }
    }

    /// <summary>
    /// Only a whole string of the form ·&lt;hot&gt;…&lt;/hot&gt;· or ·&lt;new&gt;…&lt;/new&gt;·
    /// matches; the tags are removed but the · characters stay. Example:
    /// "·&lt;hot&gt;abc&lt;/hot&gt;·" becomes "·abc·" and returns Hot. Any other text is left
    /// unchanged and returns Normal.
    /// </summary>
    protected TipType GetMatchText(ref string content)
    {
        Regex myRegHot = new Regex(@"^·<hot>.*</hot>·$");
        Match sHot = myRegHot.Match(content);
        if (sHot.Success)
        {
            content = content.Replace("<hot>", string.Empty).Replace("</hot>", string.Empty);
            return TipType.Hot;
        }
        Regex myRegNew = new Regex(@"^·<new>.*</new>·$");
        Match sNew = myRegNew.Match(content);
        if (sNew.Success)
        {
            content = content.Replace("<new>", string.Empty).Replace("</new>", string.Empty);
            return TipType.New;
        }
        return TipType.Normal;
    }
}
