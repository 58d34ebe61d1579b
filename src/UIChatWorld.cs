/*
 * Runs the world chat tab: validates and sends the typed message, and appends formatted lines to
 * symbolText. SendEvent checks the agent's chat permission, empty input, a 60-character limit and
 * the world cooldown before sending on the world channel. ReceiveMsg builds one markup line per
 * message by type: 1 for chat, 5 for team invites, 6 for system notices. Player-controlled text
 * has '#' doubled before insertion. Lines from the local player drop the clickable player link,
 * and a returned own chat message clears the input field.
 */
using UnityEngine;
using JALVIVO;

public class UIChatWorld : MonoBehaviour {
    [HideInInspector]
    public NGUISymbolText symbolText;
    public UIChatPanel chatPanel;
	public UIButton button_openBq;
	public UIInput m_editInput;
    public UIButton button_sendMsg;
    public int maxNum;
    public UIChatCoolingTime coolingTime;

    private UIHtmlText htmlText;
    private bool isFirst = true;
    private UIChatAgent chatAgent;

    public void Init()
    {
        chatAgent.DealWorldChatArray();
    }

    void Awake()
    {
        // chatAgent is fetched only when chatPanel is assigned.
        htmlText = new UIHtmlText(symbolText, 0, maxNum);
        EventDelegate.Set(button_sendMsg.onClick, SendEvent);
        EventDelegate.Set(button_openBq.onClick, chatPanel.chatExpression.Open);
        if (chatPanel != null)
        {
            chatAgent = MainThread.instance.nguiManager.chatAgent;
        }
        if (symbolText != null)
        {
            symbolText.SetNoticeLinkFunc(NoticeTextLink.LinkTextOnClick);
        }
    }

    void OnEnable()
	{
        if (chatPanel != null)
        {
            // Each time the tab is enabled, its input field is handed to the expression picker's
            // mInput.
            chatPanel.chatExpression.mInput = m_editInput;
        }
	}

    void OnDisable()
    {
    }


    void SendEvent()
    {
        if (!chatAgent.IsCanChat())
        {
            return;
        }
		// Whitespace-only input is rejected with a hint before any length or cooldown check.
		if (m_editInput.value.Trim() == string.Empty)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("liaotian_6"), 0);
            return;
        }

        // The limit counts the raw value, spaces included. For example, 61 characters shows the
        // too-long hint even if trimming would fit.
        if (m_editInput.value.Length <= 60)
        {
            // The message is sent only when the world channel cooldown accepts. The input is not
            // cleared here but when the player's own message comes back through ReceiveMsg.
            if (NGUIManager.instance.chatCoolingTime.SetCoolingTime((int)ComChatChannelType.World))
            {
                symbolText.autoScroll = NGUISymbolText.AutoScrollType.AUTO_BOTTOM;
                chatAgent.SendMessage(m_editInput.value, (int)ComChatChannelType.World, -1);
            }
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("聊天内容太长，请精简内容"));
        }
    }
    
    public void ReceiveMsg(string name, long roleid, string msg, int vip, string iconId, int level, int guildTitle, string unionName, JSONObject jsonObj = null, int type = 1)
    {
        symbolText.autoScroll = NGUISymbolText.AutoScrollType.AUTO_BOTTOM;
        if (htmlText == null)
        {
            htmlText = new UIHtmlText(symbolText, 0, maxNum);
        }
        // Names are escaped by doubling '#', so a name cannot add markup to the line.
        name = EscapeSymbolText(name);
        unionName = EscapeSymbolText(unionName);
        // System notices (type 6) skip filtering and escaping. Other types mask shielded words,
        // run the html conversion and double every '#'. Then each '##a' is turned back into '#a'
        // so that sequence survives as markup.
        if (type != 6)
        {
            msg = UIShieldFontConfig.IsTextBeShield(msg,ShiledFontType.ChatMessage);
            msg = htmlText.DealMsgShow(msg);
            msg = msg.Replace("#", "##");
            msg = msg.Replace("##a", "#a");

        }
        string str = string.Empty;
        if (type == 1) 
        {
            // Other players' names carry a {player=...} field listing roleid, vip, iconId, name,
            // level, guildTitle and unionName in that order. Either way, a VIP prefix appears only
            // when vip is nonzero.
            if (roleid != MainThread.instance.roleManager.battlePlayer.dbid)
            {
                if (vip == 0)
                {
                    str = "#y0#c34e3c1#h" + name + "{player=" + roleid + "," + vip + "," + iconId + "," + name + "," + level + "," + guildTitle + "," + unionName + "[no]}#h#c929292:" + msg + "#r";
                }
                else
                {
                    str = "#y0#ce98c41[VIP" + vip + "]#c34e3c1#h" + name + "{player=" + roleid + "," + vip + "," + iconId + "," + name + "," + level + "," + guildTitle + "," + unionName + "[no]}#h#c929292:" + msg + "#r";
                }
            }
            else//player's self
            {
                if (vip == 0)
                {
                    str = "#y0#W" + name + "#c929292:" + msg + "#r";
                }
                else
                {
                    str = "#y0#ce98c41[VIP" + vip + "]#W" + name + "#c929292:" + msg + "#r";
                }
                m_editInput.value = string.Empty;
            }
        }
        else if (type == 5) 
        {
            string mapColour = string.Empty;
            // jsonObj serves only as a presence flag for the invite text. msg itself is the key
            // for MapLevelInfo and ConfigTeam.
            if (jsonObj != null)
            {
                mapColour = StrUtil.GetStr("邀请您进入【{0}】({1}-{2})级", MapLevelInfo.Get(msg).levelName, ConfigTeam.instance.getTeamInstance(msg).openLevel, ConfigTeam.instance.getTeamInstance(msg).commendatoryLevel);
            }
            string clickStr = StrUtil.GetStr("【点击进入】");
            if (roleid != MainThread.instance.roleManager.battlePlayer.dbid)
            {
                if (vip == 0)
                {
                    str = "#y0#c34e3c1#h" + name + "{player=" + roleid + "," + vip + "," + iconId + "," + name + "," + level + "," + guildTitle + "," + unionName + "[no]}#h" + "#c929292:" + mapColour + "#cff8840#h" + clickStr + "{team_player=" + roleid + "[no]}#h" + "#r";
                }
                else
                {
                    str = "#y0#ce98c41[VIP" + vip + "]" + "#c34e3c1#h" + name + "{player=" + roleid + "," + vip + "," + iconId + "," + name + "," + level + "," + guildTitle + "," + unionName + "[no]}#h" + "#c929292:" + mapColour + "#cff8840#h" + clickStr + "{team_player=" + roleid + "[no]}#h" + "#r";
                }
            }
            else
            {
                if (vip == 0)
                {
                    str = "#y0#W" + name + "#c929292:" + mapColour + "#cff8840#h" + clickStr + "{team_player=" + roleid + "[no]}#h" + "#r";
                }
                else
                {
                    str = "#y0#ce98c41[VIP" + vip + "]"  + "#W" + name + "#c929292:" + mapColour + "#cff8840#h" + clickStr + "{team_player=" + roleid + "[no]}#h" + "#r";
                }
            }
        }
        else if (type == 6) 
        {
            str = StrUtil.GetStr("#y0#R[系统]#W公告：") + msg + "#r";
        }
        // Any other type leaves str empty, and an empty string is appended.
        symbolText.Append(str);

    }

    private static string EscapeSymbolText(string text)
    {
        return string.IsNullOrEmpty(text) ? text : text.Replace("#", "##");
    }

	public void AddSystemNotice(string notice)
	{
        symbolText.autoScroll = NGUISymbolText.AutoScrollType.AUTO_BOTTOM;
        if(htmlText == null)
		{
            htmlText = new UIHtmlText(symbolText, 0, maxNum);
        }
        // Unlike a type 6 message, the notice is neither escaped nor followed by '#r'.
        string str = StrUtil.GetStr("#y0#R[系统]#W公告：") + notice;
        symbolText.Append(str);
    }

}
