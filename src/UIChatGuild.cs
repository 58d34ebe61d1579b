/*
 * Runs the guild chat tab. The send button checks the chat agent's permission and rejects blank
 * input or input over 60 characters. It sends only when the shared cooling timer accepts a
 * 2-second cooldown. Incoming messages pass through ReceiveMsg, where SetEditContent filters
 * shielded words and expression tags and builds a markup line in one of three layouts: the local
 * player, a robot (role id -1) or another player. The line is appended to the symbol text, which
 * is set to auto-scroll to the bottom. Awake fetches the chat agent that Init, SendEvent and
 * ReceiveMsg depend on.
 */
using UnityEngine;
using JALVIVO;


    public class UIChatGuild : MonoBehaviour
    {
        public NGUISymbolText symbolText;
        public UIChatPanel chatPanel;
        public UIButton button_openBq;
        public UIInput m_editInput;
        public UIButton button_sendMsg;

    public int maxNum;

    // 冷却时间管理
    public UIChatCoolingTime coolingTime;



        private UIHtmlText htmlText;
        private UIChatAgent chatAgent;
        /// <summary>
        /// Lets Init process the guild chat backlog only once per component lifetime, so later tab
        /// switches do not replay it.
        /// </summary>
        private bool isFirst = true;


        public void Init()
        {
            if (isFirst)
            {
                chatAgent.DealGuildChatArray();
                isFirst = false;
            }
        }

        void Awake()
        {
            // maxNum is read once here, so changing it later does not affect this UIHtmlText
            // instance.
            htmlText = new UIHtmlText(symbolText, 0, maxNum);
            EventDelegate.Set(button_sendMsg.onClick, SendEvent);
            EventDelegate.Set(button_openBq.onClick, chatPanel.chatExpression.Open);

            if (chatPanel != null)
            {
                chatAgent = MainThread.instance.nguiManager.chatAgent;
            }
        }


        /// <summary>
        /// The expression picker is shared between tabs, so each tab re-points its input field when
        /// enabled; expressions then land in whichever tab was enabled last.
        /// </summary>
        void OnEnable()
        {
            if (chatPanel != null)
            {
                chatPanel.chatExpression.mInput = m_editInput;
            }
        }


        void OnDisable()
        {

        }


        void SendEvent()
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);

            // A refusal from the agent returns silently, without sound-independent feedback or
            // clearing the input.
            if (!chatAgent.IsCanChat())
            {
                return;
            }


            if (m_editInput.value.Trim() == string.Empty)
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("liaotian_6"), 0);
                return;
            }

            // Length is taken on the untrimmed value and counts UTF-16 characters, so 60
            // characters are sent and 61 show the too-long hint; the trim above only detects
            // emptiness.
            if (m_editInput.value.Length <= 60)
            {
                // A false result means the cooldown has not expired, so nothing is sent and the
                // typed text stays in the field.
                if (NGUIManager.instance.chatCoolingTime.SetCoolingTime(2))
                {
                    symbolText.autoScroll = NGUISymbolText.AutoScrollType.AUTO_BOTTOM;
                    // The input is not cleared here; it is cleared in ReceiveMsg when the server
                    // echoes this player's own message back.
                    chatAgent.SendMessage(m_editInput.value, 2, -1);
                }
            }
            else
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("聊天内容太长，请精简内容"), 0);
            }
        }


        public void ReceiveMsg(string name, long roleid, string msg,int vip,int guildTitle,string iconId,int level,string unionName)
    {


        symbolText.autoScroll = NGUISymbolText.AutoScrollType.AUTO_BOTTOM;


        // Covers ReceiveMsg arriving before Awake has built htmlText.
        if (htmlText == null)
        {
            htmlText = new UIHtmlText(symbolText, 0, maxNum);
        }

        string content = string.Empty;
        // SetEditContent returns true only for the local player's own message, so only that echo
        // empties the edit field.
        if (SetEditContent(name, roleid, msg,vip,guildTitle,iconId,level, unionName, ref content))
        {
            m_editInput.value = string.Empty;
        }
        symbolText.Append(content);
    }

    private static bool SetEditContent(string name, long roleid, string msg, int vip, int guildTitle, string iconId, int level,string unionName, ref string editContent)
    {
        //屏蔽spTag
        msg = UIShieldFontConfig.IsTextBeShield(msg,ShiledFontType.ChatMessage);

        //取UI层面的节点复杂类型
        var htmlText = new UIHtmlText(new JALVIVO.NGUISymbolText(), 0, 10);

        //屏蔽表情结点
        msg = htmlText.DealMsgShow(msg);

        //因为再这里做的遮蔽表情，有可能把原来的'#'变成'##'所以需要把他们换位'#'，否则再下一次调用就会出错
        msg = msg.Replace("#", "##");
        // Example: "x#ay" becomes "x##ay" after doubling and then "x#ay" again, while "x#b" stays
        // "x##b".
        msg = msg.Replace("##a", "#a");

        if (roleid != MainThread.instance.roleManager.battlePlayer.dbid)         //不是自己的话
        {
            if (roleid != -1)       //不是机器人
            {
                // The player block lists roleid, vip, iconId, name, level, guildTitle and
                // unionName in the same order as the parameters of UIChatPlayerData.Init.
                editContent = "#ce98c41[" + GameGuildAgent.getPositionName((GameGuildAgent.MemberPosition)guildTitle) + "]#y0#c34e3c1#h" + name + "{player="+roleid+","+vip+"," + iconId + "," + name + "," + level+"," + guildTitle + "," + unionName+ "[no]}#h#c929292:" + msg + "#r";
            }
            else
            {
                editContent = "#y0#c34e3c1" + name +  "#c929292" + msg + "#r";
            }

            

            return false;
        }
        else    //如果自己发送的则不需要跟多显示
        {
            editContent = "#ce98c41[" + GameGuildAgent.getPositionName((GameGuildAgent.MemberPosition)guildTitle) + "]#y0#W"+name+ "#c929292:" + msg + "#r";
            return true;
        }


    }

    /// <summary>
    /// Builds the same line as ReceiveMsg but discards the own-message flag, so it never touches
    /// any input field.
    /// </summary>
    public static string GetEditContent(string name, long roleid, string msg, int vip, int guildTitle, string iconId, int level, string unionName)
    {
        string content = string.Empty;
        SetEditContent(name,roleid,msg,vip,guildTitle,iconId,level,unionName,ref content);
        return content;
    }
    }
