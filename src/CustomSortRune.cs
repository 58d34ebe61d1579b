using System;
using System.Collections.Generic;

/// <summary>
/// The sort of the rune filter panel (RuneShaiXuan): the panel hands it the owned rune ids
/// (m_have_rune) and those of the highest grade (m_rune_highest_id_have). Create orders the owned
/// runes: highest grade first, then the rest, each part in the rune list's own order
/// (RuneNewData.CompareItemID: set in, quality, star, id). OnClickComfir shows that order in the
/// main rune panel's list.
/// </summary>
[Serializable]
public class CustomSortRune
{
    public List<string> m_have_rune = new List<string>();
    public List<string> m_rune_highest_id_have = new List<string>();

    public void Create()
    {
        RuneNewData data = GameData.instance.summoner.runeNewData;
        m_have_rune.Sort((a, b) =>
        {
            bool a_highest = m_rune_highest_id_have.Contains(a);
            bool b_highest = m_rune_highest_id_have.Contains(b);
            if (a_highest != b_highest)
            {
                return a_highest ? -1 : 1;
            }
            return data.CompareItemID(a, b);
        });
    }

    public void OnClickComfir()
    {
        UIRunePanelShow panel = MainThread.instance.nguiManager.runeAgent.m_rune_panel;
        panel.m_temp_list = new List<string>(m_have_rune);
        panel.scrollView.ResetPosition();
        panel.UpdateRightCircle(panel.m_temp_list);
    }
}
