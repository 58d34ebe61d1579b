/*
 * Popup that lists a hero's detailed attributes as name/value rows. SetHeroAttributes reuses
 * existing rows, creates new ones from the template only when the list grows, hides leftover rows
 * and asks the grid to lay them out again; both close buttons deactivate the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHeroAttributesWindow : MonoBehaviour
{
    public UIButton m_bgCloseBtn;
    public UIButton m_closeBtn;

    public UIGrid m_itemGrid;
    public GameObject m_attributeItemObject;

    private List<UIAttributeItem> m_attributeItems = new List<UIAttributeItem>();
    private List<AttributeTip.Tip> m_roleAttriTips;

    public void SetHeroAttributes(List<AttributeTip.Tip> roleAttriTips)
    {
        m_roleAttriTips = roleAttriTips;
        for (int i = 0; i < m_roleAttriTips.Count; i++)
        {
            // Rows are kept across calls: with 3 tips and 5 rows, rows 0 to 2 are refilled and
            // rows 3 and 4 are hidden below; with 7 tips, rows 5 and 6 are created.
            if (i < m_attributeItems.Count)
            {
                m_attributeItems[i].m_go.SetActive(true);
                m_attributeItems[i].SetLabel(m_roleAttriTips[i]);
            }
            else
            {
                CreateAttributeItem(m_roleAttriTips[i]);
            }
        }

        if (m_roleAttriTips.Count < m_attributeItems.Count)
        {
            for (int i = m_roleAttriTips.Count; i < m_attributeItems.Count; i++)
            {
                m_attributeItems[i].m_go.SetActive(false);
            }
        }

        m_itemGrid.repositionNow = true;
    }

    private void CreateAttributeItem(AttributeTip.Tip tips)
    {
        GameObject item = null;
        // The first row is the template object itself, so later clones copy whatever state row 0
        // is in.
        if (m_attributeItems.Count == 0)
        {
            item = m_attributeItemObject;
            item.SetActive(true);
        }
        else
        {
            item = Instantiate(m_attributeItemObject) as GameObject;
        }

        item.transform.parent = m_itemGrid.transform;
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        item.SetActive(true);

        UIAttributeItem attributeItem = new UIAttributeItem();
        attributeItem.m_go = item;
        attributeItem.m_name = item.GetComponent<UILabel>();
        // Each row expects a UILabel on its root for the name and one on its first child for the
        // value.
        attributeItem.m_value = item.transform.GetChild(0).GetComponent<UILabel>();
        attributeItem.SetLabel(tips);
        m_attributeItems.Add(attributeItem);
    }

    private void OnCloseWindow()
    {
        gameObject.SetActive(false);
    }

    #region Unity
    void Start()
    {
        // Puts the window on the hint panel's layer and hooks both close buttons to the same
        // handler.
        ComLayer.SetLayerInHierarchy(gameObject, NGUIManager.instance.hintPanel.gameObject.layer);
        EventDelegate.Add(m_bgCloseBtn.onClick, OnCloseWindow);
        EventDelegate.Add(m_closeBtn.onClick, OnCloseWindow);
    }

    void Update()
    {
    }
    #endregion

    public class UIAttributeItem
    {
        public GameObject m_go;
        public UILabel m_name;
        public UILabel m_value;

        public void SetLabel(AttributeTip.Tip tips)
        {
            m_name.text = tips.uitext;
            m_value.text = "+" + tips.uiValue;
        }
    }
}
