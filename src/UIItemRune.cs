/*
 * One rune cell in a list. Init reads the rune's star from the panel's rune data, registers a
 * click that opens the detail panel for the rune, and sets the cell's look from whether the rune
 * is equipped.
 */
using UnityEngine;

public class UIItemRune : MonoBehaviour
{
    public enum EquipState
    {
        EQUIP = 0,
        NO_EQUIP
    }
    public GameObject m_upArrow;
    public UIItemEx m_item_ex;
    [HideInInspector]
    public int m_star;
    private UIRuneIcon m_rune_icon;
    private UIRunePanelShow m_rune_panel;
    private RuneNewData m_rune_data;
    private string m_itemId;

    public void Init(string itemId, UIRunePanelShow runePanel)
    {
        m_rune_data = runePanel.m_rune_data;

        m_itemId = itemId;
        m_star = m_rune_data.RuneStar(itemId);

        m_rune_panel = runePanel;

        m_item_ex.AddClick(ShowDetailPanel, false);
        SetStateDate();
    }

    /// <summary>
    /// IsEquip returning -1 means not equipped, so the cell shows NO_EQUIP and hides the arrow.
    /// Otherwise it shows EQUIP, and the up arrow appears only while RuneBoolUp reports enough
    /// items and the star is below 5.
    /// </summary>
    private void SetStateDate()
    {
        m_rune_icon = GetComponent<UIRuneIcon>();
        m_rune_icon.SetInit(m_itemId, 0, true);

        if (m_rune_data.IsEquip(m_itemId) == -1)
        {
            m_item_ex.SetState((int)EquipState.NO_EQUIP, true, true);
            m_upArrow.SetActive(false);
        }
        else
        {
            m_item_ex.SetState((int)EquipState.EQUIP, true, true);

            if (RuneBoolUp.CheckInfoItemEnough(m_itemId) && m_star < 5)
            {
                m_upArrow.SetActive(true);
            }
            else
            {
                m_upArrow.SetActive(false);
            }
        }
    }

    private void ShowDetailPanel(UIItemEx itemEx)
    {
        UIRuneDetailsPanel.Open(m_itemId, m_rune_panel);
    }
}
