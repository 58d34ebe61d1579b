/*
 * Lets the guild choose tomorrow's boss. UpdatePanel lists every configured boss through
 * GuildUISetBossItem and puts the one matching m_bossInfo.barrierIdTomor in state 1. Selection
 * changes happen inside the items. On close, a member at position 3 or higher submits the first
 * state-1 item to the server and updates the local boss info.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildUISetBoss : UIPanelBase
{
	public UIGrid m_grid;
	public UIScrollView m_scrollView;
	public UIItemExGroup m_group;
	
	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
        shouldHideMainCam = false;
	}
	
	public override void UpdatePanel (object parms)
	{
		List<ConfigGameGuild.GuildBossInfo> bossInfo = ConfigGameGuild.instance.m_bossInfoList;
		m_group.SetGroupItemCount(bossInfo.Count);

        GameGuildAgent.BossInfo data = NGUIManager.instance.gameGuildAgent.m_bossInfo;
        for (int i = 0; i < bossInfo.Count; i++)
		{
			m_group.GetItem<GuildUISetBossItem>(i).updateItem(bossInfo[i]);

            // State 1 marks the selected boss and state 0 marks the rest.
            if (data.barrierIdTomor == bossInfo[i].mapID)
            {
                m_group.GetItem(i).SetState(1, true, true);
            }
            else
            {
                m_group.GetItem(i).SetState(0, true, true);
            }
		}
	}
	
	protected override void OnDispose()
	{
	}
	
	public override void ClosePanel()
	{
		base.ClosePanel();

        GameGuildAgent.BossInfo data = NGUIManager.instance.gameGuildAgent.m_bossInfo;

        GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
        // Members below position 3 close without sending anything.
        if (guildInfo.pos < 3)
        {
            return;
        }

		// Item index i maps to config entry i because UpdatePanel filled the group in config
		// order.
		for(int i=0;i<m_group.Count;i++)
		{
            if (m_group.GetItem(i).m_curState == 1)
            {
                List<ConfigGameGuild.GuildBossInfo> bossInfo = ConfigGameGuild.instance.m_bossInfoList;
                JSONObject reqData = new JSONObject();
                reqData.put("barrierId", bossInfo[i].mapID);
                // The local barrierIdTomor changes as the request is sent, before any reply; the
                // break limits the close to a single request.
                data.barrierIdTomor = bossInfo[i].mapID;
                Packet packet = new Packet((int)GameCmd.S_GUILD_UPDATE_BOSS, Global.GameCmd_gameGuild, reqData);
                if (MainThread.instance != null)
                    MainThread.instance.net.SocketSend(packet);
                break;
            }
		}
	}
}
