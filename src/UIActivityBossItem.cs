using UnityEngine;

/// <summary>
/// A boss tile of the war studio panel: the boss item display with the red flag of the tile.
/// m_isActive is on when the tile can be entered (level reached and the activity open); only an
/// active tile shows its flag.
/// </summary>
public class UIActivityBossItem : UIWarStudioBossItem
{
    public UIWarStudioFlagState flagState;

    public UIWarStudioBossItemData boss_item_data;

    public bool m_isActive;

    public void SetData(UIWarStudioBossItemData data)
    {
        boss_item_data = data;
        m_isActive = data != null && data.isOpen && data.IsLvlCondition();
        if (flagState != null)
        {
            flagState.SetFlagAcitve(false);
        }
        SetBossItemWithData(data);
    }
}
