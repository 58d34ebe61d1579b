using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts and buttons shown on top of the screen (messages such as "resource pack not found" with
/// a quit button). Each added entry stays until it is cancelled; a button calls its function with
/// its parameter when clicked (Click). Added texts are also written to the log.
/// </summary>
public class GUITextShow : SingletonMonoBehaviour<GUITextShow>
{
    public delegate void OnButtonClick(object p);

    public class TextInfo
    {
        public string text;
        public OnButtonClick click;
        public object p;
        public int order;

        public bool isButton
        {
            get { return click != null; }
        }

        /// <summary>
        /// Presses the button.
        /// </summary>
        public void Click()
        {
            if (click != null)
            {
                click(p);
            }
        }
    }

    static List<TextInfo> sTextList = new List<TextInfo>();

    public static List<TextInfo> TextList
    {
        get { return sTextList; }
    }

    public static TextInfo AddText(string text)
    {
        return Add(text, null, null, -1);
    }

    /// <summary>
    /// order places the entry in the list (-1 = at the end).
    /// </summary>
    public static TextInfo AddButton(string text, OnButtonClick click, object p = null, int order = -1)
    {
        return Add(text, click, p, order);
    }

    static TextInfo Add(string text, OnButtonClick click, object p, int order)
    {
        TextInfo info = new TextInfo();
        info.text = text;
        info.click = click;
        info.p = p;
        info.order = order;
        lock (sTextList)
        {
            if (order < 0 || order >= sTextList.Count)
            {
                sTextList.Add(info);
            }
            else
            {
                sTextList.Insert(order, info);
            }
        }
        Debug.Log(text);
        return info;
    }

    public static void Cannel(TextInfo info)
    {
        lock (sTextList)
        {
            sTextList.Remove(info);
        }
    }

    public static void CannelList(List<TextInfo> list)
    {
        lock (sTextList)
        {
            for (int i = 0; i < list.Count; i++)
            {
                sTextList.Remove(list[i]);
            }
        }
        list.Clear();
    }
}
