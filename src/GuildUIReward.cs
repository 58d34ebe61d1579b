/*
 * Presents guild rewards and claims them. UpdatePanel reads either the level-end challenge rewards
 * or the boss rewards from gameGuildAgent. It fills one GuildUIRewardItem per item and records
 * each item as an "id|nums" string in m_rewardList. Clicking the button hands that list to the new
 * get-reward panel, closes this panel, and refreshes the guild instance panel if it is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildUIReward : UIPanelBase
{
    public enum RewardType
    {
        LevelEndReward = 1,//挑战关卡结束奖励
        BossKillReward = 2,//BOSS被杀奖励
    }

	public UIButton m_btnReward;
	public UIItemExGroup m_group;
    public UILabel m_lbRewardDesc;

    /// <summary>
    /// Cleared and rebuilt on every UpdatePanel; each entry has the form id|nums, for example an id
    /// of 101 with 3 copies gives "101|3".
    /// </summary>
    public List<string> m_rewardList = new List<string>();

	protected override void InitImp (MainThread thread, object parms)
	{
		mainThread = thread;
		EventDelegate.Set(m_btnReward.onClick, onClickReward);
        shouldHideMainCam = false;
	}
	
	void onClickReward()
	{
        // An empty list skips the get-reward panel, but the panel still closes.
        if (m_rewardList.Count > 0)
        {
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), m_rewardList);
        }
		base.ClosePanel();

		// GuildFuben is refreshed only when it exists and its GameObject is active.
		GuildUIFuben guildFuben = MainThread.instance.nguiManager.GetPanel("GuildFuben") as GuildUIFuben;
		if (guildFuben && (guildFuben.gameObject.activeSelf == true))
		{
			guildFuben.UpdatePanel(null);
		}
	}
	
	public override void UpdatePanel (object parms)
	{
        // parms must box an int. A value other than 1 or 2 only clears the list, leaving the item
        // group and text from the last showing.
        RewardType type = (RewardType)((int)parms);

        m_rewardList.Clear();
        int rewardItemCount = 0;

        if (type == RewardType.LevelEndReward)
        {
            GameGuildAgent.ChallengeInfo seasonInfo = NGUIManager.instance.gameGuildAgent.m_endChallengeInfo;
            rewardItemCount = seasonInfo.rewardItem.Count;
            m_group.SetGroupItemCount(rewardItemCount);
            for (int i = 0; i < rewardItemCount; i++)
            {
                m_group.GetItem<GuildUIRewardItem>(i).updateItem(seasonInfo.rewardItem[i], false);
                m_rewardList.Add(seasonInfo.rewardItem[i].id + "|" + seasonInfo.rewardItem[i].nums);
            }

            m_lbRewardDesc.text = StrUtil.GetStr("获得奖励");
        }
        else if (type == RewardType.BossKillReward)
        {
            GameGuildAgent.BossReward bossReward = NGUIManager.instance.gameGuildAgent.m_bossReward;
            // Win items fill the first slots and last-hit items follow. With 2 win items and 1
            // last-hit item, the group holds 3 and the last-hit item sits at index 2.
            rewardItemCount = bossReward.itemForWin.Count + bossReward.itemForLastShoot.Count;
            m_group.SetGroupItemCount(rewardItemCount);
            for (int i = 0; i < bossReward.itemForWin.Count; i++)
            {
                m_group.GetItem<GuildUIRewardItem>(i).updateItem(bossReward.itemForWin[i], false);
                m_rewardList.Add(bossReward.itemForWin[i].id + "|" + bossReward.itemForWin[i].nums);
            }
            for (int i = 0; i < bossReward.itemForLastShoot.Count; i++)
            {
                int idx = i + bossReward.itemForWin.Count;
                // The true flag turns on the kill label for last-hit items only.
                m_group.GetItem<GuildUIRewardItem>(idx).updateItem(bossReward.itemForLastShoot[i], true);
                m_rewardList.Add(bossReward.itemForLastShoot[i].id + "|" + bossReward.itemForLastShoot[i].nums);
            }

            m_lbRewardDesc.text = StrUtil.GetStr("BOSS被消灭获得奖励");
        }
	}
	
	
	protected override void OnDispose()
	{
	}
}
