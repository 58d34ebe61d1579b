/*
 * Incoming chat goes through ReceiveMessage, which drops failed replies and blocked senders and
 * routes each message by channelId. World and guild messages reach the panel at once while it is
 * active in the hierarchy; otherwise they are cached and their tab's red flag is set, until a
 * Deal…ChatArray call replays them. Team messages only go to teamChatCacheArrayOther and
 * TeamAgent. Nothing reaches the panel until InitPanel has set chatPanel, and the block list is
 * filled at login and afterwards changed only by the server's replies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chat state behind UIChatPanel: keeps the messages of each channel (world, guild, private, team)
/// that come while the panel is closed and replays them once when a tab opens (the panel keeps
/// what it has shown), holds the block list and the tab red dots, and sends through ChatNetMessage.
/// Message content: {channelId, id, name, message, vip, iconId, level, guildTitle, unionName,
/// type, target}; a private message is keyed by the other player's id.
/// </summary>
public class UIChatAgent
{
    /// <summary>
    /// Channel ids compared directly with channelId, beside the ComChatChannelType values used for
    /// the world and private channels.
    /// </summary>
    const int CHANNEL_GUILD = 2;
    const int CHANNEL_TEAM = 4;
    /// <summary>
    /// Messages kept per channel.
    /// </summary>
    const int MAX_CACHE = 50;

    public UIChatPanel chatPanel;
    /// <summary>
    /// Team messages are appended with no limit; only ClearData replaces the array.
    /// </summary>
    public JSONArray teamChatCacheArrayOther = new JSONArray();
    /// <summary>
    /// Keyed by the blocked player's id; the value is his login entry or the server's reply that
    /// blocked him.
    /// </summary>
    public Dictionary<long, JSONObject> shieldPlayerDataDic = new Dictionary<long, JSONObject>();

    List<JSONObject> m_worldCache = new List<JSONObject>();
    List<JSONObject> m_guildCache = new List<JSONObject>();
    List<JSONObject> m_privateCache = new List<JSONObject>();
    /// <summary>
    /// Guild history as ready-made text from UIChatGuild.GetEditContent, appended whether or not
    /// the panel is open and capped at MAX_CACHE.
    /// </summary>
    List<string> m_guildContent = new List<string>();

    /// <summary>
    /// Set when a message is cached while the panel is closed; cleared by the matching
    /// Deal…ChatArray call or by ResetRedPointState.
    /// </summary>
    bool m_redWorld = false;
    bool m_redGuild = false;
    bool m_redPrivate = false;

    public UIChatAgent()
    {
        // Registers this agent with ChatNetMessage, which sends through it.
        Singleton<ChatNetMessage>.Instance.InitAgent(this);
    }

    public void InitPanel(UIChatPanel panel)
    {
        chatPanel = panel;
    }

    bool IsPanelOpen
    {
        get
        {
            // A panel counts as open only if its object and all its parents are active; before
            // InitPanel every message is treated as arriving while closed.
            return chatPanel != null && chatPanel.gameObject.activeInHierarchy;
        }
    }

    public bool IsCanChat()
    {
        if (!SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.Chat))
        {
            ClientCodeMessage.DefaultHint("chat_level_limit");
            return false;
        }
        return true;
    }

    public void SendMessage(string message, int channelId, long target)
    {
        Singleton<ChatNetMessage>.Instance.SendMsg(message, channelId, target);
    }

    static void AddCache(List<JSONObject> list, JSONObject msg)
    {
        // With MAX_CACHE at 50, the 51st message drops the oldest, so the list never holds more
        // than 50.
        list.Add(msg);
        if (list.Count > MAX_CACHE)
            list.RemoveAt(0);
    }

    public void ReceiveMessage(JSONObject jsonObj)
    {
        // A nonzero code drops the message; a message with no code counts as a success.
        if (jsonObj.has("code") && jsonObj.getInt("code") != 0)
            return;
        // The fields may sit under "content" or directly in the received object.
        JSONObject content = jsonObj.has("content") ? jsonObj.getJSONObject("content") : jsonObj;
        // A message without an id is checked against the block list as id 0.
        long id = content.has("id") ? content.getLong("id") : 0;
        if (shieldPlayerDataDic.ContainsKey(id))
            return;
        int channel = content.getInt("channelId");
        if (channel == (int)ComChatChannelType.World)
        {
            if (IsPanelOpen)
                ShowWorld(content);
            else
            {
                AddCache(m_worldCache, content);
                m_redWorld = true;
            }
        }
        else if (channel == CHANNEL_GUILD)
        {
            // Only the display is cached here; the text history below is kept in both cases.
            if (!IsPanelOpen)
                AddCache(m_guildCache, content);
            m_guildContent.Add(UIChatGuild.GetEditContent(content.getString("name"), id, content.getString("message"), GetInt(content, "vip"), GetInt(content, "guildTitle"), GetString(content, "iconId"), GetInt(content, "level"), GetString(content, "unionName")));
            if (m_guildContent.Count > MAX_CACHE)
                m_guildContent.RemoveAt(0);
            if (IsPanelOpen)
                ShowGuild(content);
            else
                m_redGuild = true;
        }
        else if (channel == (int)ComChatChannelType.Private)
        {
            // Unlike world and guild, a private message is cached whether or not the panel is
            // open.
            AddCache(m_privateCache, content);
            if (IsPanelOpen)
                ShowPrivate(content);
            else
                m_redPrivate = true;
        }
        else if (channel == CHANNEL_TEAM)
        {
            // Team messages get no red dot, no main city tip and no flag.
            teamChatCacheArrayOther.put(content);
            TeamAgent.pushTeamListMessage();
        }
        // The main city's chat line shows the last message of the channels it lists.
        if (channel != CHANNEL_TEAM)
            MainThread.instance.nguiManager.mainCityAgent.GetChatPushTip(content);
        if (!IsPanelOpen && channel != CHANNEL_TEAM)
            MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.Chat);
    }

    /// <summary>
    /// Missing keys read as 0 or an empty string.
    /// </summary>
    static int GetInt(JSONObject o, string key)
    {
        return o.has(key) ? o.getInt(key) : 0;
    }
    static string GetString(JSONObject o, string key)
    {
        return o.has(key) ? o.getString(key) : string.Empty;
    }

    void ShowWorld(JSONObject c)
    {
        // A message without "type" is shown as type 1.
        chatPanel.chatWorld.ReceiveMsg(GetString(c, "name"), c.getLong("id"), GetString(c, "message"), GetInt(c, "vip"), GetString(c, "iconId"), GetInt(c, "level"), GetInt(c, "guildTitle"), GetString(c, "unionName"), c, c.has("type") ? c.getInt("type") : 1);
    }
    void ShowGuild(JSONObject c)
    {
        chatPanel.chatGuild.ReceiveMsg(GetString(c, "name"), c.getLong("id"), GetString(c, "message"), GetInt(c, "vip"), GetInt(c, "guildTitle"), GetString(c, "iconId"), GetInt(c, "level"), GetString(c, "unionName"));
    }
    /// <summary>
    /// A private message is filed under the other player: the sender, or the target of one's own.
    /// </summary>
    void ShowPrivate(JSONObject c)
    {
        long id = c.getLong("id");
        // With one's own id 100, one's own message to 200 is filed under 200 and a message from
        // 300 under 300; one's own message without "target" stays under 100.
        long other = (id == GameData.instance.summoner.id.dbid && c.has("target")) ? c.getLong("target") : id;
        chatPanel.chatPrivate.InitData(new KeyValuePair<long, JSONObject>(other, c), c);
    }

    public void DealWorldChatArray()
    {
        // While the panel is closed the cache and its red flag stay for a later call.
        if (!IsPanelOpen)
            return;
        // Replays in arrival order, oldest first, then empties the cache.
        foreach (JSONObject c in m_worldCache)
            ShowWorld(c);
        m_worldCache.Clear();
        m_redWorld = false;
    }
    public void DealGuildChatArray()
    {
        if (!IsPanelOpen)
            return;
        foreach (JSONObject c in m_guildCache)
            ShowGuild(c);
        m_guildCache.Clear();
        m_redGuild = false;
    }
    public void DealPrivateChatArray()
    {
        if (!IsPanelOpen)
            return;
        foreach (JSONObject c in m_privateCache)
            ShowPrivate(c);
        m_privateCache.Clear();
        m_redPrivate = false;
    }

    public List<string> GetGuildChatContent()
    {
        // The list itself is returned, so callers see later additions and ClearData's clearing.
        return m_guildContent;
    }

    public void AddSystemNotice(string notice)
    {
        // A notice arriving while the panel is closed is dropped, not cached.
        if (IsPanelOpen)
            chatPanel.chatWorld.AddSystemNotice(notice);
    }

    /// <summary>
    /// Asks whether the player is online; the reply opens the private chat with him.
    /// </summary>
    public void OpenPrivateChatPanel(long id, Action endFun = null)
    {
        Singleton<ChatNetMessage>.Instance.SendSearchByName(id, string.Empty, endFun);
    }

    public void GoToPrivateChatPanel(JSONObject playerData)
    {
        UIChatPanel.Open(playerData);
    }

    /// <summary>
    /// type 0 blocks the player, 1 unblocks him.
    /// </summary>
    public void SendUpdateShieldList(long id, int type)
    {
        Singleton<ChatNetMessage>.Instance.SendUpdateShieldList(id, type);
    }

    public void ReceiveUpdateShieldListResult(JSONObject content)
    {
        long id = content.getLong("refBlackId");
        // Type 0 adds or overwrites the entry; any other type removes it.
        if (content.getInt("type") == 0)
            shieldPlayerDataDic[id] = content;
        else
            shieldPlayerDataDic.Remove(id);
        if (chatPanel != null && chatPanel.chatPlayerData != null)
            chatPanel.chatPlayerData.RefreshState();
        // The block list is rebuilt only while it is visible.
        if (chatPanel != null && chatPanel.chatShieldList != null && chatPanel.chatShieldList.gameObject.activeSelf)
            chatPanel.chatShieldList.Init();
    }

    public void GetShieldListByLogin(JSONArray list)
    {
        // Replaces the whole block list; login entries are keyed by "id", server replies by
        // "refBlackId".
        shieldPlayerDataDic.Clear();
        for (int i = 0; i < list.Count(); i++)
        {
            JSONObject o = list.getJSONObject(i);
            shieldPlayerDataDic[o.getLong("id")] = o;
        }
    }

    public void SetRedPointShowByOpenPanel()
    {
        if (chatPanel == null)
            return;
        // Only shows the dots; the flags stay set until the caches are replayed or reset.
        if (m_redWorld)
            chatPanel.SetRedPointWorld();
        if (m_redGuild)
            chatPanel.SetRedPointGuild();
        if (m_redPrivate)
            chatPanel.SetRedPointPrivate(true);
    }

    public void ResetRedPointState()
    {
        m_redWorld = false;
        m_redGuild = false;
        m_redPrivate = false;
    }

    /// <summary>
    /// Back to login: every cached message, the block list and the red dots go.
    /// </summary>
    public void ClearData()
    {
        m_worldCache.Clear();
        m_guildCache.Clear();
        m_privateCache.Clear();
        m_guildContent.Clear();
        // A new array rather than a cleared one, so any holder of the old array keeps its entries.
        teamChatCacheArrayOther = new JSONArray();
        shieldPlayerDataDic.Clear();
        ResetRedPointState();
    }
}
