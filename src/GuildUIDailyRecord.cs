/*
 * A panel for the guild log. It flattens the agent's m_guildLogMap, keyed by date string, into one
 * list where each key becomes a header entry followed by that key's logs, then fills the item
 * group. Row order follows the dictionary's enumeration order.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildUIDailyRecord : UIPanelBase
{
    public UIGrid m_grid;
    public UIScrollView m_scrollView;
    private const int RECORD_LIST_COUNT = 30;
    public GuildUIDailyItem m_itemTemplate;
    private List<GuildUIDailyItem> m_recordList;
    public UIItemExGroup m_group;
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;
    }



    public override void UpdatePanel(object parms = null)
    {
        Dictionary<string, List<GameGuildAgent.GuildLog>> guildLogMap = NGUIManager.instance.gameGuildAgent.m_guildLogMap;
        List<GameGuildAgent.GuildLog> logList = new List<GameGuildAgent.GuildLog>();

        foreach (KeyValuePair<string, List<GameGuildAgent.GuildLog>> item in guildLogMap)
        {
            // A header is a GuildLog built from null with only dataStr set, which GuildUIDailyItem
            // draws as a date row.
            GameGuildAgent.GuildLog dateTimeInfo = new GameGuildAgent.GuildLog(null);
            dateTimeInfo.dataStr = item.Key;
            logList.Add(dateTimeInfo);
            List<GameGuildAgent.GuildLog> guildLogList = item.Value;
            for (int i = 0; i < guildLogList.Count; i++)
            {
                logList.Add(guildLogList[i]);
            }
        }


        // Two dates with 3 and 1 logs give 2 headers plus 4 entries, so 6 rows.
        m_group.SetGroupItemCount(logList.Count);
        for (int i = 0; i < logList.Count; i++)
        {
            
            m_group.GetItem<GuildUIDailyItem>(i).updateItem(logList[i]);
        }
     
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }
}
