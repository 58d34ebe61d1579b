/*
 * Shows one item per difficulty in the data, reusing item copies made from the template under the
 * grid and hiding the spare ones; InitImp must run first so the template stays hidden and the
 * close button is bound.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The difficulty choice of a war studio boss (prefab WarStudioChooseDifficultyPanel): one
/// WarStudioDifficultyItem a difficulty, copied from itemTemplate into the grid; an item's button
/// enters the battle.
/// </summary>
public class UIWarStudioChooseDifficultyPanel : UIPanelBase
{
    public UIGrid grid;
    public WarStudioDifficultyItem itemTemplate;
    public UIButton btnClose;

    /// <summary>
    /// Copies made so far; the list only grows, so copy i shows entry i of the latest data.
    /// </summary>
    List<WarStudioDifficultyItem> m_items = new List<WarStudioDifficultyItem>();

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        isLayerOne = false;
        if (itemTemplate != null)
            itemTemplate.gameObject.SetActive(false);
        if (btnClose != null)
            EventDelegate.Set(btnClose.onClick, ClosePanel);
    }

    public override void UpdatePanel(object parms)
    {
        WarStudioChooseDifficultyData data = parms as WarStudioChooseDifficultyData;
        // Null or another parameter type leaves the items as they were.
        if (data == null)
        {
            return;
        }
        List<WarStudioDifficultyItemData> datas = data.difficultyItemDatas;
        for (int i = 0; i < datas.Count; i++)
        {
            if (i >= m_items.Count)
            {
                GameObject go = NGUITools.AddChild(grid.gameObject, itemTemplate.gameObject);
                m_items.Add(go.GetComponent<WarStudioDifficultyItem>());
            }
            // Copies of the hidden template start hidden too, so each is shown here.
            m_items[i].gameObject.SetActive(true);
            m_items[i].SetDifficultyItem(datas[i]);
        }
        // Example: with 5 copies and 3 entries, copies 3 and 4 are hidden.
        for (int i = datas.Count; i < m_items.Count; i++)
        {
            m_items[i].gameObject.SetActive(false);
        }
        grid.Reposition();
    }
}
