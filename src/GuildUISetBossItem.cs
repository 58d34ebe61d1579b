/*
 * Draws one selectable boss row and handles its set button. updateItem shows the boss icon and
 * name from RolePrototype, a lock message when the guild level is below the boss's limiteLevel,
 * and the contribution reward. It also remembers the map ID if this is tomorrow's boss. UpdateList
 * runs on click: it reloads every row of m_group and puts rows matching the chosen map in state 1.
 * It shows a hint when the player's position or the guild level blocks the choice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildUISetBossItem : MonoBehaviour
{
	public UISprite m_sptBossIcon;
	public UILabel m_lbBossName;
	public UILabel m_lbScore;
	public UILabel m_lbLimiteLevel;
	public UISprite m_sptSetFlag;
    public UISprite m_sptSetFlagBg;
    public UIItemEx m_btnItem;
    public UIButton m_btnSet;

	bool bInit;

    /// <summary>
    /// Group of rows that UpdateList reloads and reselects on every click.
    /// </summary>
    public UIItemExGroup m_group;
    public ConfigGameGuild.GuildBossInfo m_configBossInfo;
    /// <summary>
    /// Map ID this row treats as the last valid selection. It is set from server data in updateItem
    /// or from an allowed click, and never cleared.
    /// </summary>
    public string m_preSelMapID;
    
	public void init()
	{
		if(bInit) return;
		bInit = true;
		GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
		EventDelegate.Set(m_btnSet.onClick, UpdateList);
	}
	
	public void updateItem(ConfigGameGuild.GuildBossInfo configBossInfo)
	{
		init();
        m_configBossInfo = configBossInfo;
		RolePrototype rp = RolePrototype.Get(configBossInfo.bossID);
		UIHelper.SetUISpriteTexture(m_sptBossIcon, rp.icon);
		m_lbBossName.text = rp.name;

		GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
		// The row is locked when limiteLevel exceeds the guild level, for example a limit of 5 at
		// guild level 4; the lock label then replaces the flag background.
		if(configBossInfo.limiteLevel > guildInfo.level)
		{
			m_lbLimiteLevel.text = StrUtil.GetStr("[e23333]公会达到{0}级解锁",configBossInfo.limiteLevel);
            m_sptSetFlagBg.gameObject.SetActive(false);
            m_lbLimiteLevel.gameObject.SetActive(true);
		}
		else
		{
            m_sptSetFlagBg.gameObject.SetActive(true);
            m_lbLimiteLevel.gameObject.SetActive(false);
		}
		m_lbScore.text = StrUtil.GetStr("每次个人贡献[36dbfe]+{0}",configBossInfo.contributeNum);

        GameGuildAgent.BossInfo bossInfo = NGUIManager.instance.gameGuildAgent.m_bossInfo;

        // Only a row matching tomorrow's boss records its map ID here; other rows keep whatever
        // they held.
        if (bossInfo.barrierIdTomor == m_configBossInfo.mapID)
        {
            m_preSelMapID = m_configBossInfo.mapID;
        }
	}

    void UpdateList()
    {
        // The visible lock label marks a locked row, so clicks on it are ignored entirely.
        if (m_lbLimiteLevel.gameObject.activeSelf)
        {
            return;
        }

        GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;

        List<ConfigGameGuild.GuildBossInfo> bossInfo = ConfigGameGuild.instance.m_bossInfoList;
        GameGuildAgent.BossInfo bossData = NGUIManager.instance.gameGuildAgent.m_bossInfo;
        m_group.SetGroupItemCount(bossInfo.Count);

        // Below position 3, every row is redrawn with the server's choice and a hint is shown, so
        // the click changes no state.
        if (guildInfo.pos < 3)
        {
            for (int i = 0; i < bossInfo.Count; i++)
            {
                m_group.GetItem<GuildUISetBossItem>(i).updateItem(bossInfo[i]);
                if (bossData.barrierIdTomor == bossInfo[i].mapID)
                {
                    m_group.GetItem(i).SetState(1, true, true);
                }
                else 
                {
                    m_group.GetItem(i).SetState(0, true, true);
                }
            }

            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("只有会长能设置BOSS"));
            return;
        }

        // In this branch, the row whose map equals this row's m_preSelMapID is reselected and a
        // level hint is shown.
        if (m_configBossInfo.limiteLevel > guildInfo.level)
        {
            for (int i = 0; i < bossInfo.Count; i++)
            {
                m_group.GetItem<GuildUISetBossItem>(i).updateItem(bossInfo[i]);
                if (m_preSelMapID == bossInfo[i].mapID)
                {
                    m_group.GetItem(i).SetState(1, true, true);
                }
                else 
                {
                    m_group.GetItem(i).SetState(0, true, true);
                }
            }

            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("等级不足，无法设置"));
        }
        else
        {
            // Allowed case: rows with this row's map become state 1, and the map ID is remembered
            // as the new selection.
            for (int i = 0; i < bossInfo.Count; i++)
            {
                m_group.GetItem<GuildUISetBossItem>(i).updateItem(bossInfo[i]);             
                if (m_configBossInfo.mapID == bossInfo[i].mapID)
                {
                    m_group.GetItem(i).SetState(1, true, true);  
                }
                else 
                {
                    m_group.GetItem(i).SetState(0, true, true);
                }
            }
            m_preSelMapID = m_configBossInfo.mapID;
        }
    }
}
