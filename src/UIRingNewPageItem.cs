/*
 * One page-number button. SetPage stores the type, the page and the owner's change callback, names
 * the GameObject with the zero-padded page number and shows the unselected state. A click passes
 * the page number and the item itself to the callback, and SetPageActive switches between state 1
 * (selected) and state 0.
 */
using System;
using UnityEngine;

public class UIRingNewPageItem : MonoBehaviour
{
    public UIButton m_pageBtn;
    public UIItemEx m_pageItemState;
    public UILabel m_pageNumLable;
    public int m_ringType;
    public int m_pageNum = 1;
    private Action<int, UIRingNewPageItem> ChangePageEvent;
    public UIRingNewPageItem()
    {
    }

    public void SetPage(int type, int pageNum, Action<int, UIRingNewPageItem> changeFun)
    {
        this.m_ringType = type;
        this.m_pageNum = pageNum;
        this.ChangePageEvent = changeFun;
        // Zero-padded so that name sorting matches page order from 1 to 99: "02" sorts before
        // "10", while "2" would not.
        base.gameObject.name = pageNum.ToString("00");
        this.m_pageNumLable.text = this.m_pageNum.ToString();
        this.SetPageActive(false);
    }

    public void SetPageActive(bool active)
    {
        if (active)
        {
            this.m_pageItemState.SetState(1, true, true);
        }
        else
        {
            this.m_pageItemState.SetState(0, true, true);
        }
    }

    private void OnChangePage()
    {
        if (this.ChangePageEvent != null)
        {
            this.ChangePageEvent(this.m_pageNum, this);
        }
    }

    private void Start()
    {
        EventDelegate.Set(this.m_pageBtn.onClick, new EventDelegate.Callback(this.OnChangePage));
    }

    private void Update()
    {
    }
}
