/*
 * Renders one guild member row in the online list: head icon, name with position suffix, level,
 * and either an online marker or the time since last login. Chat, edit, exit and player-check
 * buttons sit on the row. updateItem binds the buttons once via init and caches the member and
 * position. It then sets visibility by comparing the member with gameGuildAgent.m_guildInfo, and
 * the click handlers rely on that cached state.
 */
using UnityEngine;
using System;

public class GuildUIMemberOnlineItem : MonoBehaviour
{
    public UISprite m_sptHead;
    public UILabel m_lbName;
    public UILabel m_lbLevel;
    public UILabel m_lbLastLoginTime;
    public UIButton m_btnChat;
    public UIButton m_btnEdit;
    public UISprite m_selfBg;
    public UIButton m_ExitBtn;
    public UIButton m_checkBtn;

    /// <summary>
    /// Flips on the first init, so repeated updateItem calls do not rebind the buttons.
    /// </summary>
    bool bInit;
    /// <summary>
    /// Rank of the shown member; it stays 1 until updateItem runs.
    /// </summary>
    private int m_pos = 1;
    GameGuildAgent.MemberInfo m_memberInfo;
    public void init()
    {
        if (bInit) return;
        bInit = true;
        EventDelegate.Set(m_btnChat.onClick, onClickChat);
        EventDelegate.Set(m_btnEdit.onClick, onClickEdit);
        EventDelegate.Set(m_ExitBtn.onClick, onClickExit);
        EventDelegate.Set(m_checkBtn.onClick, onCheckPlayer);
    }

    public void onClickExit()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        string str = ClientCodeMessage.GetText("guild_exitConfirm");
        NGUIManager.instance.hintPanel.ShowComfirm(str, UIPanelHint.ComfirmType.OKAndCancel, NGUIManager.instance.gameGuildAgent.onExitGuild);
    }

    public void onCheckPlayer()
    {
        // Guards clicks that arrive before any member has been assigned to the row.
        if (m_memberInfo != null)
            NGUIManager.instance.mobaAgent.SendCheckPlayerInfo(m_memberInfo.owner, SummonerDataParse.RobotType.Moba);
    }

    public void updateItem(GameGuildAgent.MemberInfo memberInfo)
    {
        init();
        string icon = memberInfo.iconId;
        icon = SummonerHeadPictrue.GetHeadPictureName(icon, 0);
        UIHelper.SetUISpriteTexture(m_sptHead, icon);

        // Cached before the owner comparison below, because that comparison reads m_memberInfo
        // rather than the parameter.
        m_memberInfo = memberInfo;
        m_pos = memberInfo.pos;
        string posStr = string.Empty;
        // Positions 3 and 2 add a suffix after the name; lower positions add none.
        if (m_pos == 3)
        {
            posStr = StrUtil.GetStr("（会长）");
        }
        else if (m_pos == 2)
        {
            posStr = StrUtil.GetStr("（管理）");
        }
        m_lbName.text = memberInfo.name + posStr;
        m_lbLevel.text = "Lv" + memberInfo.level;
        // A lastDate whose year is 1970 is taken as currently online; any other date shows the
        // elapsed time since that date.
        if (memberInfo.lastDate.Year == 1970)
        {
            m_lbLastLoginTime.text = StrUtil.GetStr("当前在线");
        }
        else
        {
            // Elapsed time is server now minus lastDate. The int cast truncates, so 125.9 seconds
            // becomes 125 before it is formatted.
            TimeSpan tm = ServerTimeSynch.GetServerTime() - memberInfo.lastDate;
            m_lbLastLoginTime.text = StrUtil.GetStr("最后上线时间：{0}", StringUtils.MinToStr((int)tm.TotalSeconds));
        }

        GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
        // Edit shows only when guildInfo.pos is greater than the member's pos, for example 3 over
        // 1. Equal positions hide it.
        if (guildInfo.pos <= m_pos)
        {
            m_btnEdit.gameObject.SetActive(false);
        }
        else
        {
            m_btnEdit.gameObject.SetActive(true);
        }

        // A matching owner marks the row with the self background and the exit button and hides
        // chat.
        if (m_memberInfo.owner == guildInfo.owner)
        {
            m_btnChat.gameObject.SetActive(false);
            m_selfBg.gameObject.SetActive(true);
            m_ExitBtn.gameObject.SetActive(true);
        }
        else
        {
            m_selfBg.gameObject.SetActive(false);
            m_btnChat.gameObject.SetActive(true);
            m_ExitBtn.gameObject.SetActive(false);
        }
    }

    public void onClickChat()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // The keys id, name, iconId, level and vip carry the member into the private chat panel.
        JSONObject data = new JSONObject();
        data.put("id", m_memberInfo.owner);
        data.put("name", m_memberInfo.name);
        data.put("iconId", m_memberInfo.iconId);
        data.put("level", m_memberInfo.level);
        data.put("vip", m_memberInfo.vip);
        MainThread.instance.nguiManager.chatAgent.GoToPrivateChatPanel(data);
    }

    public void onClickEdit()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
        // The editor receives both positions plus the target's owner ID and name.
        GuildUIEditor.PosInfo posInfo = new GuildUIEditor.PosInfo();
        posInfo.myPos = guildInfo.pos;
        posInfo.otherPos = m_pos;
        posInfo.otherID = m_memberInfo.owner;
        posInfo.otherName = m_memberInfo.name;
        NGUIManager.instance.ShowPanel("GuildEditor", posInfo, false);
    }
}
