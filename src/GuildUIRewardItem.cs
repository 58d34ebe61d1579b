/*
 * Shows one reward item icon, with the kill label visible only when bKill is true, which
 * GuildUIReward passes for last-hit boss rewards.
 */
using UnityEngine;

public class GuildUIRewardItem : MonoBehaviour
{
	public UIItemIcon m_item;
    public UILabel m_lbKillDesc;

    public void updateItem(GameGuildAgent.guildItemInfo item, bool bKill)
    {
        if (bKill)
        {
            m_lbKillDesc.gameObject.SetActive(true);
        }
        else
        {
            m_lbKillDesc.gameObject.SetActive(false);
        }

        m_item.Init(item.id.ToString(), item.nums, false, false, ItemTipsType.ItemSmallTips);
    }
}
