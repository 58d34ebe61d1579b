/*
 * Provides a pager with previous and next buttons and an "index/total" label; for example,
 * SetData(2, 5) shows "2/5". SetEvent replaces both button handlers.
 */
using UnityEngine;
using System;

public class UIRankingPaging : MonoBehaviour
{
    public UIButton button_previous;
    public UIButton button_next;
    public UILabel label_text;

    public int index;
    public int total;

    public void SetEvent(Action previous, Action next)
    {
        // Clearing first stops repeated SetEvent calls from stacking handlers.
        ClickButtonEvent();
        button_previous.onClick.Add(new EventDelegate(previous.Invoke));
        button_next.onClick.Add(new EventDelegate(next.Invoke));
    }

    public void SetData(int index, int total)
    {
        this.index = index;
        this.total = total;
        label_text.text = index.ToString() + "/" + total.ToString();
    }


    void ClickButtonEvent()
    {
        button_next.onClick.Clear();
        button_previous.onClick.Clear();
    }
}
