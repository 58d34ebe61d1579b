/*
 * Popup that lists every equipped rune of a player. ShowRuneList collects the non-empty rune ids
 * and hides all existing icons. It then reuses those icons in order and clones the hidden template
 * for any extra runes, so icons are pooled across calls. Afterwards the grid is repositioned and
 * the parent scroll view reset. Either close button deactivates the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPlayerRuneWindow : MonoBehaviour
{
    public UIButton m_bgCloseBtn;
    public UIButton m_closeBtn;

    public GameObject m_runeItemObject;
    public UIGrid m_runeGrid;
    private UIScrollView m_scrollView;

    private RuneNewData m_runeData;
    private List<UIRuneIcon> m_runeItems = new List<UIRuneIcon>();
    private List<string> m_runeIds = new List<string>();

    public void ShowRuneList(RuneNewData runeData)
    {
        m_runeData = runeData;
        m_runeIds.Clear();
        // The template stays inactive so it is never displayed itself; each clone is activated
        // after Instantiate.
        if (m_runeItemObject.activeSelf)
        {
            m_runeItemObject.SetActive(false);
        }

        foreach (string runeId in m_runeData.m_rune_hole_id)
        {
            if (!string.IsNullOrEmpty(runeId) && runeId != "0")
            {
                m_runeIds.Add(runeId);
            }
        }

        if (m_runeItems.Count > 0)
        {
            foreach (UIRuneIcon runeIcon in m_runeItems)
            {
                runeIcon.gameObject.SetActive(false);
            }
        }

        // With five pooled icons and three runes, the first three icons are refilled and the other
        // two stay hidden; with seven runes, two more icons are cloned.
        for (int i = 0; i < m_runeIds.Count; ++i )
        {
            if (i < m_runeItems.Count)
            {
                m_runeItems[i].gameObject.SetActive(true);
                int star = m_runeData.RuneStar(m_runeIds[i]);
                m_runeItems[i].SetInit(m_runeIds[i], star, false);
            }
            else
            {
                int star = m_runeData.RuneStar(m_runeIds[i]);
                CreateRuneItem(m_runeIds[i], star);
            }
        }
        m_runeGrid.repositionNow = true;
        if( m_scrollView == null )
        {
            // The scroll view is looked up once on the grid's parent and cached; if there is none,
            // the reset is skipped.
            m_scrollView = m_runeGrid.transform.parent.GetComponent<UIScrollView>();
        }
        if( m_scrollView != null )
        {
            m_scrollView.ResetPosition();
        }
    }

    private UIRuneIcon CreateRuneItem(string itemId, int star )
    {
        GameObject itemShow = Instantiate(m_runeItemObject) as GameObject;
        itemShow.SetActive(true);
        // Local position and scale are reset after parenting, and the grid then places the clone
        // when it repositions.
        itemShow.transform.parent = m_runeGrid.transform;
        itemShow.transform.localPosition = Vector3.zero;
        itemShow.transform.localScale = Vector3.one;
        UIRuneIcon runeIcon = itemShow.GetComponent<UIRuneIcon>();
        runeIcon.SetInit(itemId, star, false);
        m_runeItems.Add(runeIcon);
        return runeIcon;
    }

    private void OnCloseWindow()
    {
        gameObject.SetActive(false);
    }

    void Start ()
    {
        m_runeItemObject.SetActive(false);
        EventDelegate.Add(m_bgCloseBtn.onClick, OnCloseWindow);
        EventDelegate.Add(m_closeBtn.onClick, OnCloseWindow);
    }

    void Update ()
    {
	
	}
}
