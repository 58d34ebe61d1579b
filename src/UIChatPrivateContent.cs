/*
 * Init clears the view and replays a partner's stored history through AddLine, and Receive adds
 * his new messages. SendEvent checks a message and keeps it in m_sending until the server confirms
 * it. ShowTextData then stores it in chatPrivate.privateAllArray, shows it and empties the input.
 * OnEnable points the shared emoticon picker at this view's input.
 */
using UnityEngine;
using System.Collections.Generic;
using JALVIVO;

/// <summary>
/// The open private conversation with one player (nowPlayerKey): his history and new messages in a
/// symbol text, and the input that sends to him. The server confirms a private send without
/// echoing it, so the sent text is shown when the confirmation comes (ShowTextData).
/// </summary>
public class UIChatPrivateContent : MonoBehaviour
{
    public UIChatPrivate chatPrivate;
    public NGUISymbolText symbolText;
    public UILabel nameLabel;
    public UIInput m_editInput;
    public UIButton button_sendMsg;
    public UIButton button_openBq;
    public UIButton button_close;
    /// <summary>
    /// Read only when the first line creates htmlText, so changing it later has no effect on this
    /// component.
    /// </summary>
    public int maxNum;

    public long nowPlayerKey;

    JSONObject m_playerData;
    UIHtmlText htmlText;
    /// <summary>
    /// Text waiting for the server's confirmation; null means nothing is pending, and a second send
    /// before the answer replaces it.
    /// </summary>
    string m_sending;
    UIChatAgent chatAgent;

    public void Init(KeyValuePair<long, JSONArray> arrayKey, JSONObject playerData)
    {
        Init(arrayKey.Key, playerData);
        JSONArray array = arrayKey.Value;
        for (int i = 0; array != null && i < array.Count(); i++)
        {
            AddLine(array.getJSONObject(i));
        }
    }

    public void Init(long id, JSONObject playerData)
    {
        nowPlayerKey = id;
        m_playerData = playerData;
        // Drops a pending send, so a confirmation that arrives after switching partner is not
        // shown in the new conversation.
        m_sending = null;
        if (nameLabel != null && playerData != null && playerData.has("name"))
        {
            nameLabel.text = playerData.getString("name");
        }
        // Clearing here means the history replayed by the other Init overload starts on an empty
        // view.
        symbolText.Clear();
    }

    /// <summary>
    /// A message of this conversation from the server; one's own were shown when sent.
    /// </summary>
    public void Receive(KeyValuePair<long, JSONObject> oneArray)
    {
        // Messages of other partners are ignored, and one's own were already shown by
        // ShowTextData.
        if (oneArray.Key != nowPlayerKey || IsSelf(oneArray.Value))
        {
            return;
        }
        AddLine(oneArray.Value);
    }

    /// <summary>
    /// The server took the message sent: it goes into the history and the view, and the input is
    /// emptied.
    /// </summary>
    public void ShowTextData()
    {
        if (m_sending == null)
        {
            return;
        }
        SummonerData self = GameData.instance.summoner;
        JSONObject msg = new JSONObject();
        msg.put("id", self.id.dbid);
        msg.put("name", self.name);
        msg.put("message", m_sending);
        msg.put("target", nowPlayerKey);
        // Cleared before display, so a repeated confirmation adds nothing.
        m_sending = null;

        JSONArray history;
        // A first message to a partner creates his history entry.
        if (!chatPrivate.privateAllArray.TryGetValue(nowPlayerKey, out history))
        {
            history = new JSONArray();
            chatPrivate.privateAllArray.Add(nowPlayerKey, history);
        }
        history.put(msg);
        AddLine(msg);
        m_editInput.value = string.Empty;
    }

    static bool IsSelf(JSONObject msg)
    {
        // A message without an id counts as the partner's.
        return msg.has("id") && msg.getLong("id") == GameData.instance.summoner.id.dbid;
    }

    void AddLine(JSONObject msg)
    {
        if (htmlText == null)
        {
            htmlText = new UIHtmlText(symbolText, (int)UIHtmlText.ChatType.siliao, maxNum);
        }
        symbolText.autoScroll = NGUISymbolText.AutoScrollType.AUTO_BOTTOM;
        string name = msg.has("name") ? msg.getString("name") : string.Empty;
        string text = msg.has("message") ? msg.getString("message") : string.Empty;
        text = UIShieldFontConfig.IsTextBeShield(text, ShiledFontType.ChatMessage);
        text = htmlText.DealMsgShow(text);
        // Typed '#' stays literal; only the emoticon codes DealMsgShow made stay live.
        text = text.Replace("#", "##").Replace("##a", "#a");
        name = string.IsNullOrEmpty(name) ? name : name.Replace("#", "##");
        // One's own name gets "#W"; the partner's name gets the other colour code.
        string colour = IsSelf(msg) ? "#W" : "#c34e3c1";
        symbolText.Append("#y0" + colour + name + "#c929292:" + text + "#r");
    }

    void SendEvent()
    {
        // The cooldown is checked last, so a message refused for being empty or too long does not
        // start it.
        if (!chatAgent.IsCanChat())
        {
            return;
        }
        string value = m_editInput.value;
        if (value.Trim() == string.Empty)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("liaotian_6"), 0);
            return;
        }
        // Counts UTF-16 characters, spaces included: 60 passes and 61 is refused.
        if (value.Length > 60)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("聊天内容太长，请精简内容"), 0);
            return;
        }
        if (NGUIManager.instance.chatCoolingTime.SetCoolingTime((int)ComChatChannelType.Private))
        {
            // Kept before sending, so the confirmation can find it.
            m_sending = value;
            chatAgent.SendMessage(value, (int)ComChatChannelType.Private, nowPlayerKey);
        }
    }

    void Close()
    {
        gameObject.SetActive(false);
        chatPrivate.chatPrivateFirst.SetActive(true);
    }

    void Awake()
    {
        chatAgent = MainThread.instance.nguiManager.chatAgent;
        EventDelegate.Set(button_sendMsg.onClick, SendEvent);
        if (button_close != null)
            EventDelegate.Set(button_close.onClick, Close);
        if (button_openBq != null && chatPrivate != null && chatPrivate.chatPanel != null)
            EventDelegate.Set(button_openBq.onClick, chatPrivate.chatPanel.chatExpression.Open);
    }

    void OnEnable()
    {
        if (chatPrivate != null && chatPrivate.chatPanel != null)
        {
            // The picker writes into whichever input claimed it last, so this view claims it each
            // time it is shown.
            chatPrivate.chatPanel.chatExpression.mInput = m_editInput;
        }
    }
}
