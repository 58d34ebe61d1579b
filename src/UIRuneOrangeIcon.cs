/*
 * Shows one highest-tier rune in the chain panel. An unowned rune (star 0) is drawn at 1 star in
 * state 2, and its click shows where to obtain it. An owned rune uses state 1 when unequipped and
 * 0 when equipped, and its click opens the star-up panel with RuneIntensify as callback, which
 * redraws this icon and the panel's right side.
 */
using UnityEngine;

/// <summary>
/// 橙卡符文图标
/// </summary>
public class UIRuneOrangeIcon : MonoBehaviour
{
    public enum RuneOrangeState
    {
        Equipment,//已装备
        NoEquipment,//未装备
        NoActivity//未激活
    }

    public UIRuneIcon m_icon;
    public UIItemEx m_itemEx;
    private int star;
    private RuneNewData m_runeData;
    private string m_runeId;

    private UIRuneWithPanel m_runeWithPanel;
    public void Init(string id,UIRuneWithPanel panel)
    {
        m_runeWithPanel = panel;

        m_runeId = id;
        m_itemEx.AddClick(OnClickThisIcon);
        m_runeData = GameData.instance.summoner.runeNewData;
        star = m_runeData.RuneStar(id);
        if (star == 0)
        {
            m_icon.SetInit(id, 1, false);
            m_itemEx.SetState(2);

        }
        else
        {
            m_icon.SetInit(id, star, false);
            if (m_runeData.IsEquip(id) < 0)
            {
                m_itemEx.SetState(1);

            }
            else
            {
                m_itemEx.SetState(0);
            }
        }
    }

    private void OnClickThisIcon(UIItemEx ex)
    {
        if (star == 0)
        {
            UIItemTipsManager.GetTips(m_runeId, ItemTipsType.RuneItemHaveWayTips);
        }
        else
        {
            UIRuneIntensify.Open(m_runeId,RuneIntensify);
        }
    }

    private void RuneIntensify()
    {
        // The cached star count is reread after an upgrade before the icon is redrawn.
        star = m_runeData.RuneStar(m_runeId);
        m_icon.SetInit(m_runeId, star, false);
        m_runeWithPanel.UpdataRightRune();
    }

}
